/*
 * Wraps a request for selected member attributes in one group without a player list. The message
 * keeps the callback from Send, relies on the inherited send for the request, and CompleteRequest
 * calls the callback with this message after the base completion.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class GetMyGroupMemberAttributesMessage : GluonMessage<GetMyGroupMemberAttributesRequest, GetMyGroupMemberAttributesResponse>
  {
    public delegate void OnResponse( GetMyGroupMemberAttributesMessage getMyGroupMemberAttributesMessage );
    public OnResponse onResponse;

    public GetMyGroupMemberAttributesMessage( String groupName,  String groupType,  List<String> attributeNames )
               : this( new GetMyGroupMemberAttributesRequest( groupName, groupType, attributeNames ) )
    {
    }

    /// <summary>
    /// The request comes from its parameterless constructor; groupName, groupType and
    /// attributeNames must be non-null to validate.
    /// </summary>
    public GetMyGroupMemberAttributesMessage()
               : this( new GetMyGroupMemberAttributesRequest()  )
    {
    }

    public GetMyGroupMemberAttributesMessage( GetMyGroupMemberAttributesRequest req )
               : base( req )
    {
    }

    public void Send( OnResponse deleg )
    {
      onResponse = deleg;
      Send();
    }

    /// <summary>
    /// Same as Send(deleg) with a timeout forwarded unchanged.
    /// </summary>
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
    /// An empty attributeNames list returns true; only null fails.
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
