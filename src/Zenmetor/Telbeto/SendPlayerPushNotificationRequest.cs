using System.Collections.Generic;
using System;

namespace zenmetor.Telbeto 
{  
    /**
    @class SendPlayerPushNotificationRequest
    @brief Sends push notification to other players
    @param playerIds Player IDs to receive the notifications
    @param message Plain-text formatted notification to display
    @param localizedViewButtonKey Optional key for localizing label of view button
    @param localizedMessageKey Optional key for localized string in message box
    @param localizedMessageKeyArgs Argument(s) used to populate localized message string
    @param launchImage Asset in app bundle to use as launch image when activated
    @param displayNumber The number to display on the app's badge icon
    @param soundFileName The .caf file to be played when the notification is displayed
    @param tags List of tags of devices to receive the notifications
    @param customData Key-value pairs to be merged with "custom" as part of the push message payload
    @param scheduledTime Time to send the messages, if none provided they will be sent immediately
    */
    public class SendPlayerPushNotificationRequest : AbstractGluonMessage
    {
        public SendPlayerPushNotificationRequest(List<string> playerIds, string message, List<string> tags, Dictionary<string, string> customData, List<DateTime> scheduledTime)
        {
            this.playerIds = playerIds;
            this.message = message;
            
            // localization related params
            this.localizedViewButtonKey = null;
            this.localizedMessageKey = null;
            this.localizedMessageKeyArgs = null;
            this.launchImage = null;
            this.displayNumber = 0;
            this.soundFileName = null;
            this.tags = tags;
            this.customData = customData;
            this.scheduledTime = scheduledTime;
            this.passthrough = null;
        }
        public SendPlayerPushNotificationRequest(List<string> playerIds, string message, string localizedViewButtonKey, string localizedMessageKey, string[] localizedMessageKeyArgs, string launchImage, int displayNumber, string soundFileName, List<string> tags, Dictionary<string, string> customData, List<DateTime> scheduledTime)
        {
            this.playerIds = playerIds;
            this.message = message;
            this.localizedViewButtonKey = localizedViewButtonKey;
            this.localizedMessageKey = localizedMessageKey;
            this.localizedMessageKeyArgs = localizedMessageKeyArgs;
            this.launchImage = launchImage;
            this.displayNumber = displayNumber;
            this.soundFileName = soundFileName;
            this.tags = tags;
            this.customData = customData;
            this.scheduledTime = scheduledTime;
            this.passthrough = null;
        }

        /// player ID(s) to receive push notifications.
        /// Could be PlayForFree IDs or Facebook IDs.
        public List<string> playerIds { get; set; }
        public string message { get; set; }
        public string localizedViewButtonKey { get; set; }
        public string localizedMessageKey { get; set; }
        public string[] localizedMessageKeyArgs { get; set; }
        public string launchImage { get; set; }
        public int displayNumber { get; set; }
        public string soundFileName { get; set; }
        public List<string> tags { get; set; }
        public Dictionary<string, string> customData { get; set; }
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
                foreach ( var p in tags )
                {
                    s_tags += p + "  ";
                }
            }
            if (customData != null)
            {
                foreach ( var p in customData )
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
            string s = "SendPlayerPushNotificationRequest: \n" +
            "  playerIds: " + s_playerIds + "\n" +
            "  message: \n" + message + "\n" +
            "  localizedMessageKeyArgs: \n" + localizedMessageKeyArgs + "\n" +
            "  tags: " + s_tags + "\n" +
            "  customData: " + s_customData + "\n" +
            "  scheduledTime: " + s_scheduledTime + "\n" +
            "  passthrough: " + passthrough;
            return s;
        }
    } 

    public class SendPlayerPushNotificationResponse : AbstractGluonResponseMessage
    {
        public SendPlayerPushNotificationResponse() { }

        public override string ToString()
        {
            string s = "SendPlayerPushNotificationResponse: \n" +
            "  " + StatusToString();
            return s;
        }
    }
}
