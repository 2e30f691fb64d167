/*
 * Asks to set a list of PlayerAttribute values in one group; unlike
 * SetGroupMemberAttributesRequest, it takes no player ids. Three constructors: with or without
 * passthrough, plus a parameterless one that leaves every field null.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class SetMyGroupMemberAttributesRequest : AbstractGluonMessage
	{
		public SetMyGroupMemberAttributesRequest (
		string groupName, 
		string groupType, 
		List< PlayerAttribute > attributes)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			// The attribute list is stored by reference, not copied.
			this.attributes = attributes;
			this.passthrough = null;
		}
		public SetMyGroupMemberAttributesRequest (
		string groupName, 
		string groupType, 
		List< PlayerAttribute > attributes, 
		string passthrough)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributes = attributes;
			this.passthrough = passthrough;
		}
		public SetMyGroupMemberAttributesRequest()
		{}
		public string groupName {
			get ;
			set ;
		}		
		
		public string groupType {
			get ;
			set ;
		}		
		
		public List< PlayerAttribute > attributes {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			// Attributes print one per line with a trailing newline; a null list leaves only the
			// label.
			string attributesString = string.Empty;	
			if ( null != attributes)
			{
				foreach (PlayerAttribute attribute in attributes)
				{
					attributesString = attributesString + attribute + "\n" ;
				}	
			}
			
			return "SetMyGroupMemberAttributesRequest: " +
			"\n  groupName: " +  groupName +
			"\n  groupType: " + groupType +
			"\n  attributes: \n" +  attributesString +
			"\n  passthrough: " + passthrough;
		}
		
	}
}
