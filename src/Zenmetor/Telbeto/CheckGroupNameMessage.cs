/*
 * Wraps a group-name check as a typed request/response message: the caller supplies a callback
 * through Send, the inherited send path carries the request, and CompleteRequest hands the
 * finished message back to that callback. ValidateRequest requires groupName and groupType.
 */
using System;

namespace zenmetor.Telbeto
{
  public class CheckGroupNameMessage : GluonMessage<CheckGroupNameRequest, CheckGroupNameResponse>
  {
    public delegate void OnResponse( CheckGroupNameMessage checkGroupNameMessage );
    public OnResponse onResponse;

    public CheckGroupNameMessage( String groupName, String groupType )
               : this( new CheckGroupNameRequest( groupName, groupType ) )
    {
    }

    public CheckGroupNameMessage( CheckGroupNameRequest req )
               : base( req )
    {
    }

    /// <summary>
    /// Replaces any earlier callback; passing null means no notification on completion.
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
    /// Only nulls fail here; empty strings pass.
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
