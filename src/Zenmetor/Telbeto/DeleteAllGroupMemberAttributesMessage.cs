/*
 * Wraps a request to clear all member attributes for a list of player IDs in one group, with a
 * callback notified on completion. Every constructor route ends in the request-taking constructor,
 * which hands the request to the base; Send then stores the callback and calls the inherited send.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class DeleteAllGroupMemberAttributesMessage : GluonMessage<DeleteAllGroupMemberAttributesRequest, DeleteAllGroupMemberAttributesResponse>
  {
    public delegate void OnResponse( DeleteAllGroupMemberAttributesMessage deleteAllGroupMemberAttributesMessage );
    public OnResponse onResponse;

    public DeleteAllGroupMemberAttributesMessage( String groupName,  String groupType,  List<String> playerIds )
               : this( new DeleteAllGroupMemberAttributesRequest( groupName, groupType, playerIds ) )
    {
    }

    /// <summary>
    /// The request comes from its own parameterless constructor, yet ValidateRequest still demands
    /// non-null groupName, groupType and playerIds before it returns true.
    /// </summary>
    public DeleteAllGroupMemberAttributesMessage()
               : this( new DeleteAllGroupMemberAttributesRequest()  )
    {
    }

    public DeleteAllGroupMemberAttributesMessage( DeleteAllGroupMemberAttributesRequest req )
               : base( req )
    {
    }

    public void Send( OnResponse deleg )
    {
      onResponse = deleg;
      Send();
    }

    public void Send( OnResponse deleg, float timeout )
    {
      onResponse = deleg;
      Send( timeout );
    }

    protected override void CompleteRequest()
    {
      base.CompleteRequest();
      if( onResponse != null )
      {
        onResponse.Invoke( this );
      }
    }

    /// <summary>
    /// Checks stop at the first null field; an empty playerIds list still returns true.
    /// </summary>
    protected override bool ValidateRequest()
    {
      if (request.groupName == null)
      {
        return false;
      }

      if (request.groupType == null)
      {
        return false;
      }

      if (request.playerIds == null)
      {
        return false;
      }

      return true;
    }

  }
}
