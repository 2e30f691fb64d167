/*
 * Reply to the multi-group attribute request, returning a list of GroupAttributes items.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class SetGroupAttributesForGroupsResponse : AbstractGluonResponseMessage
	{
		public SetGroupAttributesForGroupsResponse (
		){
		}
		public List< GroupAttributes> groupsAndAttributes {
			get ;
			set ;
		}		
		
		public override string ToString()
		{
			// Items print one per line. Whether the list is null or not, the label's newline or
			// the last item's newline plus the status prefix leaves a blank line before the base
			// status.
			string groupsString = string.Empty;
			if (null != groupsAndAttributes)
			{
				foreach (GroupAttributes group in groupsAndAttributes)
				{
					groupsString += group + "\n";
				}
			}
			
			String s = "SetGroupAttributesForGroupsResponse: " +
			"\n  groupsAndAttributes:\n" + groupsString +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
