/*
 * Asks to lock a set of players for a number of seconds, optionally with optimistic locking, and
 * to read named attributes. The stored callback receives this message on completion.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto {
	public class LockAndGetAttributesMessage : GluonMessage<LockAndGetAttributesRequest, LockAndGetAttributesResponse> {
		public delegate void OnResponse(LockAndGetAttributesMessage lockAndGetAttributesMessage);

		public OnResponse onResponse;

		public LockAndGetAttributesMessage(List<string> attributeNames, int lockDurationSeconds, bool optimisticLocking, List<string> playerIds)
			: this(new LockAndGetAttributesRequest(attributeNames, lockDurationSeconds, optimisticLocking, playerIds)) { }

		public LockAndGetAttributesMessage(LockAndGetAttributesRequest req)
			:base(req) {
		}

		/// <summary>
		/// onResponse must be set before Send because completion reads it.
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
			// Both lists must exist. The lock duration is not range-checked, so zero or negative
			// seconds are not refused here.
			if(this.request.attributeNames == null) {
				return false;
			}
			if(this.request.playerIds == null) {
				return false;
			}
			
			return true;
		}
	}
}
