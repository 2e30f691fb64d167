/*
 * Asks to remove a player's received group invites for the listed group ids, with an optional
 * passthrough.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class RemoveAllReceivedGroupInvitesRequest : AbstractGluonMessage
	{
		public RemoveAllReceivedGroupInvitesRequest (
		string playerId, 
		List< string > groupIds)
		{
			this.playerId = playerId;
			// The caller's list reference is kept, not copied, so later changes to that list show
			// up in this request.
			this.groupIds = groupIds;
			this.passthrough = null;
		}
		public RemoveAllReceivedGroupInvitesRequest (
		string playerId, 
		List< string > groupIds, 
		string passthrough)
		{
			this.playerId = playerId;
			this.groupIds = groupIds;
			this.passthrough = passthrough;
		}
		public String playerId {
			get ;
			set ;
		}		
		
		public List< string > groupIds {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			string groupIdsString = string.Empty;	
			if ( null != groupIds)
			{
				// Ids are joined with bare commas, e.g. ["a", "b"] gives a,b; a null list prints
				// nothing.
				groupIdsString = string.Join(",", groupIds.ToArray());
			}
			
			return "RemoveAllReceivedGroupInvitesRequest: " + 
			"\n  playerId: " + playerId +
			"\n  groupIds: " + groupIdsString +
			"\n  passthrough: " + passthrough;
		}
		
	}
}
