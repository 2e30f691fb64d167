/*
 * Asks to invite one player into a group given by name and type. The two constructors differ only
 * in passthrough, which the shorter one sets to null; ToString prints each field on its own
 * labelled line.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SendJoinGroupInviteRequest : AbstractGluonMessage
	{
		public SendJoinGroupInviteRequest (
		string groupName, 
		string groupType, 
		string playerId)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerId = playerId;
			this.passthrough = null;
		}
		public SendJoinGroupInviteRequest (
		string groupName, 
		string groupType, 
		string playerId, 
		string passthrough)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerId = playerId;
			this.passthrough = passthrough;
		}
		public string groupName {
			get ;
			set ;
		}		
		
		public string groupType {
			get ;
			set ;
		}		
		
		public string playerId {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			String s = "SendJoinGroupInviteRequest: " +
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			"\n  playerId: " + playerId +
			"\n  passthrough: " + passthrough;
			
			return s;
		}
		
	}
}
