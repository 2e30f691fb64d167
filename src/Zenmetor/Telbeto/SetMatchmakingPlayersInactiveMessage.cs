/*
 * Marks players inactive in a list of matchmaking pools, each player paired with a TTL, and
 * reports back through the stored callback on completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class SetMatchmakingPlayersInactiveMessage : GluonMessage<SetMatchmakingPlayersInactiveRequest, SetMatchmakingPlayersInactiveResponse> {
		public delegate void OnResponse(SetMatchmakingPlayersInactiveMessage setMatchmakingPlayersInactiveMessage);

		public OnResponse onResponse;

		public SetMatchmakingPlayersInactiveMessage(List<string> listMatchmakingIds, List<PlayerAndTTL> listPlayersAndTTLs)
			: this(new SetMatchmakingPlayersInactiveRequest(listMatchmakingIds, listPlayersAndTTLs)) { }

		public SetMatchmakingPlayersInactiveMessage(SetMatchmakingPlayersInactiveRequest req)
			:base(req) {
		}

		public void Send(OnResponse deleg) {
			this.onResponse = deleg;
			Send();
		}
		
		/// <summary>
		/// The callback is stored before the timed send so that completion can reach it.
		/// </summary>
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
			// Pool ids are checked before the player list; a null in either fails, while empty
			// lists pass.
			if(this.request.listMatchmakingIds == null) {
				return false;
			}
			if(this.request.listPlayersAndTTLs == null) {
				return false;
			}
			
			return true;
		}
	}
}
