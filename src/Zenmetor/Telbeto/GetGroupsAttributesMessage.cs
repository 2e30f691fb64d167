/*
 * Wraps a request for attributes of several groups given as GroupDescriptor entries, returning
 * through a callback that CompleteRequest calls after the base completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class GetGroupsAttributesMessage : GluonMessage<GetGroupsAttributesRequest, GetGroupsAttributesResponse>
  {
    public delegate void OnResponse( GetGroupsAttributesMessage getGroupsAttributesMessage );
    public OnResponse onResponse;

    /// <summary>
    /// The groups list is passed as is; only its nullness is checked later.
    /// </summary>
    public GetGroupsAttributesMessage( List<GroupDescriptor> groups )
               : this( new GetGroupsAttributesRequest( groups ) )
    {
    }

    public GetGroupsAttributesMessage( GetGroupsAttributesRequest req )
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
    /// The entries are not inspected, so an empty list or one holding null entries passes.
    /// </summary>
    protected override bool ValidateRequest()
    {
      if (request.groups == null)
      {
        return false;
      }

      return true;
    }

  }
}
