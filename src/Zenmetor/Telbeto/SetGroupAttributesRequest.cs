/*
 * Asks to set a list of GroupAttribute values on one group named by name and type. The two
 * constructors differ only in passthrough, which the shorter one sets to null.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class SetGroupAttributesRequest : AbstractGluonMessage
	{
		public SetGroupAttributesRequest (
		string groupName, 
		string groupType, 
		List< GroupAttribute > attributes)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			// The caller's list is stored by reference, not copied.
			this.attributes = attributes;
			this.passthrough = null;
		}
		public SetGroupAttributesRequest (
		string groupName, 
		string groupType, 
		List< GroupAttribute > attributes, 
		string passthrough)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributes = attributes;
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
		
		public List< GroupAttribute > attributes {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			// Each attribute ends with a newline. With none, the attributes label is followed
			// directly by a blank line and then passthrough.
			string attributesString = string.Empty;
			if (null != attributes)
			{
				foreach (GroupAttribute attribute in attributes)
				{
					attributesString += attribute + "\n";
				}
			}
			
			String s = "SetGroupAttributesRequest: " + 
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			"\n  attributes: \n" + attributesString +
			"\n  passthrough: " + passthrough ;
			
			return s;
		}
		
	}
}
