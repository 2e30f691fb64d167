/*
 * Wraps a request for named attributes of several groups addressed by ID instead of name and type.
 * Send stores a callback and calls the inherited send, and CompleteRequest notifies it with this
 * message after the base completion.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class GetGroupsAttributesByIdMessage : GluonMessage<GetGroupsAttributesByIdRequest, GetGroupsAttributesByIdResponse>
  {
    public delegate void OnResponse( GetGroupsAttributesByIdMessage getGroupsAttributesByIdMessage );
    public OnResponse onResponse;

    /// <summary>
    /// groupIds comes first and attributeNames second; both are List&lt;String&gt;, so an order
    /// mistake still compiles.
    /// </summary>
    public GetGroupsAttributesByIdMessage( List<String> groupIds,  List<String> attributeNames )
               : this( new GetGroupsAttributesByIdRequest( groupIds, attributeNames ) )
    {
    }

    public GetGroupsAttributesByIdMessage( GetGroupsAttributesByIdRequest req )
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
    /// Both lists must be non-null; empty lists pass.
    /// </summary>
    protected override bool ValidateRequest()
    {
      if (request.groupIds == null)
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
