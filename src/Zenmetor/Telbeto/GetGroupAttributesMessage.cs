/*
 * Wraps a request for only the named attributes of one group and returns the result through a
 * callback. Send records the callback, the inherited send carries the request, and CompleteRequest
 * notifies the callback after the base completion.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class GetGroupAttributesMessage : GluonMessage<GetGroupAttributesRequest, GetGroupAttributesResponse>
  {
    public delegate void OnResponse( GetGroupAttributesMessage getGroupAttributesMessage );
    public OnResponse onResponse;

    public GetGroupAttributesMessage( String groupName,  String groupType,  List<String> attributeNames )
               : this( new GetGroupAttributesRequest( groupName, groupType, attributeNames ) )
    {
    }

    public GetGroupAttributesMessage( GetGroupAttributesRequest req )
               : base( req )
    {
    }

    public void Send( OnResponse deleg )
    {
      onResponse = deleg;
      Send();
    }

    /// <summary>
    /// Forwards the timeout unchanged to the inherited Send(float) after storing the callback.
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
    /// An empty attributeNames list passes: [] returns true, so only null counts as missing.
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
