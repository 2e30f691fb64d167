/*
 * Marks mail for one recipient as read, with a tag list sent alongside, and reports back through
 * the stored callback when the request completes.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class MarkMailMessagesAsReadMessage : GluonMessage<MarkMailMessagesAsReadRequest, MarkMailMessagesAsReadResponse> {
		public delegate void OnResponse(MarkMailMessagesAsReadMessage markMailMessagesAsReadMessage);

		public OnResponse onResponse;

		public MarkMailMessagesAsReadMessage(string recipientPlayerId, List<string> tags)
			: this(new MarkMailMessagesAsReadRequest(recipientPlayerId, tags)) { }

		public MarkMailMessagesAsReadMessage(MarkMailMessagesAsReadRequest req)
			:base(req) {
		}

		public void Send(OnResponse deleg) {
			this.onResponse = deleg;
			Send();
		}
		
		/// <summary>
		/// This overload stores the callback and then forwards the timeout to the base Send.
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
			// The recipient id is required; the tag list may be null and still pass.
			if(this.request.recipientPlayerId == null) {
				return false;
			}
			
			return true;
		}
	}
}
