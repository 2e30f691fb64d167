/*
 * Reply to sending a group invite, carrying the invitationId that ToString prints ahead of the
 * base status text.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SendJoinGroupInviteResponse : AbstractGluonResponseMessage
	{
		public SendJoinGroupInviteResponse (
		){
		}
		public string invitationId {
			get ;
			set ;
		}		
		
		public override string ToString()
		{
			String s = "SendJoinGroupInviteResponse: " +
			"\n  invitationId: " + invitationId +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
