/*
 * Asks to set attributes on several groups at once, given as a list of GroupAttributes items, with
 * an optional passthrough that the single-argument constructor sets to null.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class SetGroupAttributesForGroupsRequest : AbstractGluonMessage
	{
		public SetGroupAttributesForGroupsRequest (
		List< GroupAttributes> groupsAndAttributes)
		{
			this.groupsAndAttributes = groupsAndAttributes;
			this.passthrough = null;
		}
		public SetGroupAttributesForGroupsRequest (
		List< GroupAttributes> groupsAndAttributes, 
		string passthrough)
		{
			this.groupsAndAttributes = groupsAndAttributes;
			this.passthrough = passthrough;
		}
		public List< GroupAttributes> groupsAndAttributes {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			// Each item is followed by a newline and the passthrough label adds another, so a
			// blank line precedes passthrough when the list is non-empty.
			string groupsString = string.Empty;
			if (null != groupsAndAttributes)
			{
				foreach (GroupAttributes group in groupsAndAttributes)
				{
					groupsString += group + "\n";
				}
			}
			
			String s = "SetGroupAttributesForGroupsRequest: " + 
			"\n  groupsAndAttributes:" + "\n" + groupsString +
			"\n  passthrough: " + passthrough ;
			
			return s;
		}
		
	}
}
