/*
 * Wraps a paged request for all member attributes of listed players in one group, using pageIndex
 * and memberSize. Send stores the callback and calls the inherited send, and CompleteRequest
 * invokes it with this message after the base completion.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class GetAllGroupMemberAttributesMessage : GluonMessage<GetAllGroupMemberAttributesRequest, GetAllGroupMemberAttributesResponse>
  {
    public delegate void OnResponse( GetAllGroupMemberAttributesMessage getAllGroupMemberAttributesMessage );
    public OnResponse onResponse;

    /// <summary>
    /// pageIndex and memberSize pass through unchanged, and ValidateRequest does not check them, so
    /// zero or negative values reach the request.
    /// </summary>
    public GetAllGroupMemberAttributesMessage( String groupName,  String groupType,  List<String> playerIds,  Int32 pageIndex,  Int32 memberSize )
               : this( new GetAllGroupMemberAttributesRequest( groupName, groupType, playerIds, pageIndex, memberSize ) )
    {
    }

    public GetAllGroupMemberAttributesMessage()
               : this( new GetAllGroupMemberAttributesRequest()  )
    {
    }

    public GetAllGroupMemberAttributesMessage( GetAllGroupMemberAttributesRequest req )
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
    /// Only groupName, groupType and playerIds are null-checked; an empty playerIds list passes.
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
