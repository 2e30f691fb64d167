/*
 * Asks to stop notifications for a list of GroupDescriptor items, mirroring the subscribe request,
 * with passthrough set to null by the one-argument constructor.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class UnsubscribeFromGroupNotificationsRequest : AbstractGluonMessage
	{
		public UnsubscribeFromGroupNotificationsRequest (
		List< GroupDescriptor > groups)
		{
			this.groups = groups;
			this.passthrough = null;
		}
		public UnsubscribeFromGroupNotificationsRequest (
		List< GroupDescriptor > groups, 
		string passthrough)
		{
			this.groups = groups;
			this.passthrough = passthrough;
		}
		public List< GroupDescriptor > groups {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			// The label has no newline after it, so the first group shares its line while later
			// groups start on their own lines.
			string groupsString = string.Empty;
			if (null != groups)
			{
				foreach (GroupDescriptor group in groups)
				{
					groupsString += group + "\n";
				}
			}
			
			String s = "UnsubscribeFromGroupNotificationsRequest: " + 
			"\n  groups: " +  groupsString +
			"\n  passthrough: " + passthrough;
			
			return s;
		}
		
	}
}
