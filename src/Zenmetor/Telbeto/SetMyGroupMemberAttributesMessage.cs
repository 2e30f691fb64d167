using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that sets the current player's own member attributes in one group. The parameterless
    /// constructor needs the fields set before sending.
    /// </summary>
    public class SetMyGroupMemberAttributesMessage : GluonMessage<SetMyGroupMemberAttributesRequest, SetMyGroupMemberAttributesResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SetMyGroupMemberAttributesMessage setMyGroupMemberAttributesMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SetMyGroupMemberAttributesMessage(string groupName, string groupType, List<PlayerAttribute> attributes) : this(new SetMyGroupMemberAttributesRequest(groupName, groupType, attributes)) {}

        /// <summary>
        /// Optional constructor
        /// </summary>
        public SetMyGroupMemberAttributesMessage() : this(new SetMyGroupMemberAttributesRequest()) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SetMyGroupMemberAttributesMessage(SetMyGroupMemberAttributesRequest req) : base(req) {}

        /// <summary>
        /// Sends message
        /// </summary>
        /// <param name="deleg">Deleg.</param>
        public void Send(OnResponse deleg)
        {
            this.onResponse = deleg;
            Send();
        }

        /// <summary>
        /// Sends message
        /// </summary>
        /// <param name="deleg">Deleg.</param>
        /// <param name="timeout">Timeout</param>
        public void Send(OnResponse deleg, float timeout)
        {
            this.onResponse = deleg;
            Send(timeout);
        }

        /// <summary>
        /// Base completion first, then the callback if one was stored.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// Name, type and attribute list must be non-null. Unlike SetGroupMemberAttributesMessage,
        /// no player ids are needed.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.groupName == null)
                return false; // must have group name
            if(request.groupType == null)
                return false; // must have group type
            if(request.attributes == null)
                return false; // must have attributes
            return true;
        }
    }
}
