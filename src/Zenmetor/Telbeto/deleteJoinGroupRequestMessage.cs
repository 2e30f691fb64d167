/*
 * Wraps a request to delete a join-group request identified by requestId, notifying a caller
 * callback that CompleteRequest invokes with this message after the base completion. requestId is
 * the only field ValidateRequest checks.
 */
using System;

namespace zenmetor.Telbeto
{
  public class DeleteJoinGroupRequestMessage : GluonMessage<DeleteJoinGroupRequestRequest, DeleteJoinGroupRequestResponse>
  {
    public delegate void OnResponse( DeleteJoinGroupRequestMessage deleteJoinGroupRequestMessage );
    public OnResponse onResponse;

    public DeleteJoinGroupRequestMessage( String requestId )
               : this( new DeleteJoinGroupRequestRequest( requestId ) )
    {
    }

    public DeleteJoinGroupRequestMessage( DeleteJoinGroupRequestRequest req )
               : base( req )
    {
    }

    /// <summary>
    /// Stores the callback first so it is in place if completion follows from Send().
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
    /// A null requestId fails; an empty string passes.
    /// </summary>
    protected override bool ValidateRequest()
    {
      if (request.requestId == null)
      {
        return false;
      }

      return true;
    }

  }
}
