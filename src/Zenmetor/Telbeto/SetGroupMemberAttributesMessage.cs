using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that sets attributes for the listed members of a group. The parameterless
    /// constructor needs every field set before sending.
    /// </summary>
    public class SetGroupMemberAttributesMessage : GluonMessage<SetGroupMemberAttributesRequest, SetGroupMemberAttributesResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SetGroupMemberAttributesMessage setGroupMemberAttributesMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SetGroupMemberAttributesMessage(string groupName, string groupType, List<string> playerIds, List<PlayerAttribute> attributes) : this(new SetGroupMemberAttributesRequest(groupName, groupType, playerIds, attributes)) {}

        /// <summary>
        /// Optional constructor
        /// </summary>
        public SetGroupMemberAttributesMessage() : this(new SetGroupMemberAttributesRequest()) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SetGroupMemberAttributesMessage(SetGroupMemberAttributesRequest req) : base(req) {}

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
        /// Base completion first, then the callback.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// All four fields must be non-null. The player list and the attribute list are not checked
        /// for emptiness or for matching lengths.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.groupName == null)
                return false; // must have group name
            if(request.groupType == null)
                return false; // must have group type
            if(request.playerIds == null)
                return false; // must have player ids
            if(request.attributes == null)
                return false; // must have attributes
            return true;
        }
    }
}
