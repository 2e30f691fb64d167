/*
 * Requests that the entries of several source owners on one leaderboard be accumulated into a
 * single target owner's entry on a target leaderboard. It then calls back on completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class SetLeaderboardEntryAsAccumulationMessage : GluonMessage<SetLeaderboardEntryAsAccumulationRequest, SetLeaderboardEntryAsAccumulationResponse> {
		public delegate void OnResponse(SetLeaderboardEntryAsAccumulationMessage setLeaderboardEntryAsAccumulationMessage);

		public OnResponse onResponse;

		public SetLeaderboardEntryAsAccumulationMessage(string sourceLeaderboardName, List<string> sourceOwnerIds, string targetLeaderboardName, string targetOwnerId)
			: this(new SetLeaderboardEntryAsAccumulationRequest(sourceLeaderboardName, sourceOwnerIds, targetLeaderboardName, targetOwnerId)) { }

		public SetLeaderboardEntryAsAccumulationMessage(SetLeaderboardEntryAsAccumulationRequest req)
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
		/// After base completion, the callback, if any, receives this message so it can read the
		/// response.
		/// </summary>
		protected override void CompleteRequest() {
			base.CompleteRequest();
			if (this.onResponse != null) {
				this.onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			// All four fields must be non-null and are checked in this order: source name, source
			// ids, target name, target owner. An empty source id list still passes.
			if(this.request.sourceLeaderboardName == null) {
				return false;
			}
			if(this.request.sourceOwnerIds == null) {
				return false;
			}
			if(this.request.targetLeaderboardName == null) {
				return false;
			}
			if(this.request.targetOwnerId == null) {
				return false;
			}
			
			return true;
		}
	}
}
