/*
 * Carries a push notification sent to a list of groups: message text, optional localization keys
 * and arguments, launch image, display number, sound file, tags, custom key-value data and a list
 * of scheduled times. The short constructor fills only the core fields and resets the localization
 * and presentation fields to null or zero; the long constructor sets every field. Neither
 * constructor takes a passthrough, and both set it to null. ToString flattens each collection into
 * one line.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class SendGroupPushNotificationRequest : AbstractGluonMessage
	{
		public SendGroupPushNotificationRequest (
		List< GroupDescriptor > groups, 
		string message, 
		List< string > tags, 
		Dictionary< string, string > customData, 
		List< DateTime > scheduledTime)
		{
			this.groups = groups;
			this.message = message;
			this.localizedViewButtonKey = null;
			this.localizedMessageKey = null;
			this.localizedMessageKeyArgs = null;
			this.launchImage = null;
			this.displayNumber = 0;
			this.soundFileName = null;
			this.tags = tags;
			this.customData = customData;
			// All four collections are stored as the caller's references, not copies.
			this.scheduledTime = scheduledTime;
			this.passthrough = null;
		}
		public SendGroupPushNotificationRequest (
		List< GroupDescriptor > groups, 
		string message, 
		string localizedViewButtonKey, 
		string localizedMessageKey, 
		string[] localizedMessageKeyArgs, 
		string launchImage, 
		int displayNumber, 
		string soundFileName, 
		List< string > tags, 
		Dictionary< string, string > customData, 
		List< DateTime > scheduledTime)
		{
			this.groups = groups;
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
		public List< GroupDescriptor > groups {
			get ;
			set ;
		}		
		
		public string message {
			get ;
			set ;
		}		
		
		public string localizedViewButtonKey {
			get ;
			set ;
		}		
		
		public string localizedMessageKey {
			get ;
			set ;
		}		
		
		public string[] localizedMessageKeyArgs {
			get ;
			set ;
		}		
		
		public string launchImage {
			get ;
			set ;
		}		
		
		public int displayNumber {
			get ;
			set ;
		}		
		
		public string soundFileName {
			get ;
			set ;
		}		
		
		public List< string > tags {
			get ;
			set ;
		}		
		
		public Dictionary< string, string > customData {
			get ;
			set ;
		}		
		
		public List< DateTime > scheduledTime {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			// Groups and customData pairs are separated by one space and tags by two. Every item
			// is followed by its separator, so a non-empty section ends with trailing spaces.
			string groupsString = string.Empty;	
			if ( null != groups)
			{
				foreach (GroupDescriptor groupDescriptor in groups)
				{
					groupsString = groupsString + groupDescriptor + " " ;
				}	
			}
			
			string tagsString = string.Empty;	
			if ( null != tags)
			{
				foreach (string tkey in tags)
				{
					tagsString = tagsString + tkey + "  " ;
				}	
			}
			
			string customDataString = string.Empty;	
			if ( null != customData)
			{
				// A KeyValuePair renders as [key, value], e.g. [lang, en].
				foreach (KeyValuePair<string, string> kvp  in customData)
				{
					customDataString = customDataString + kvp + " " ;
				}	
			}
			
			string scheduledTimeString = string.Empty;	
			if ( null != scheduledTime)
			{
				// DateTime values are rendered by DateTime.ToString, which formats by the current
				// culture.
				foreach (DateTime dtime in scheduledTime)
				{
					scheduledTimeString = scheduledTimeString + dtime + " " ;
				}	
			}
			
			return "SendGroupPushNotificationRequest: " +
			"\n  groups: " +  groupsString +
			"\n  message: \n" + message +
			"\n  localizedMessageKeyArgs: \n" + localizedMessageKeyArgs +
			"\n  tags: " + tagsString +
			"\n  customData: " + customDataString +
			"\n  scheduledTime: " + scheduledTimeString +
			"\n  passthrough: " + passthrough;
		}
		
	}
}
