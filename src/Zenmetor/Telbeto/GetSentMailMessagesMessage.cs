/*
 * Requests a page of sent mail, with an optional tag list, and calls the stored callback with this
 * message after completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class GetSentMailMessagesMessage : GluonMessage<GetSentMailMessagesRequest, GetSentMailMessagesResponse> {
		public delegate void OnResponse(GetSentMailMessagesMessage getSentMailMessagesMessage);

		public OnResponse onResponse;

		/// <summary>
		/// The two-argument form omits tags and relies on the request's matching constructor.
		/// </summary>
		public GetSentMailMessagesMessage(int page, int size)
			: this(new GetSentMailMessagesRequest(page, size)) { }

		public GetSentMailMessagesMessage(int page, int size, List<string> tags)
			: this(new GetSentMailMessagesRequest(page, size, tags)) { }

		public GetSentMailMessagesMessage(GetSentMailMessagesRequest req)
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

		/// <summary>
		/// Validation accepts everything, including null tags and a non-positive page or size.
		/// </summary>
		protected override bool ValidateRequest() {
			return true;
		}
	}
}
