/*
 * Reply to removing a player from a group, echoing the group name and type and carrying a
 * PlayerInfo.
 */
using System;

namespace zenmetor.Telbeto
{
	public class RemovePlayerFromGroupResponse : AbstractGluonResponseMessage
	{
		public RemovePlayerFromGroupResponse (
		){
		}
		public String groupName {
			get ;
			set ;
		}		
		
		public String groupType {
			get ;
			set ;
		}		
		
		public PlayerInfo playerInfo {
			get ;
			set ;
		}		
		
		public override string ToString()
		{
			// playerInfo starts on its own line after its label; a null value prints as empty.
			String s = "RemovePlayerFromGroupResponse: " +
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			"\n  playerInfo: \n" +  playerInfo +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
