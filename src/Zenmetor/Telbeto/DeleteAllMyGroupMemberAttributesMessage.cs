/*
 * Wraps a request to clear all member attributes in one group without any player list, so
 * validation checks only groupName and groupType. Send stores the callback before calling the
 * inherited send, and CompleteRequest calls that callback with this message once the base
 * completion has finished.
 */
using System;

namespace zenmetor.Telbeto
{
  public class DeleteAllMyGroupMemberAttributesMessage : GluonMessage<DeleteAllMyGroupMemberAttributesRequest, DeleteAllMyGroupMemberAttributesResponse>
  {
    public delegate void OnResponse( DeleteAllMyGroupMemberAttributesMessage deleteAllMyGroupMemberAttributesMessage );
    public OnResponse onResponse;

    public DeleteAllMyGroupMemberAttributesMessage( String groupName, String groupType )
               : this( new DeleteAllMyGroupMemberAttributesRequest( groupName, groupType ) )
    {
    }

    /// <summary>
    /// Builds the request through its parameterless constructor; groupName and groupType must still
    /// be non-null by validation time.
    /// </summary>
    public DeleteAllMyGroupMemberAttributesMessage()
               : this( new DeleteAllMyGroupMemberAttributesRequest()  )
    {
    }

    public DeleteAllMyGroupMemberAttributesMessage( DeleteAllMyGroupMemberAttributesRequest req )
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

      return true;
    }

  }
}
