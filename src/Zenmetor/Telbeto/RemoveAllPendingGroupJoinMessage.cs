using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that clears pending join entries for a player. One constructor also narrows them by
    /// group type.
    /// </summary>
    public class RemoveAllPendingGroupJoinMessage : GluonMessage<RemoveAllPendingGroupJoinRequest, RemoveAllPendingGroupJoinResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(RemoveAllPendingGroupJoinMessage removeAllPendingGroupJoinMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public RemoveAllPendingGroupJoinMessage(string playerId) : this(new RemoveAllPendingGroupJoinRequest(playerId)) {}

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public RemoveAllPendingGroupJoinMessage(string playerId, string groupType) : this(new RemoveAllPendingGroupJoinRequest(playerId, groupType)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public RemoveAllPendingGroupJoinMessage(RemoveAllPendingGroupJoinRequest req) : base(req) {}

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
        /// Only the player id is required. The group type may be null, which lets the one-argument
        /// constructor pass.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.playerId == null)
                return false; // must have player id
            return true;
        }
    }
}
