/*
 * Sets matchmaking scores from a list in one request and passes this message to the stored
 * callback once completion has run.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class SetMatchmakingScoresMessage : GluonMessage<SetMatchmakingScoresRequest, SetMatchmakingScoresResponse> {
		public delegate void OnResponse(SetMatchmakingScoresMessage setMatchmakingScoresMessage);

		public OnResponse onResponse;

		public SetMatchmakingScoresMessage(List<MatchmakingScore> matchmakingScores)
			: this(new SetMatchmakingScoresRequest(matchmakingScores)) { }

		public SetMatchmakingScoresMessage(SetMatchmakingScoresRequest req)
			:base(req) {
		}

		/// <summary>
		/// Null is allowed as the callback; completion then notifies no one.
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
			// Only a null list fails; the scores inside it are not checked.
			if(this.request.matchmakingScores == null) {
				return false;
			}
			
			return true;
		}
	}
}
