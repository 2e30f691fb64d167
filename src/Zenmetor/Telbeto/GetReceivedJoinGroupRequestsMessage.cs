using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that requests the join requests received for one group type.
    /// </summary>
    public class GetReceivedJoinGroupRequestsMessage : GluonMessage<GetReceivedJoinGroupRequestsRequest, GetReceivedJoinGroupRequestsResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(GetReceivedJoinGroupRequestsMessage getReceivedJoinGroupRequestsMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public GetReceivedJoinGroupRequestsMessage(string groupType) : this(new GetReceivedJoinGroupRequestsRequest(groupType)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public GetReceivedJoinGroupRequestsMessage(GetReceivedJoinGroupRequestsRequest req) : base(req) {}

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
            // Only null is refused; an empty group type is still sent.
            if(request.groupType == null)
                return false; // must have group type
            return true;
        }
    }
}
