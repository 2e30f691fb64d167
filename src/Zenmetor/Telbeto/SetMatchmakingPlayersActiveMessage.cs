/*
 * Marks a set of players active in a list of matchmaking pools and calls the stored callback with
 * this message after the request completes.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class SetMatchmakingPlayersActiveMessage : GluonMessage<SetMatchmakingPlayersActiveRequest, SetMatchmakingPlayersActiveResponse> {
		public delegate void OnResponse(SetMatchmakingPlayersActiveMessage setMatchmakingPlayersActiveMessage);

		public OnResponse onResponse;

		public SetMatchmakingPlayersActiveMessage(List<string> listMatchmakingIds, List<string> playerIds)
			: this(new SetMatchmakingPlayersActiveRequest(listMatchmakingIds, playerIds)) { }

		public SetMatchmakingPlayersActiveMessage(SetMatchmakingPlayersActiveRequest req)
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
		/// Base completion runs first; a missing callback is skipped rather than called.
		/// </summary>
		protected override void CompleteRequest() {
			base.CompleteRequest();
			if (this.onResponse != null) {
				this.onResponse(this);
			}
		}

		protected override bool ValidateRequest() {
			// Both lists must be non-null; empty lists pass this check.
			if(this.request.listMatchmakingIds == null) {
				return false;
			}
			if(this.request.playerIds == null) {
				return false;
			}
			
			return true;
		}
	}
}
