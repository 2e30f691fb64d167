using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Message that subscribes to notifications for a list of groups.
    /// </summary>
    public class SubscribeToGroupNotificationsMessage : GluonMessage<SubscribeToGroupNotificationsRequest, SubscribeToGroupNotificationsResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SubscribeToGroupNotificationsMessage subscribeToGroupNotificationsMessage);
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SubscribeToGroupNotificationsMessage(List<GroupDescriptor> groups) : this(new SubscribeToGroupNotificationsRequest(groups)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SubscribeToGroupNotificationsMessage(SubscribeToGroupNotificationsRequest req) : base(req) {}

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
        /// Base completion runs before the callback.
        /// </summary>
        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        protected override bool ValidateRequest()
        {
            // Only a null list is refused. An empty list is sent as it is.
            if(request.groups == null)
                return false; // must have list of groups
            return true;
        }
    }
}
