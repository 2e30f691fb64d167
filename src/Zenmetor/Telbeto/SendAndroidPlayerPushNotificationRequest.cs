using System.Collections.Generic;
using System;

namespace zenmetor.Telbeto 
{  
    /**
    @class SendAndroidPlayerPushNotificationRequest
    @brief Sends push notification to other players using the Android ID
    @param playerIds Player IDs to receive the notifications
    @param message Plain-text formatted notification to display
    @param tags List of tags of devices to receive the notifications
    @param customData Key-value pairs to be merged with "custom" as part of the push message payload
    @param scheduledTime Time to send the messages, if none provided they will be sent immediately
    @param passthrough Developer-specified object that is passed back unchanged in the response from Blackstone.
    */
    public class SendAndroidPlayerPushNotificationRequest : AbstractGluonMessage
    {
        public SendAndroidPlayerPushNotificationRequest(List<string> playerIds, string message, List<string> tags, Dictionary<string, object> customData, List<DateTime> scheduledTime)
        {
            this.playerIds = playerIds;
            this.message = message;
            this.tags = tags;
            this.customData = customData;
            this.scheduledTime = scheduledTime;
            this.passthrough = null;
        }
        public SendAndroidPlayerPushNotificationRequest(List<string> playerIds, string message, List<string> tags, Dictionary<string, object> customData, List<DateTime> scheduledTime, string passthrough)
        {
            this.playerIds = playerIds;
            this.message = message;
            this.tags = tags;
            this.customData = customData;
            this.scheduledTime = scheduledTime;
            this.passthrough = passthrough;
        }

        /// player ID(s) to receive push notifications.
        /// Could be PlayForFree IDs or Facebook IDs.
        public List<string> playerIds { get; set; }
        public string message { get; set; }
        public List<string> tags { get; set; }
        public Dictionary<string, object> customData { get; set; }
        public List<DateTime> scheduledTime { get; set; }
        
        public override string ToString()
        {
            string s_playerIds = string.Empty;
            string s_tags = string.Empty;
            string s_customData = string.Empty;
            string s_scheduledTime = string.Empty;
            
            if (playerIds != null)
            {
                foreach (var p in playerIds)
                {
                    s_playerIds += p + " ";
                }
            }
            if (tags != null)
            {
                foreach (var p in tags)
                {
                    s_tags += p + "  ";
                }
            }
            if (customData != null)
            {
                foreach (var p in customData)
                {
                    s_customData = s_customData + p + " ";
                }
            }
            if (scheduledTime != null)
            {
                foreach (var p in scheduledTime)
                {
                    s_scheduledTime = s_scheduledTime + p + " ";
                }
            }
            string s = "SendAndroidPlayerPushNotificationRequest: \n" +
            "  playerIds: " + s_playerIds + "\n" +
            "  message: \n" + message + "\n" +
            "  tags: " + s_tags + "\n" +
            "  customData: " + s_customData + "\n" +
            "  scheduledTime: " + s_scheduledTime + "\n" +
            "  passthrough: " + passthrough;
            return s;
        }
    } 

    public class SendAndroidPlayerPushNotificationResponse : AbstractGluonResponseMessage
    {
        public SendAndroidPlayerPushNotificationResponse() { }

        public override string ToString()
        {
            string s = "SendAndroidPlayerPushNotificationResponse: \n" +
            "  " + StatusToString();
            return s;
        }
    }
}
