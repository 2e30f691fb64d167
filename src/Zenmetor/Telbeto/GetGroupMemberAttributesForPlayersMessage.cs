/*
 * Wraps a request for selected attributes of selected players in one group, built from group name,
 * type, player IDs and attribute names. A callback stored by Send is called from CompleteRequest
 * after the base completion, receiving this message.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class GetGroupMemberAttributesForPlayersMessage : GluonMessage<GetGroupMemberAttributesForPlayersRequest, GetGroupMemberAttributesForPlayersResponse>
  {
    public delegate void OnResponse( GetGroupMemberAttributesForPlayersMessage getGroupMemberAttributesForPlayersMessage );
    public OnResponse onResponse;

    /// <summary>
    /// The two List&lt;String&gt; arguments are positional, playerIds first and attributeNames
    /// second; swapping them still compiles.
    /// </summary>
    public GetGroupMemberAttributesForPlayersMessage( String groupName,  String groupType,  List<String> playerIds,  List<String> attributeNames )
               : this( new GetGroupMemberAttributesForPlayersRequest( groupName, groupType, playerIds, attributeNames ) )
    {
    }

    /// <summary>
    /// The request comes from its parameterless constructor; all four fields checked by
    /// ValidateRequest must be non-null for it to pass.
    /// </summary>
    public GetGroupMemberAttributesForPlayersMessage()
               : this( new GetGroupMemberAttributesForPlayersRequest()  )
    {
    }

    public GetGroupMemberAttributesForPlayersMessage( GetGroupMemberAttributesForPlayersRequest req )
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
    /// Fields are checked in order and the first null returns false; empty lists still return true.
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
