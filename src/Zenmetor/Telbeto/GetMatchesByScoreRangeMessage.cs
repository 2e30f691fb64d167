/*
 * Asks a matchmaking pool for a count of matches for one player, within a score range and a
 * presence type. It invokes the stored callback on completion.
 */
namespace zenmetor.Telbeto {
	public class GetMatchesByScoreRangeMessage : GluonMessage<GetMatchesByScoreRangeRequest, GetMatchesByScoreRangeResponse> {
		public delegate void OnResponse(GetMatchesByScoreRangeMessage getMatchesByScoreRangeMessage);

		public OnResponse onResponse;

		public GetMatchesByScoreRangeMessage(string matchmakingId, PresenceType presenceType, string playerId, long minScore, long maxScore, int numMatches)
			: this(new GetMatchesByScoreRangeRequest(matchmakingId, presenceType, playerId, minScore, maxScore, numMatches)) { }

		public GetMatchesByScoreRangeMessage(GetMatchesByScoreRangeRequest req)
			:base(req) {
		}

		/// <summary>
		/// Calling Send again replaces the callback held in onResponse.
		/// </summary>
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
			// The matchmaking id and the player id are required; presence type, score bounds and
			// match count are not checked.
			if(this.request.matchmakingId == null) {
				return false;
			}
			if(this.request.playerId == null) {
				return false;
			}
			
			return true;
		}
	}
}
