/*
 * Plain record of one sent group invite: invitation id, recipient PlayerInfo, group name and type,
 * and creation time. Unlike the message classes, it has no base class and no status text.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SentGroupInvite
	{
		public SentGroupInvite (
		string invitationId, 
		PlayerInfo recipientPlayerInfo, 
		string groupName, 
		string groupType, 
		DateTime createDate)
		{
			this.invitationId = invitationId;
			this.recipientPlayerInfo = recipientPlayerInfo;
			this.groupName = groupName;
			this.groupType = groupType;
			this.createDate = createDate;
		}
		/// <summary>
		/// Leaves every property at its default: null references, and default(DateTime) for
		/// createDate.
		/// </summary>
		public SentGroupInvite (
		)
		{
		}
		public string invitationId {
			get ;
			set ;
		}		
		
		public PlayerInfo recipientPlayerInfo {
			get ;
			set ;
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
			string s = "    invitationId: " + invitationId + 
			"\n    recipientPlayerInfo: \n" + recipientPlayerInfo +
			"\n    groupName: " + groupName +
			"\n    groupType: " + groupType +
			"\n    createDate: " + createDate; 
			
			return s;
		}
	}
}
