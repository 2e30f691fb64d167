/*
 * Fetches one mail item by id and passes this message to the stored callback once the base
 * completion step has run.
 */
namespace zenmetor.Telbeto {
	public class GetMailMessageByIdMessage : GluonMessage<GetMailMessageByIdRequest, GetMailMessageByIdResponse> {
		public delegate void OnResponse(GetMailMessageByIdMessage getMailMessageByIdMessage);

		public OnResponse onResponse;

		public GetMailMessageByIdMessage(string id)
			: this(new GetMailMessageByIdRequest(id)) { }

		public GetMailMessageByIdMessage(GetMailMessageByIdRequest req)
			:base(req) {
		}

		public void Send(OnResponse deleg) {
			this.onResponse = deleg;
			Send();
		}
		
		/// <summary>
		/// The timeout is forwarded unchanged to the base Send.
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
			// A null id makes validation fail; any other id passes.
			if(this.request.id == null) {
				return false;
			}
			
			return true;
		}
	}
}
