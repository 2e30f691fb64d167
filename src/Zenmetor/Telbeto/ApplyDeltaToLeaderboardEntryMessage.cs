using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that changes one leaderboard entry by a long delta. For example, a delta of -5 on a
    /// value of 20 asks for 15; the arithmetic is not done here.
    /// </summary>
    public class ApplyDeltaToLeaderboardEntryMessage : GluonMessage<ApplyDeltaToLeaderboardEntryRequest, ApplyDeltaToLeaderboardEntryResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(ApplyDeltaToLeaderboardEntryMessage applyDeltaToLeaderboardEntryMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public ApplyDeltaToLeaderboardEntryMessage(string leaderboardName, string ownerId, long delta) : this(new ApplyDeltaToLeaderboardEntryRequest(leaderboardName, ownerId, delta)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public ApplyDeltaToLeaderboardEntryMessage(ApplyDeltaToLeaderboardEntryRequest req) : base(req) {}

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
        /// Both the leaderboard name and the owner id are required. The delta is never checked, so
        /// zero passes.
        /// </summary>
        protected override bool ValidateRequest()
        {
            if(request.leaderboardName == null)
                return false; // must have leaderboard name
            if(request.ownerId == null)
                return false; // must have owner id
            return true;
        }
    }
}
