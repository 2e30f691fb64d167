using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that sets attributes on several groups in one request.
    /// </summary>
    public class SetGroupAttributesForGroupsMessage : GluonMessage<SetGroupAttributesForGroupsRequest, SetGroupAttributesForGroupsResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SetGroupAttributesForGroupsMessage setGroupAttributesForGroupsMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SetGroupAttributesForGroupsMessage(List<GroupAttributes> groupsAndAttributes) : this(new SetGroupAttributesForGroupsRequest(groupsAndAttributes)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SetGroupAttributesForGroupsMessage(SetGroupAttributesForGroupsRequest req) : base(req) {}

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
        /// Base completion first, then the callback. A null callback is skipped.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        protected override bool ValidateRequest()
        {
            // Only the outer list is checked. An empty list, or null entries inside it, still
            // pass.
            if(request.groupsAndAttributes == null)
                return false; // must have groups and attributes
            return true;
        }
    }
}
