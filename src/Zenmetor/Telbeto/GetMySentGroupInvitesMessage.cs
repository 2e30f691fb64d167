using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that requests the group invites sent for one group type. A null group type fails
    /// validation.
    /// </summary>
    public class GetMySentGroupInvitesMessage : GluonMessage<GetMySentGroupInvitesRequest, GetMySentGroupInvitesResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(GetMySentGroupInvitesMessage getMySentGroupInvitesMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public GetMySentGroupInvitesMessage(string groupType) : this(new GetMySentGroupInvitesRequest(groupType)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public GetMySentGroupInvitesMessage(GetMySentGroupInvitesRequest req) : base(req) {}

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
        /// Base completion first, then the callback. Sending without a callback is allowed, and the
        /// reply is then not reported here.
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
