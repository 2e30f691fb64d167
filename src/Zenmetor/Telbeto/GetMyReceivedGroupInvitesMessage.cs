using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that requests the group invites received for one group type. A null group type stops
    /// the send at validation.
    /// </summary>
    public class GetMyReceivedGroupInvitesMessage : GluonMessage<GetMyReceivedGroupInvitesRequest, GetMyReceivedGroupInvitesResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(GetMyReceivedGroupInvitesMessage getMyReceivedGroupInvitesMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public GetMyReceivedGroupInvitesMessage(string groupType) : this(new GetMyReceivedGroupInvitesRequest(groupType)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public GetMyReceivedGroupInvitesMessage(GetMyReceivedGroupInvitesRequest req) : base(req) {}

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
        /// Base completion runs before the callback, so the callback sees the finished state. A
        /// null callback is skipped.
        /// </summary>
        protected override void CompleteRequest()
        {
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
