/*
 * Sends a recipient id and a tag list to delete read mail, then passes itself to the stored
 * callback after completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class DeleteReadMailMessagesMessage : GluonMessage<DeleteReadMailMessagesRequest, DeleteReadMailMessagesResponse> {
		public delegate void OnResponse(DeleteReadMailMessagesMessage deleteReadMailMessagesMessage);

		public OnResponse onResponse;

		public DeleteReadMailMessagesMessage(string recipientPlayerId, List<string> tags)
			: this(new DeleteReadMailMessagesRequest(recipientPlayerId, tags)) { }

		public DeleteReadMailMessagesMessage(DeleteReadMailMessagesRequest req)
			:base(req) {
		}

		public void Send(OnResponse deleg) {
			this.onResponse = deleg;
			Send();
		}
		
		/// <summary>
		/// Works like the one-argument overload but forwards the timeout to the base Send.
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
			// Only the recipient id is required; a null tags list is not refused here.
			if(this.request.recipientPlayerId == null) {
				return false;
			}
			
			return true;
		}
	}
}
