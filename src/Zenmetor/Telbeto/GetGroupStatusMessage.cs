/*
 * Wraps a status query for a group given by name and type, and hands the completed message to a
 * caller callback, which CompleteRequest invokes after the base completion.
 */
using System;

namespace zenmetor.Telbeto
{
  public class GetGroupStatusMessage : GluonMessage<GetGroupStatusRequest, GetGroupStatusResponse>
  {
    public delegate void OnResponse( GetGroupStatusMessage getGroupStatusMessage );
    public OnResponse onResponse;

    public GetGroupStatusMessage( String groupName, String groupType )
               : this( new GetGroupStatusRequest( groupName, groupType ) )
    {
    }

    public GetGroupStatusMessage( GetGroupStatusRequest req )
               : base( req )
    {
    }

    /// <summary>
    /// Overwrites onResponse, so reusing one message with a new callback drops the old one.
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
    /// A null groupName or groupType returns false.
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
