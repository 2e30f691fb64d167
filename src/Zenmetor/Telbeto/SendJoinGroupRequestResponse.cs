/*
 * Reply to a join request, echoing group name and type and holding a JoinGroupRequestStatus that
 * ToString prints through that type's own string form.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SendJoinGroupRequestResponse : AbstractGluonResponseMessage
	{
		public SendJoinGroupRequestResponse (
		){
		}
		public String groupName {
			get ;
			set ;
		}		
		
		public string groupType {
			get ;
			set ;
		}		
		
		public JoinGroupRequestStatus requestStatus {
			get ;
			set ;
		}		
		
		public override string ToString()
		{
			String s = "SendJoinGroupRequestResponse: " +
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			"\n  requestStatus: " + requestStatus +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
