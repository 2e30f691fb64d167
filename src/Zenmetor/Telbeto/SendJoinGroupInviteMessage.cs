using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that invites a player to join a named group.
    /// </summary>
    public class SendJoinGroupInviteMessage : GluonMessage<SendJoinGroupInviteRequest, SendJoinGroupInviteResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SendJoinGroupInviteMessage sendJoinGroupInviteMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SendJoinGroupInviteMessage(string groupName, string groupType, string playerId) : this(new SendJoinGroupInviteRequest(groupName, groupType, playerId)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SendJoinGroupInviteMessage(SendJoinGroupInviteRequest req) : base(req) {}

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
        /// Base completion first, then the callback if one was stored.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        /// <summary>
        /// Group name, group type and the invited player's id must all be non-null.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.groupName == null)
                return false; // must have group name
            if(request.groupType == null)
                return false; // must have group type
            if(request.playerId == null)
                return false; // must have player id
            return true;
        }
    }
}
