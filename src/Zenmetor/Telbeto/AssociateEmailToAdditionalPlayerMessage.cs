/*
 * Builds a request that links an email and password to a login for a game, platform and store,
 * sends it, and notifies the caller through a stored callback when it completes.
 */
namespace zenmetor.Telbeto {
	public class AssociateEmailToAdditionalPlayerMessage : GluonMessage<AssociateEmailToAdditionalPlayerRequest, AssociateEmailToAdditionalPlayerResponse> {
		public delegate void OnResponse(AssociateEmailToAdditionalPlayerMessage associateEmailToAdditionalPlayerMessage);

		public OnResponse onResponse;

		public AssociateEmailToAdditionalPlayerMessage(string loginId, string email, string password, string gameId, PlatformType platform, string store)
			: this(new AssociateEmailToAdditionalPlayerRequest(loginId, email, password, gameId, platform, store)) { }

		public AssociateEmailToAdditionalPlayerMessage(AssociateEmailToAdditionalPlayerRequest req)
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
		/// The four string fields are checked in order, and the first null ends validation with
		/// false. Platform and store are not inspected, so a null store still passes.
		/// </summary>
		protected override bool ValidateRequest() {
			if(this.request.loginId == null) {
				return false;
			}
			if(this.request.email == null) {
				return false;
			}
			if(this.request.password == null) {
				return false;
			}
			if(this.request.gameId == null) {
				return false;
			}
			
			return true;
		}
	}
}
