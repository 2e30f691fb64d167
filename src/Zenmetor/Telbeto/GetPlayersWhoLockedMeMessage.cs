/*
 * Sends a result limit, a first-result offset and attribute names to list the players who locked
 * the caller, and reports back through the stored callback.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class GetPlayersWhoLockedMeMessage : GluonMessage<GetPlayersWhoLockedMeRequest, GetPlayersWhoLockedMeResponse> {
		public delegate void OnResponse(GetPlayersWhoLockedMeMessage getPlayersWhoLockedMeMessage);

		public OnResponse onResponse;

		public GetPlayersWhoLockedMeMessage(int maxResultsToReturn, int firstResult, List<string> attributeNames)
			: this(new GetPlayersWhoLockedMeRequest(maxResultsToReturn, firstResult, attributeNames)) { }

		public GetPlayersWhoLockedMeMessage(GetPlayersWhoLockedMeRequest req)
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
			// Attribute names must be a non-null list. The numeric limit and offset are not
			// checked, so zero or negative values pass.
			if(this.request.attributeNames == null) {
				return false;
			}
			
			return true;
		}
	}
}
