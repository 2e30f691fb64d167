/*
 * Wraps a request to delete chosen attributes for chosen players in one group, holding group name,
 * type, player IDs and attribute names. Send records the callback and calls the inherited send,
 * and CompleteRequest passes this message to the callback after the base completion.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class DeleteGroupMemberAttributesMessage : GluonMessage<DeleteGroupMemberAttributesRequest, DeleteGroupMemberAttributesResponse>
  {
    public delegate void OnResponse( DeleteGroupMemberAttributesMessage deleteGroupMemberAttributesMessage );
    public OnResponse onResponse;

    /// <summary>
    /// Argument order is name, type, playerIds, attributeNames; swapping the two lists still
    /// compiles because both are List&lt;String&gt;.
    /// </summary>
    public DeleteGroupMemberAttributesMessage( String groupName,  String groupType,  List<String> playerIds,  List<String> attributeNames )
               : this( new DeleteGroupMemberAttributesRequest( groupName, groupType, playerIds, attributeNames ) )
    {
    }

    public DeleteGroupMemberAttributesMessage()
               : this( new DeleteGroupMemberAttributesRequest()  )
    {
    }

    public DeleteGroupMemberAttributesMessage( DeleteGroupMemberAttributesRequest req )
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
    /// All four fields must be non-null, while empty lists are accepted: playerIds = [] with
    /// attributeNames = ["x"] returns true.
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
