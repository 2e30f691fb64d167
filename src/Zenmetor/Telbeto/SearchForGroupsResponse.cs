/*
 * Reply to a group search, holding a list of GroupSummary items and a total count of groups found.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class SearchForGroupsResponse : AbstractGluonResponseMessage
	{
		public SearchForGroupsResponse (
		){
		}
		public List< GroupSummary > groups {
			get ;
			set ;
		}		
		
		public long totalGroupsFound {
			get ;
			set ;
		}		
		
		public override string ToString()
		{
			// Each group ends with a newline and the next label adds another, so a blank line sits
			// before totalGroupsFound whenever the list is non-empty.
			string groupsString = string.Empty;
			if (null != groups)
			{
				foreach (GroupSummary group in groups)
				{
					groupsString += group + "\n";
				}
			}
			
			String s = "SearchForGroupsResponse: " +
			"\n  groups: \n" + groupsString +
			"\n  totalGroupsFound: " + totalGroupsFound +
			"\n  " + base.StatusToString();
			
			return s;
		}
	}
}
