using System.Collections.Generic;
using System;

namespace zenmetor.Telbeto 
{  
    /**
    @class SendIOSPlayerPushNotificationRequest
    @brief Sends push notification to other players
    @param playerIds Player IDs to receive the notifications
    @param notification Notification object that contains data for the message body
    @param displayNumber The number to display on the app's badge icon
    @param soundFileName The .caf file to be played when the notification is displayed
    @param tags List of tags of devices to receive the notifications
    @param customData Key-value pairs to be merged with "custom" as part of the push message payload
    @param scheduledTime Time to send the messages, if none provided they will be sent immediately
    @param passthrough Developer-specified object that is passed back unchanged in the response from Blackstone.
    */
    public class SendIOSPlayerPushNotificationRequest : AbstractGluonMessage
    {
        public SendIOSPlayerPushNotificationRequest(List<string> playerIds, IOSNotification notification, int displayNumber, string soundFileName, List<string> tags, Dictionary<string, object> customData, List<DateTime> scheduledTime)
        {
            this.playerIds = playerIds;
            this.notification = notification;
            this.displayNumber = displayNumber;
            this.soundFileName = soundFileName;
            this.tags = tags;
            this.customData = customData;
            this.scheduledTime = scheduledTime;
            this.passthrough = null;
        }
        public SendIOSPlayerPushNotificationRequest(List<string> playerIds, IOSNotification notification, int displayNumber, string soundFileName, List<string> tags, Dictionary<string, object> customData, List<DateTime> scheduledTime, string passthrough)
        {
            this.playerIds = playerIds;
            this.notification = notification;
            this.displayNumber = displayNumber;
            this.soundFileName = soundFileName;
            this.tags = tags;
            this.customData = customData;
            this.scheduledTime = scheduledTime;
            this.passthrough = passthrough;
        }

        public List<string> playerIds { get; set; }
        public IOSNotification notification  { get; set; }
        public int displayNumber { get; set; }
        public string soundFileName { get; set; }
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
            string s = "SendIOSPlayerPushNotificationRequest: \n" +
            "  playerIds: " + s_playerIds + "\n" +
            "  notification: \n" + notification + "\n" +
            "  soundFileName: " + soundFileName + "\n" +
            "  displayNumber: " + displayNumber + "\n" +
            "  tags: " + s_tags + "\n" +
            "  customData: " + s_customData + "\n" +
            "  scheduledTime: " + s_scheduledTime + "\n" +
            "  passthrough: " + passthrough;
            return s;
        }
    } 

    public class SendIOSPlayerPushNotificationResponse : AbstractGluonResponseMessage
    {
        public SendIOSPlayerPushNotificationResponse() { }

        public override string ToString()
        {
            string s = "SendIOSPlayerPushNotificationResponse: \n" +
            "  " + StatusToString();
            return s;
        }
    }
}
