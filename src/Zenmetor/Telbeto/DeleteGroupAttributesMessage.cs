/*
 * Wraps a request to delete named attributes from one group. A caller constructs the message,
 * calls Send with a callback, and the callback receives this message when CompleteRequest runs
 * after the base completion.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class DeleteGroupAttributesMessage : GluonMessage<DeleteGroupAttributesRequest, DeleteGroupAttributesResponse>
  {
    public delegate void OnResponse( DeleteGroupAttributesMessage deleteGroupAttributesMessage );
    public OnResponse onResponse;

    public DeleteGroupAttributesMessage( String groupName,  String groupType,  List<String> attributeNames )
               : this( new DeleteGroupAttributesRequest( groupName, groupType, attributeNames ) )
    {
    }

    public DeleteGroupAttributesMessage( DeleteGroupAttributesRequest req )
               : base( req )
    {
    }

    /// <summary>
    /// The callback is assigned before Send() so it is already in place if completion follows from
    /// that call.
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
    /// An empty attributeNames list passes; only null fails.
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

      if (request.attributeNames == null)
      {
        return false;
      }

      return true;
    }

  }
}
