/*
 * Wraps a request to remove every attribute of a group given by name and type, then reports back
 * through the stored callback. The callback fires from CompleteRequest only after the base
 * completion has run, and it receives this same message instance rather than a separate result
 * object.
 */
using System;

namespace zenmetor.Telbeto
{
  public class DeleteAllGroupAttributesMessage : GluonMessage<DeleteAllGroupAttributesRequest, DeleteAllGroupAttributesResponse>
  {
    public delegate void OnResponse( DeleteAllGroupAttributesMessage deleteAllGroupAttributesMessage );
    public OnResponse onResponse;

    public DeleteAllGroupAttributesMessage( String groupName, String groupType )
               : this( new DeleteAllGroupAttributesRequest( groupName, groupType ) )
    {
    }

    public DeleteAllGroupAttributesMessage( DeleteAllGroupAttributesRequest req )
               : base( req )
    {
    }

    public void Send( OnResponse deleg )
    {
      onResponse = deleg;
      Send();
    }

    /// <summary>
    /// The timeout goes unchanged to the inherited Send(float), which defines its unit and effect.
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
