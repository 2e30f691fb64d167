/*
 * Wraps a request to delete a join-group invite identified by invitiationId, the only field
 * ValidateRequest checks, and notifies a caller callback once the base completion has run.
 */
using System;

namespace zenmetor.Telbeto
{
  public class DeleteJoinGroupInviteMessage : GluonMessage<DeleteJoinGroupInviteRequest, DeleteJoinGroupInviteResponse>
  {
    public delegate void OnResponse( DeleteJoinGroupInviteMessage deleteJoinGroupInviteMessage );
    public OnResponse onResponse;

    public DeleteJoinGroupInviteMessage( String invitiationId )
               : this( new DeleteJoinGroupInviteRequest( invitiationId ) )
    {
    }

    public DeleteJoinGroupInviteMessage( DeleteJoinGroupInviteRequest req )
               : base( req )
    {
    }

    public void Send( OnResponse deleg )
    {
      onResponse = deleg;
      Send();
    }

    /// <summary>
    /// Same as Send(deleg) but forwards a timeout to the inherited Send(float).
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
    /// A null invitiationId fails; an empty string passes.
    /// </summary>
    protected override bool ValidateRequest()
    {
      if (request.invitiationId == null)
      {
        return false;
      }

      return true;
    }

  }
}
