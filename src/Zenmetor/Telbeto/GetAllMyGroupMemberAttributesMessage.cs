/*
 * Wraps a paged request for member attributes in one group, using pageIndex and attributeSize,
 * with no player list. The callback set in Send is invoked from CompleteRequest once the base
 * completion has run, and it receives this message.
 */
using System;

namespace zenmetor.Telbeto
{
  public class GetAllMyGroupMemberAttributesMessage : GluonMessage<GetAllMyGroupMemberAttributesRequest, GetAllMyGroupMemberAttributesResponse>
  {
    public delegate void OnResponse( GetAllMyGroupMemberAttributesMessage getAllMyGroupMemberAttributesMessage );
    public OnResponse onResponse;

    /// <summary>
    /// Neither pageIndex nor attributeSize is range-checked here or in ValidateRequest, so values
    /// such as 0 or -1 go through.
    /// </summary>
    public GetAllMyGroupMemberAttributesMessage( String groupName,  String groupType,  Int32 pageIndex,  Int32 attributeSize )
               : this( new GetAllMyGroupMemberAttributesRequest( groupName, groupType, pageIndex, attributeSize ) )
    {
    }

    /// <summary>
    /// The request comes from its parameterless constructor; groupName and groupType must still be
    /// non-null to validate.
    /// </summary>
    public GetAllMyGroupMemberAttributesMessage()
               : this( new GetAllMyGroupMemberAttributesRequest()  )
    {
    }

    public GetAllMyGroupMemberAttributesMessage( GetAllMyGroupMemberAttributesRequest req )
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
    /// Empty strings pass; only null fails.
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
