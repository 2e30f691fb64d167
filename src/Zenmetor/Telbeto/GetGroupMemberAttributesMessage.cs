/*
 * Wraps a request for given attributes of given players in one group, then notifies a stored
 * callback. Construction always ends in the request-taking constructor, Send stores the callback
 * before delegating to the inherited send, and CompleteRequest calls the callback after the base
 * completion.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class GetGroupMemberAttributesMessage : GluonMessage<GetGroupMemberAttributesRequest, GetGroupMemberAttributesResponse>
  {
    public delegate void OnResponse( GetGroupMemberAttributesMessage getGroupMemberAttributesMessage );
    public OnResponse onResponse;

    public GetGroupMemberAttributesMessage( String groupName,  String groupType,  List<String> playerIds,  List<String> attributeNames )
               : this( new GetGroupMemberAttributesRequest( groupName, groupType, playerIds, attributeNames ) )
    {
    }

    /// <summary>
    /// The request comes from its parameterless constructor; groupName, groupType, playerIds and
    /// attributeNames must each be non-null to validate.
    /// </summary>
    public GetGroupMemberAttributesMessage()
               : this( new GetGroupMemberAttributesRequest()  )
    {
    }

    public GetGroupMemberAttributesMessage( GetGroupMemberAttributesRequest req )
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
    /// A null callback is skipped, so completion without a callback is silent.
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
    /// Any null among the four fields returns false, while an empty playerIds list returns true.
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

      if (request.attributeNames == null)
      {
        return false;
      }

      return true;
    }

  }
}
