/*
 * Wraps a request to delete listed attribute names from the members of one group; it carries no
 * player list, only group name, type and attribute names. Send stores a caller callback and defers
 * the sending to the inherited method, and CompleteRequest runs the base completion before calling
 * that callback with this message.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class DeleteGroupMemberAttributesForAllMembersMessage : GluonMessage<DeleteGroupMemberAttributesForAllMembersRequest, DeleteGroupMemberAttributesForAllMembersResponse>
  {
    public delegate void OnResponse( DeleteGroupMemberAttributesForAllMembersMessage deleteGroupMemberAttributesForAllMembersMessage );
    public OnResponse onResponse;

    public DeleteGroupMemberAttributesForAllMembersMessage( String groupName,  String groupType,  List<String> attributeNames )
               : this( new DeleteGroupMemberAttributesForAllMembersRequest( groupName, groupType, attributeNames ) )
    {
    }

    /// <summary>
    /// The request comes from its parameterless constructor; attributeNames, groupName and
    /// groupType must still be non-null to pass ValidateRequest.
    /// </summary>
    public DeleteGroupMemberAttributesForAllMembersMessage()
               : this( new DeleteGroupMemberAttributesForAllMembersRequest()  )
    {
    }

    public DeleteGroupMemberAttributesForAllMembersMessage( DeleteGroupMemberAttributesForAllMembersRequest req )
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
    /// If onResponse is null the base completion still runs but nothing is invoked afterwards.
    /// </summary>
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

      if (request.attributeNames == null)
      {
        return false;
      }

      return true;
    }

  }
}
