/*
 * Carries a group-creation request with name, type, attribute list, open flag and owner-abandon
 * behaviour, and returns the result to a caller callback. Send stores the callback and delegates
 * to the inherited send, and CompleteRequest runs the base completion before invoking it with this
 * message.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
  public class CreateGroupMessage : GluonMessage<CreateGroupRequest, CreateGroupResponse>
  {
    public delegate void OnResponse( CreateGroupMessage createGroupMessage );
    public OnResponse onResponse;

    /// <summary>
    /// Packs the five arguments into a CreateGroupRequest; ValidateRequest checks neither
    /// isGroupOpen nor ownerAbandonBehaviour.
    /// </summary>
    public CreateGroupMessage( String groupName,  String groupType,  List<GroupAttribute> attributes,  Boolean isGroupOpen,  CreateGroupRequest.OwnerAbandonBehaviour ownerAbandonBehaviour )
               : this( new CreateGroupRequest( groupName, groupType, attributes, isGroupOpen, ownerAbandonBehaviour ) )
    {
    }

    public CreateGroupMessage( CreateGroupRequest req )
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
    /// Only null counts as missing, so an empty attributes list still returns true.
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

      if (request.attributes == null)
      {
        return false;
      }

      return true;
    }

  }
}
