using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that sets attributes on one group, identified by name and type.
    /// </summary>
    public class SetGroupAttributesMessage : GluonMessage<SetGroupAttributesRequest, SetGroupAttributesResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SetGroupAttributesMessage setGroupAttributesMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SetGroupAttributesMessage(string groupName, string groupType, List<GroupAttribute> attributes) : this(new SetGroupAttributesRequest(groupName, groupType, attributes)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SetGroupAttributesMessage(SetGroupAttributesRequest req) : base(req) {}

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
        /// Base completion runs before the callback is invoked with this message.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// Name, type and attribute list must be non-null. An empty attribute list still passes.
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
