/*
 * Fetches leaderboard entries for a list of owner ids of one entity type and notifies the stored
 * callback after completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class GetLeaderboardEntriesMessage : GluonMessage<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse> {
		public delegate void OnResponse(GetLeaderboardEntriesMessage getLeaderboardEntriesMessage);

		public OnResponse onResponse;

		public GetLeaderboardEntriesMessage(string leaderboardName, List<string> ownerIds, EntityType type)
			: this(new GetLeaderboardEntriesRequest(leaderboardName, ownerIds, type)) { }

		public GetLeaderboardEntriesMessage(GetLeaderboardEntriesRequest req)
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
		/// Base completion runs before the callback, so any state it sets is in place when the
		/// handler reads this message.
		/// </summary>
		protected override void CompleteRequest() {
			base.CompleteRequest();
			if (this.onResponse != null) {
				this.onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			// The name and the owner list must both be non-null; an empty owner list still passes.
			if(this.request.leaderboardName == null) {
				return false;
			}
			if(this.request.ownerIds == null) {
				return false;
			}
			
			return true;
		}
	}
}
