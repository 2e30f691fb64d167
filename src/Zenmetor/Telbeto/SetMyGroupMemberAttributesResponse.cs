/*
 * Reply to the own-member attribute request, echoing group name and type and carrying a memberInfo
 * PlayerInfo that ToString prints after its label.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SetMyGroupMemberAttributesResponse : AbstractGluonResponseMessage
	{
		public SetMyGroupMemberAttributesResponse (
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
		
		public PlayerInfo memberInfo {
			get ;
			set ;
		}		
		
		public override string ToString()
		{		
			String s = "SetMyGroupMemberAttributesResponse: " +
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			 "  memberInfo: \n" +  memberInfo +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
