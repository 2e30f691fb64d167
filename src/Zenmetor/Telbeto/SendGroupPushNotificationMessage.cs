/*
 * Wraps a push-notification request addressed to a list of groups in a message that can be sent
 * with or without a timeout. Two constructors build the request: one takes message text, tags,
 * custom data and scheduled times, and the other also carries localization keys and arguments, a
 * launch image, a display number and a sound file. Validation requires only the group list and the
 * message text. The stored callback runs after the base class completes the request.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zenmetor.Telbeto
{
    public class SendGroupPushNotificationMessage : GluonMessage<SendGroupPushNotificationRequest, SendGroupPushNotificationResponse>
    {
        /// <summary>
        /// Payload reposnse
        /// </summary>
        public delegate void OnResponse(SendGroupPushNotificationMessage sendGroupPushNotificationMessage);
        /// <summary>
        /// Replaced on each Send call; null leaves completion without a callback.
        /// </summary>
        public OnResponse onResponse;

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SendGroupPushNotificationMessage(List<GroupDescriptor> groups, string message, List<string> tags, Dictionary<string, string> customData, List<System.DateTime> scheduledTime) : this(new SendGroupPushNotificationRequest(groups, message, tags, customData, scheduledTime)) {}

        /// <summary>
        /// Constructor convenience...Constructs with default request
        /// </summary>
        public SendGroupPushNotificationMessage(List<GroupDescriptor> groups, string message, string localizedViewButtonKey, string localizedMessageKey, string[] localizedMessageKeyArgs, string launchImage, int displayNumber, string soundFileName, List<string> tags, Dictionary<string, string> customData, List<System.DateTime> scheduledTime) : this(new SendGroupPushNotificationRequest(groups, message, localizedViewButtonKey, localizedMessageKey, localizedMessageKeyArgs, launchImage, displayNumber, soundFileName, tags, customData, scheduledTime)) {}

        /// <summary>
        /// Construct helper
        /// </summary>
        /// <param name="req">Request</param>
        public SendGroupPushNotificationMessage(SendGroupPushNotificationRequest req) : base(req) {}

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
            // Set before Send(timeout) so the handler is registered even if the request completes
            // within that call.
            this.onResponse = deleg;
            Send(timeout);
        }

        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            if (onResponse != null)
                onResponse.Invoke(this);
        }

        protected override bool ValidateRequest()
        {
            // Only null is rejected here; an empty group list or an empty message string passes,
            // as do null tags, custom data, scheduled times and localization fields.
            if(request.groups == null)
                return false; // must have groups
            if(request.message == null)
                return false; // must have message
            return true;
        }
    }
}
