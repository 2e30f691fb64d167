/*
 * Wraps a request for leaderboard entries within a rank range in a message that is validated, sent
 * with an optional timeout, and reports back through one stored callback once the base class
 * completes it.
 */
using UnityEngine;

namespace zenmetor.Telbeto
{
    public class GetLeaderboardEntriesByRankRangeMessage : GluonMessage<GetLeaderboardEntriesByRankRangeRequest, GetLeaderboardEntriesByRankRangeResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(GetLeaderboardEntriesByRankRangeMessage getLeaderboardEntriesByRankRangeMessage);
        /// <summary>
        /// Holds a single handler; each Send overload replaces it, and a null value means
        /// completion fires no callback.
        /// </summary>
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public GetLeaderboardEntriesByRankRangeMessage(string leaderboardName, long minRank, long maxRank, EntityType type) : this(new GetLeaderboardEntriesByRankRangeRequest(leaderboardName, minRank, maxRank, type)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public GetLeaderboardEntriesByRankRangeMessage(GetLeaderboardEntriesByRankRangeRequest req) : base(req) {}

        /// <summary>
        /// Sends message
        /// </summary>
        /// <param name="deleg">Deleg.</param>
        public void Send(OnResponse deleg)
        {
            // Stored before sending so the handler is already in place even if completion happens
            // during the send call.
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
            // Base completion runs first, so the handler sees the message after the base class has
            // finished with it.
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        protected override bool ValidateRequest()
        {
            // Only the name is checked; the rank bounds and entity type are passed through as
            // given.
            if(request.leaderboardName == null)
                return false; // must have leaderboard name
            return true;
        }
    }
}
