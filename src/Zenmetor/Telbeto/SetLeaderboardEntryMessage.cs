/*
 * Submits a single leaderboard entry and hands this message to the stored callback when completion
 * runs.
 */
namespace zenmetor.Telbeto {
	public class SetLeaderboardEntryMessage : GluonMessage<SetLeaderboardEntryRequest, SetLeaderboardEntryResponse> {
		public delegate void OnResponse(SetLeaderboardEntryMessage setLeaderboardEntryMessage);

		public OnResponse onResponse;

		public SetLeaderboardEntryMessage(LeaderboardEntry entry)
			: this(new SetLeaderboardEntryRequest(entry)) { }

		public SetLeaderboardEntryMessage(SetLeaderboardEntryRequest req)
			:base(req) {
		}

		/// <summary>
		/// Setting onResponse before Send lets completion find it.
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

		/// <summary>
		/// Validation always succeeds, so a null entry is not refused here.
		/// </summary>
		protected override bool ValidateRequest() {
			return true;
		}
	}
}
