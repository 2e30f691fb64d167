using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that asks to join a named group, passing a maximum group size along.
    /// </summary>
    public class SendJoinGroupRequestMessage : GluonMessage<SendJoinGroupRequestRequest, SendJoinGroupRequestResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SendJoinGroupRequestMessage sendJoinGroupRequestMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SendJoinGroupRequestMessage(string groupName, string groupType, int maxGroupSize) : this(new SendJoinGroupRequestRequest(groupName, groupType, maxGroupSize)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SendJoinGroupRequestMessage(SendJoinGroupRequestRequest req) : base(req) {}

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
        /// Base completion runs before the stored callback.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// The maximum size is an int and is not range-checked, so zero or a negative value still
        /// passes.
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
