/*
 * Asks to remove a player's pending group join requests, optionally limited to one groupType.
 * Three constructors add groupType and then passthrough in turn; those that omit a field set it to
 * null.
 */
using System;

namespace zenmetor.Telbeto
{
	public class RemoveAllPendingGroupJoinRequest : AbstractGluonMessage
	{
		public RemoveAllPendingGroupJoinRequest (
		string playerId)
		{
			this.playerId = playerId;
			this.groupType = null;
			this.passthrough = null;
		}
		public RemoveAllPendingGroupJoinRequest (string playerId, string groupType)
		{
			this.playerId = playerId;
			this.groupType = groupType;
			this.passthrough = null;
		}
		public RemoveAllPendingGroupJoinRequest (
		string playerId, 
		string groupType, 
		string passthrough)
		{
			this.playerId = playerId;
			this.groupType = groupType;
			this.passthrough = passthrough;
		}
		public String playerId {
			get ;
			set ;
		}		
		
		public String groupType {
			get ;
			set ;
		}		
		
		/// <summary>
		/// Null fields print as empty text after their labels.
		/// </summary>
		public override string ToString() 
		{
			return "RemoveAllPendingGroupJoinRequest: " + 
			"\n  playerId: " + playerId +
			"\n  groupType: " + groupType +
			"\n  passthrough: " + passthrough;
		}
		
	}
}
