/*
 * Reply to an unsubscribe request, listing each group as a GroupDescriptorWithStatus.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class UnsubscribeFromGroupNotificationsResponse : AbstractGluonResponseMessage
	{
		public UnsubscribeFromGroupNotificationsResponse (
		){
		}
		public List< GroupDescriptorWithStatus > groupsWithStatus {
			get ;
			set ;
		}		
		
		public override string ToString()
		{
			// Groups print one per line directly under the label, and the base status follows
			// after a blank line, also when the list is null.
			string groupsString = string.Empty;
			if (null != groupsWithStatus)
			{
				foreach (GroupDescriptorWithStatus group in groupsWithStatus)
				{
					groupsString += group + "\n";
				}
			}
			
			String s = "UnsubscribeFromGroupNotificationsResponse: " +
			"\n  groupsWithStatus:\n" +  groupsString +
			"\n  "+ base.StatusToString();
			
			return s;
		}
	}
}
