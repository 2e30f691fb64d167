/*
 * Plain record of a sent join request: request id, group name and type, and creation time.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SentJoinGroupRequest
	{
		public SentJoinGroupRequest (
		string requestId, 
		string groupName, 
		string groupType, 
		DateTime createDate)
		{
			this.requestId = requestId;
			this.groupName = groupName;
			this.groupType = groupType;
			this.createDate = createDate;
		}
		/// <summary>
		/// All properties stay at their defaults; createDate becomes default(DateTime).
		/// </summary>
		public SentJoinGroupRequest (
		)
		{
		}
		public string requestId {
			get;
			set;
		}		
		
		public string groupName {
			get ;
			set ;
		}		
		
		public string groupType {
			get ;
			set ;
		}		
		
		public DateTime createDate {
			get;
			set;
		}		
		
		public override string ToString()
		{
			// Lines are indented four spaces, deeper than the two-space labels the message classes
			// print.
			string s = "    requestId: " + requestId + 
			"\n    groupName: " + groupName +
			"\n    groupType: " + groupType +
			"\n    createDate: " + createDate; 
			
			return s;
		}
	}
}
