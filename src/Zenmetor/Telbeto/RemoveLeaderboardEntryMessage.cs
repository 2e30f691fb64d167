/*
 * Removes one owner's entry from a named leaderboard and hands this message to the stored callback
 * on completion.
 */
namespace zenmetor.Telbeto {
	public class RemoveLeaderboardEntryMessage : GluonMessage<RemoveLeaderboardEntryRequest, RemoveLeaderboardEntryResponse> {
		public delegate void OnResponse(RemoveLeaderboardEntryMessage removeLeaderboardEntryMessage);

		public OnResponse onResponse;

		public RemoveLeaderboardEntryMessage(string leaderboardName, string ownerId)
			: this(new RemoveLeaderboardEntryRequest(leaderboardName, ownerId)) { }

		public RemoveLeaderboardEntryMessage(RemoveLeaderboardEntryRequest req)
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

		/// <summary>
		/// The callback is invoked only when it is set, after the base completion step has run.
		/// </summary>
		protected override void CompleteRequest() {
			base.CompleteRequest();
			if (this.onResponse != null) {
				this.onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			// The leaderboard name is checked first, then the owner id; a null in either stops
			// validation with false.
			if(this.request.leaderboardName == null) {
				return false;
			}
			if(this.request.ownerId == null) {
				return false;
			}
			
			return true;
		}
	}
}
