/*
 * Asks to remove one player from a group identified by name and type. The two constructors differ
 * only in passthrough, which the shorter one sets to null; ToString prints each field on its own
 * labelled line.
 */
using System;

namespace zenmetor.Telbeto
{
	public class RemovePlayerFromGroupRequest : AbstractGluonMessage
	{
		public RemovePlayerFromGroupRequest (
		string groupName, 
		string groupType, 
		string playerId)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerId = playerId;
			this.passthrough = null;
		}
		public RemovePlayerFromGroupRequest (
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
		public String groupName {
			get ;
			set ;
		}		
		
		public String groupType {
			get ;
			set ;
		}		
		
		public String playerId {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			String s = "RemovePlayerFromGroupRequest: " + 
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			"\n  playerId: " + playerId +
			"\n  passthrough: " + passthrough ;
			
			return s;
		}
		
	}
}
