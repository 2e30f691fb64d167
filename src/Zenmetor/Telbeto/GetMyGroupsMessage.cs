using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that requests the groups of one group type. ValidateRequest refuses a null group
    /// type; an empty string is not refused here.
    /// </summary>
    public class GetMyGroupsMessage : GluonMessage<GetMyGroupsRequest, GetMyGroupsResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(GetMyGroupsMessage getMyGroupsMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Creates the message
        /// </summary>
        /// <param name="groupType">Group type.</param>
        public GetMyGroupsMessage(string groupType) : this(new GetMyGroupsRequest(groupType)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public GetMyGroupsMessage(GetMyGroupsRequest req) : base(req) {}

        /// <summary>
        /// Sends message
        /// </summary>
        /// <param name="deleg">Deleg.</param>
        public void Send(OnResponse deleg)
        {
            // The callback is stored before sending so CompleteRequest can find it. A later Send
            // replaces any earlier callback on this instance.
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

        protected override void CompleteRequest()
        {
            // Base completion runs first, so the callback sees the message after the base has
            // finished with it.
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        protected override bool ValidateRequest()
        {
            if(request.groupType == null)
                return false; // must have group type
            return true;
        }
    }
}
