/*
 * Queries a named leaderboard for entries between two score bounds, with paging values, an entity
 * type and an optional sort order. It passes itself to the caller's callback once the request
 * completes.
 */
namespace zenmetor.Telbeto {
	public class GetLeaderboardEntriesByScoreRangeMessage : GluonMessage<GetLeaderboardEntriesByScoreRangeRequest, GetLeaderboardEntriesByScoreRangeResponse> {
		public delegate void OnResponse(GetLeaderboardEntriesByScoreRangeMessage getLeaderboardEntriesByScoreRangeMessage);

		public OnResponse onResponse;

		public GetLeaderboardEntriesByScoreRangeMessage(string leaderboardName, long minScore, long maxScore, int page, int pageSize, EntityType type)
			: this(new GetLeaderboardEntriesByScoreRangeRequest(leaderboardName, minScore, maxScore, page, pageSize, type)) { }

		/// <summary>
		/// Adds an explicit sort order; the six-argument form leaves ordering to the request's
		/// other constructor.
		/// </summary>
		public GetLeaderboardEntriesByScoreRangeMessage(string leaderboardName, long minScore, long maxScore, int page, int pageSize, EntityType type, LeaderboardSortingOrder sortOrder)
			: this(new GetLeaderboardEntriesByScoreRangeRequest(leaderboardName, minScore, maxScore, page, pageSize, type, sortOrder)) { }

		public GetLeaderboardEntriesByScoreRangeMessage(GetLeaderboardEntriesByScoreRangeRequest req)
			:base(req) {
		}

		public void Send(OnResponse deleg) {
			this.onResponse = deleg;
			Send();
		}
		
		public void Send(OnResponse deleg, float timeout) {
			this.onResponse = deleg;
			base.Send(timeout);
		}

		protected override void CompleteRequest() {
			base.CompleteRequest();
			if (this.onResponse != null) {
				this.onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			// Only the leaderboard name is required. A minScore above maxScore, or a zero or
			// negative page size, is not refused here.
			if(this.request.leaderboardName == null) {
				return false;
			}
			
			return true;
		}
	}
}
