/*
 * Wraps a metadata request for several groups given as GroupDescriptor entries; the callback set
 * by Send receives this message when CompleteRequest runs after the base completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class GetGroupsMetaDataMessage : GluonMessage<GetGroupsMetaDataRequest, GetGroupsMetaDataResponse>
  {
    public delegate void OnResponse( GetGroupsMetaDataMessage getGroupsMetaDataMessage );
    public OnResponse onResponse;

    public GetGroupsMetaDataMessage( List<GroupDescriptor> groups )
               : this( new GetGroupsMetaDataRequest( groups ) )
    {
    }

    public GetGroupsMetaDataMessage( GetGroupsMetaDataRequest req )
               : base( req )
    {
    }

    public void Send( OnResponse deleg )
    {
      onResponse = deleg;
      Send();
    }

    /// <summary>
    /// Forwards the timeout to the inherited Send(float) after storing the callback.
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
    /// Only a null groups list fails; its contents are not checked.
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
