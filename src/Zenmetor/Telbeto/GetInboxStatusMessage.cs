/*
 * Requests inbox status, with or without a tag list, and invokes the stored callback with this
 * message after the base completion step.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class GetInboxStatusMessage : GluonMessage<GetInboxStatusRequest, GetInboxStatusResponse> {
		public delegate void OnResponse(GetInboxStatusMessage getInboxStatusMessage);

		public OnResponse onResponse;

		/// <summary>
		/// The parameterless form leaves the choice of tags to the request's own default
		/// constructor.
		/// </summary>
		public GetInboxStatusMessage()
			: this(new GetInboxStatusRequest()) { }

		public GetInboxStatusMessage(List<string> tags)
			: this(new GetInboxStatusRequest(tags)) { }

		public GetInboxStatusMessage(GetInboxStatusRequest req)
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
		/// Every request is accepted, so a null tag list is not refused here.
		/// </summary>
		protected override bool ValidateRequest() {
			return true;
		}
	}
}
