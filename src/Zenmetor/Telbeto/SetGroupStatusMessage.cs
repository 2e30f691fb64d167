using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that opens or closes a group. The open flag is a bool and is never rejected.
    /// </summary>
    public class SetGroupStatusMessage : GluonMessage<SetGroupStatusRequest, SetGroupStatusResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SetGroupStatusMessage setGroupStatusMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SetGroupStatusMessage(string groupName, string groupType, bool isGroupOpen) : this(new SetGroupStatusRequest(groupName, groupType, isGroupOpen)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SetGroupStatusMessage(SetGroupStatusRequest req) : base(req) {}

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
        /// Base completion runs before the callback.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// A group needs both name and type. A null in either stops the send.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.groupName == null)
                return false; // must have group name
            if(request.groupType == null)
                return false; // must have group type
            return true;
        }
    }
}
