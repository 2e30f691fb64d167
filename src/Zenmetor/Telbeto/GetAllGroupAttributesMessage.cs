/*
 * Wraps a request for every attribute of one group named by name and type, and hands the finished
 * message to a caller callback. The callback is invoked from CompleteRequest after the base
 * completion, so the caller inspects the same message object it sent.
 */
using System;

namespace zenmetor.Telbeto
{
  public class GetAllGroupAttributesMessage : GluonMessage<GetAllGroupAttributesRequest, GetAllGroupAttributesResponse>
  {
    public delegate void OnResponse( GetAllGroupAttributesMessage getAllGroupAttributesMessage );
    public OnResponse onResponse;

    public GetAllGroupAttributesMessage( String groupName, String groupType )
               : this( new GetAllGroupAttributesRequest( groupName, groupType ) )
    {
    }

    public GetAllGroupAttributesMessage( GetAllGroupAttributesRequest req )
               : base( req )
    {
    }

    /// <summary>
    /// A second Send replaces the first callback.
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
    /// Only a null groupName or groupType fails.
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
