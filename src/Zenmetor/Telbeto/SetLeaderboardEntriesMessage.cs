/*
 * Submits a list of leaderboard entries in one request and invokes the stored callback with this
 * message once completion runs.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class SetLeaderboardEntriesMessage : GluonMessage<SetLeaderboardEntriesRequest, SetLeaderboardEntriesResponse> {
		public delegate void OnResponse(SetLeaderboardEntriesMessage setLeaderboardEntriesMessage);

		public OnResponse onResponse;

		public SetLeaderboardEntriesMessage(List<LeaderboardEntry> entries)
			: this(new SetLeaderboardEntriesRequest(entries)) { }

		public SetLeaderboardEntriesMessage(SetLeaderboardEntriesRequest req)
			:base(req) {
		}

		/// <summary>
		/// A later Send replaces this callback rather than adding to it.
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
			// A null list is refused; its individual entries are not inspected.
			if(this.request.entries == null) {
				return false;
			}
			
			return true;
		}
	}
}
