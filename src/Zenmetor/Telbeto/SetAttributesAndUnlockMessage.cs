/*
 * Writes attributes for a list of players and releases their locks, then passes this message to
 * the stored callback after completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class SetAttributesAndUnlockMessage : GluonMessage<SetAttributesAndUnlockRequest, SetAttributesAndUnlockResponse> {
		public delegate void OnResponse(SetAttributesAndUnlockMessage setAttributesAndUnlockMessage);

		public OnResponse onResponse;

		public SetAttributesAndUnlockMessage(List<PlayerAndAttributes> playerAndAttributes)
			: this(new SetAttributesAndUnlockRequest(playerAndAttributes)) { }

		public SetAttributesAndUnlockMessage(SetAttributesAndUnlockRequest req)
			:base(req) {
		}

		public void Send(OnResponse deleg) {
			this.onResponse = deleg;
			Send();
		}
		
		/// <summary>
		/// The callback is stored first, then the timeout goes straight to the base Send.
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
			// Only a null list fails; an empty list or null items inside it pass here.
			if(this.request.playerAndAttributes == null) {
				return false;
			}
			
			return true;
		}
	}
}
