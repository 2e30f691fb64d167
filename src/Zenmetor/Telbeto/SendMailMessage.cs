/*
 * Sends mail from one player to another with a subject and body, optionally with tags and a
 * nullable expiry date, then notifies the stored callback on completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class SendMailMessage : GluonMessage<SendMailRequest, SendMailResponse> {
		public delegate void OnResponse(SendMailMessage sendMailMessage);

		public OnResponse onResponse;

		public SendMailMessage(string fromPlayerId, string toPlayerId, string subject, string body)
			: this(new SendMailRequest(fromPlayerId, toPlayerId, subject, body)) { }

		/// <summary>
		/// Each extra argument extends the shorter form; leaving out tags or expiry defers to the
		/// request's own overloads.
		/// </summary>
		public SendMailMessage(string fromPlayerId, string toPlayerId, string subject, string body, List<string> tags)
			: this(new SendMailRequest(fromPlayerId, toPlayerId, subject, body, tags)) { }

		/// <summary>
		/// The type allows a null expiryDate, and validation does not check it.
		/// </summary>
		public SendMailMessage(string fromPlayerId, string toPlayerId, string subject, string body, List<string> tags, System.Nullable<System.DateTime> expiryDate)
			: this(new SendMailRequest(fromPlayerId, toPlayerId, subject, body, tags, expiryDate)) { }

		public SendMailMessage(SendMailRequest req)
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
			// All four string fields must be non-null; as far as this check goes, tags and expiry
			// are optional.
			if(this.request.fromPlayerId == null) {
				return false;
			}
			if(this.request.toPlayerId == null) {
				return false;
			}
			if(this.request.subject == null) {
				return false;
			}
			if(this.request.body == null) {
				return false;
			}
			
			return true;
		}
	}
}
