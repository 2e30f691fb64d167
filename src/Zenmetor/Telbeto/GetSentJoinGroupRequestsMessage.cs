using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that requests the join requests this player sent for one group type.
    /// </summary>
    public class GetSentJoinGroupRequestsMessage : GluonMessage<GetSentJoinGroupRequestsRequest, GetSentJoinGroupRequestsResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(GetSentJoinGroupRequestsMessage getSentJoinGroupRequestsMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public GetSentJoinGroupRequestsMessage(string groupType) : this(new GetSentJoinGroupRequestsRequest(groupType)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public GetSentJoinGroupRequestsMessage(GetSentJoinGroupRequestsRequest req) : base(req) {}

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
        /// Base completion runs before the stored callback is invoked with this message.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        protected override bool ValidateRequest()
        {
            // Only a null group type is refused; an empty one is sent.
            if(request.groupType == null)
                return false; // must have group type
            return true;
        }
    }
}
