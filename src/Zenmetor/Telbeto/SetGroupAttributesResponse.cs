/*
 * Reply to setting a group's attributes, echoing the group name and type before the base status
 * text in ToString.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SetGroupAttributesResponse : AbstractGluonResponseMessage
	{
		public SetGroupAttributesResponse (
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
		
		public override string ToString()
		{
			String s = "SetGroupAttributesResponse: " +
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
