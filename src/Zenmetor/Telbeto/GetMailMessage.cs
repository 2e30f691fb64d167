/*
 * Requests a page of mail of a given size, optionally limited to unread items and to a tag list,
 * and hands itself to the stored callback on completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class GetMailMessage : GluonMessage<GetMailRequest, GetMailResponse> {
		public delegate void OnResponse(GetMailMessage getMailMessage);

		public OnResponse onResponse;

		public GetMailMessage(int page, int size, bool unreadMessagesOnly)
			: this(new GetMailRequest(page, size, unreadMessagesOnly)) { }

		public GetMailMessage(int page, int size, bool unreadMessagesOnly, List<string> tags)
			: this(new GetMailRequest(page, size, unreadMessagesOnly, tags)) { }

		public GetMailMessage(GetMailRequest req)
			:base(req) {
		}

		/// <summary>
		/// A null callback is allowed; completion then skips the notification.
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
		/// No field is checked, so any page number, any size and a null tag list all pass.
		/// </summary>
		protected override bool ValidateRequest() {
			return true;
		}
	}
}
