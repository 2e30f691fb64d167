/*
 * Reply to setting member attributes, echoing the group name and type and returning a members list
 * of PlayerInfo items.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class SetGroupMemberAttributesResponse : AbstractGluonResponseMessage
	{
		public SetGroupMemberAttributesResponse (
		){
		}
		public string groupName {
			get ;
			set ;
		}		
		
		public string groupType {
			get ;
			set ;
		}		
		
		public List< PlayerInfo > members {
			get ;
			set ;
		}		
		
		public override string ToString()
		{
			// Members print one per line, so the base status follows after a blank line; a null
			// list prints no members.
			string membersString = string.Empty;
			if (null != members)
			{
				foreach (PlayerInfo member in members)
				{
					membersString += member + "\n";
				}
			}
			
			String s = "SetGroupMemberAttributesResponse: " +
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			"\n  members: \n" + membersString +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
