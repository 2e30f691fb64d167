/*
 * Reply to the remove-all-received-invites request, with no fields beyond what the base class
 * renders through StatusToString.
 */
using System;

namespace zenmetor.Telbeto
{
	public class RemoveAllReceivedGroupInvitesResponse : AbstractGluonResponseMessage
	{
		public RemoveAllReceivedGroupInvitesResponse (
		){
		}
		public override string ToString()
		{
			String s = "RemoveAllReceivedGroupInvitesResponse: " +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
