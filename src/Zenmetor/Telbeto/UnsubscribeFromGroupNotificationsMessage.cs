using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that unsubscribes from notifications for a list of groups.
    /// </summary>
    public class UnsubscribeFromGroupNotificationsMessage : GluonMessage<UnsubscribeFromGroupNotificationsRequest, UnsubscribeFromGroupNotificationsResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(UnsubscribeFromGroupNotificationsMessage unsubscribeFromGroupNotificationsMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public UnsubscribeFromGroupNotificationsMessage(List<GroupDescriptor> groups) : this(new UnsubscribeFromGroupNotificationsRequest(groups)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public UnsubscribeFromGroupNotificationsMessage(UnsubscribeFromGroupNotificationsRequest req) : base(req) {}

        /// <summary>
        /// Sends message
        /// </summary>
        /// <param name="deleg">Deleg.</param>
        public void Send(OnResponse deleg)
        {
            this.onResponse = deleg;
            Send();
        }

        /// <summary>
        /// Sends message
        /// </summary>
        /// <param name="deleg">Deleg.</param>
        /// <param name="timeout">Timeout</param>
        public void Send(OnResponse deleg, float timeout)
        {
            this.onResponse = deleg;
            Send(timeout);
        }

        /// <summary>
        /// Base completion first, then the callback. A null callback is skipped.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        protected override bool ValidateRequest()
        {
            // Only a null list is refused. An empty list still passes.
            if(request.groups == null)
                return false; // must have list of groups
            return true;
        }
    }
}
