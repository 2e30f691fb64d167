/*
 * Asks to subscribe to notifications for a list of GroupDescriptor items, with an optional
 * passthrough that the single-argument constructor sets to null.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class SubscribeToGroupNotificationsRequest : AbstractGluonMessage
	{
		public SubscribeToGroupNotificationsRequest (
		List< GroupDescriptor > groups)
		{
			this.groups = groups;
			this.passthrough = null;
		}
		public SubscribeToGroupNotificationsRequest (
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
			// Groups print one per line after the label; a null list leaves the section empty.
			string groupsString = string.Empty;
			if (null != groups)
			{
				foreach (GroupDescriptor group in groups)
				{
					groupsString += group + "\n";
				}
			}
			
			String s = "SubscribeToGroupNotificationsRequest: " + 
			"\n  groups: \n" + groupsString +
			"\n  passthrough: " + passthrough ;
			
			return s;
		}
		
	}
}
