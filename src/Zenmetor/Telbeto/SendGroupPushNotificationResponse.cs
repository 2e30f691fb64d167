/*
 * Reply to the group push notification request, carrying no fields beyond the base status shown in
 * ToString.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SendGroupPushNotificationResponse : AbstractGluonResponseMessage
	{
		public SendGroupPushNotificationResponse (
		){
		}
		public override string ToString()
		{
			String s = "SendGroupPushNotificationResponse: " +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
