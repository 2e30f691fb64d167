/*
 * Asks to join a group given by name and type, along with a maxGroupSize. The constructors differ
 * only in passthrough, which the shorter one sets to null.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SendJoinGroupRequestRequest : AbstractGluonMessage
	{
		public SendJoinGroupRequestRequest (
		string groupName, 
		string groupType, 
		int maxGroupSize)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.maxGroupSize = maxGroupSize;
			this.passthrough = null;
		}
		public SendJoinGroupRequestRequest (
		string groupName, 
		string groupType, 
		int maxGroupSize, 
		string passthrough)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.maxGroupSize = maxGroupSize;
			this.passthrough = passthrough;
		}
		public string groupName {
			get ;
			set ;
		}		
		
		public string groupType {
			get ;
			set ;
		}		
		
		/// <summary>
		/// Stored as a plain int with no range check here.
		/// </summary>
		public int maxGroupSize {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			String s = "SendJoinGroupRequestRequest: " +
			"\n  groupName: " + groupName +
			"\n  groupType: " + groupType +
			"\n  maxGroupSize: " + maxGroupSize +
			"\n  passthrough: " + passthrough;
			
			return s;
		}
		
	}
}
