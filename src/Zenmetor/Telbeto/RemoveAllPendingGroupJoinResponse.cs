/*
 * Reply to the remove-all-pending-joins request; it has no fields of its own, so ToString shows
 * only the base status.
 */
using System;

namespace zenmetor.Telbeto
{
	public class RemoveAllPendingGroupJoinResponse : AbstractGluonResponseMessage
	{
		public RemoveAllPendingGroupJoinResponse (
		){
		}
		public override string ToString()
		{
			String s = "RemoveAllPendingGroupJoinResponse: " +
			"\n  " + base.StatusToString() ;
			
			return s;
		}
	}
}
