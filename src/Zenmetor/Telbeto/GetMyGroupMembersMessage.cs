/*
 * Wraps a paged member listing for one group using pageIndex and memberSize, and reports through a
 * callback invoked from CompleteRequest after the base completion.
 */
using System;

namespace zenmetor.Telbeto
{
  public class GetMyGroupMembersMessage : GluonMessage<GetMyGroupMembersRequest, GetMyGroupMembersResponse>
  {
    public delegate void OnResponse( GetMyGroupMembersMessage getMyGroupMembersMessage );
    public OnResponse onResponse;

    /// <summary>
    /// pageIndex and memberSize pass through unchecked, and ValidateRequest ignores them, so zero
    /// or negative values are not rejected here.
    /// </summary>
    public GetMyGroupMembersMessage( String groupName,  String groupType,  Int32 pageIndex,  Int32 memberSize )
               : this( new GetMyGroupMembersRequest( groupName, groupType, pageIndex, memberSize ) )
    {
    }

    public GetMyGroupMembersMessage( GetMyGroupMembersRequest req )
               : base( req )
    {
    }

    /// <summary>
    /// A later Send replaces this callback.
    /// </summary>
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
    /// Only groupName and groupType are null-checked.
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

      return true;
    }

  }
}
