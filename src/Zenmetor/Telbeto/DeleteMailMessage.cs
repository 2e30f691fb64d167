/*
 * Requests deletion of one mail item by id and calls the caller back with this message when the
 * request completes.
 */
namespace zenmetor.Telbeto {
	public class DeleteMailMessage : GluonMessage<DeleteMailRequest, DeleteMailResponse> {
		public delegate void OnResponse(DeleteMailMessage deleteMailMessage);

		public OnResponse onResponse;

		public DeleteMailMessage(string id)
			: this(new DeleteMailRequest(id)) { }

		public DeleteMailMessage(DeleteMailRequest req)
			:base(req) {
		}

		/// <summary>
		/// The field is set before Send because completion reads it; a second Send replaces the
		/// earlier callback.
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

		protected override bool ValidateRequest() {
			// A null id fails validation.
			if(this.request.id == null) {
				return false;
			}
			
			return true;
		}
	}
}
