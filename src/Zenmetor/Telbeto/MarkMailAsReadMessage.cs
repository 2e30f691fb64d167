/*
 * Marks one mail item as read by id and passes this message to the stored callback after
 * completion.
 */
namespace zenmetor.Telbeto {
	public class MarkMailAsReadMessage : GluonMessage<MarkMailAsReadRequest, MarkMailAsReadResponse> {
		public delegate void OnResponse(MarkMailAsReadMessage markMailAsReadMessage);

		public OnResponse onResponse;

		public MarkMailAsReadMessage(string id)
			: this(new MarkMailAsReadRequest(id)) { }

		public MarkMailAsReadMessage(MarkMailAsReadRequest req)
			:base(req) {
		}

		/// <summary>
		/// If the callback is null, completion skips the notification.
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
			// Only a null id fails; nothing else is checked.
			if(this.request.id == null) {
				return false;
			}
			
			return true;
		}
	}
}
