/*
 * Asks to set a list of PlayerAttribute values on the listed players of one group. Three
 * constructors are offered: with or without passthrough, and a parameterless one that leaves every
 * field null for the setters to fill.
 */
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	public class SetGroupMemberAttributesRequest : AbstractGluonMessage
	{
		public SetGroupMemberAttributesRequest (
		string groupName, 
		string groupType, 
		List< string > playerIds, 
		List< PlayerAttribute > attributes)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			// Both lists are stored by reference, so a caller editing them later changes this
			// request too.
			this.playerIds = playerIds;
			this.attributes = attributes;
			this.passthrough = null;
		}
		public SetGroupMemberAttributesRequest (
		string groupName, 
		string groupType, 
		List< string > playerIds, 
		List< PlayerAttribute > attributes, 
		string passthrough)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
			this.attributes = attributes;
			this.passthrough = passthrough;
		}
		public SetGroupMemberAttributesRequest()
		{}
		public string groupName {
			get ;
			set ;
		}		
		
		public string groupType {
			get ;
			set ;
		}		
		
		public List< string > playerIds {
			get ;
			set ;
		}		
		
		public List< PlayerAttribute > attributes {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			// Player ids are separated by single spaces and attributes by newlines, each with a
			// trailing separator; e.g. ids p1 and p2 print as "p1 p2 ".
			string playerIdsString = string.Empty;	
			if ( null != playerIds)
			{
				foreach (string playerId in playerIds)
				{
					playerIdsString = playerIdsString + playerId + " " ;
				}	
			}
			
			string attributesString = string.Empty;	
			if ( null != attributes)
			{
				foreach (PlayerAttribute attribute in attributes)
				{
					attributesString = attributesString + attribute + "\n" ;
				}	
			}
			
			return "SetGroupMemberAttributesRequest: " +
			"\n  groupName: " +  groupName +
			"\n  groupType: " + groupType +
			"\n  playerIds: " +  playerIdsString +
			"\n  attributes: \n" +  attributesString +
			"\n  passthrough: " + passthrough;
		}
		
	}
}
