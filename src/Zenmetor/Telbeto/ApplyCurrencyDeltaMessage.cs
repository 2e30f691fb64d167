/*
 * Wraps a currency type and a delta in a request, sends it, and on completion hands itself to the
 * caller's callback. Every request passes validation here.
 */
namespace zenmetor.Telbeto {
	public class ApplyCurrencyDeltaMessage : GluonMessage<ApplyCurrencyDeltaRequest, ApplyCurrencyDeltaResponse> {
		public delegate void OnResponse(ApplyCurrencyDeltaMessage applyCurrencyDeltaMessage);

		public OnResponse onResponse;

		public ApplyCurrencyDeltaMessage(int currencyType, int delta)
			: this(new ApplyCurrencyDeltaRequest(currencyType, delta)) { }

		public ApplyCurrencyDeltaMessage(ApplyCurrencyDeltaRequest req)
			:base(req) {
		}

		/// <summary>
		/// The callback is stored before sending so that CompleteRequest can find it; a null
		/// callback just means no notification.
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
			return true;
		}
	}
}
