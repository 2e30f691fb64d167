/*
 * Wraps a request to delete a group identified by name and type, and reports completion through a
 * callback that receives this message. Each Send overload overwrites onResponse before delegating
 * to the inherited send, so only the latest callback is invoked.
 */
using System;

namespace zenmetor.Telbeto
{
  public class DeleteGroupMessage : GluonMessage<DeleteGroupRequest, DeleteGroupResponse>
  {
    public delegate void OnResponse( DeleteGroupMessage deleteGroupMessage );
    public OnResponse onResponse;

    public DeleteGroupMessage( String groupName,  String groupType )
               : this( new DeleteGroupRequest( groupName, groupType ) )
    {
    }

    public DeleteGroupMessage( DeleteGroupRequest req )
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
    /// Returns false for a null groupName or groupType; any non-null string passes, including an
    /// empty one.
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
