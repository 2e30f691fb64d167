/*
 * Asks to mark a group, given by name and type, as open or closed. The two constructors differ
 * only in passthrough, which the shorter one sets to null.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SetGroupStatusRequest : AbstractGluonMessage
	{
		public SetGroupStatusRequest (
		string groupName, 
		string groupType, 
		bool isGroupOpen)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.isGroupOpen = isGroupOpen;
			this.passthrough = null;
		}
		public SetGroupStatusRequest (
		string groupName, 
		string groupType, 
		bool isGroupOpen, 
		string passthrough)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.isGroupOpen = isGroupOpen;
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
		
		public bool isGroupOpen {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			// The bool prints as True or False.
			String s = "SetGroupStatusRequest: " +
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			"\n  isGroupOpen: " + isGroupOpen +
			"\n  passthrough: " + passthrough;
			
			return s;
		}
		
	}
}
