/*
 * Wraps a request to delete named member attributes in one group without a player list. The
 * message keeps a callback set by Send, the inherited send carries the request, and
 * CompleteRequest calls the callback with this message after the base completion.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class DeleteMyGroupMemberAttributesMessage : GluonMessage<DeleteMyGroupMemberAttributesRequest, DeleteMyGroupMemberAttributesResponse>
  {
    public delegate void OnResponse( DeleteMyGroupMemberAttributesMessage deleteMyGroupMemberAttributesMessage );
    public OnResponse onResponse;

    public DeleteMyGroupMemberAttributesMessage( String groupName,  String groupType,  List<String> attributeNames )
               : this( new DeleteMyGroupMemberAttributesRequest( groupName, groupType, attributeNames ) )
    {
    }

    /// <summary>
    /// The request comes from its parameterless constructor; validation still requires groupName,
    /// groupType and attributeNames to be non-null.
    /// </summary>
    public DeleteMyGroupMemberAttributesMessage()
               : this( new DeleteMyGroupMemberAttributesRequest()  )
    {
    }

    public DeleteMyGroupMemberAttributesMessage( DeleteMyGroupMemberAttributesRequest req )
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

    /// <summary>
    /// The base completion runs first, so the callback sees the message only after that step.
    /// </summary>
    protected override void CompleteRequest()
    {
      base.CompleteRequest();
      if( onResponse != null )
      {
        onResponse.Invoke( this );
      }
    }

    /// <summary>
    /// Only null counts as missing; an empty attributeNames list passes.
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

      if (request.attributeNames == null)
      {
        return false;
      }

      return true;
    }

  }
}
