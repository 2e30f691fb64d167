/*
 * Plain data holders for group-related messages, with no logic beyond formatting and one equality
 * rule. Request classes derive from AbstractGluonMessage. Each has a pair of constructors, one
 * that sets the inherited passthrough to null and one that takes it, and each prints passthrough
 * last. Response classes derive from AbstractGluonResponseMessage, expose settable properties and
 * end their text with StatusToString(). Shared value types such as GroupDescriptor, GroupMetaData
 * and GroupSummary travel inside those messages. Each ToString builds an indented multi-line dump
 * by concatenation, calling ToString on every list element so nested values print under their
 * parent. GroupSummary compares instances by name and type.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	/// <summary>
	/// Holds the list of groups whose metadata is asked for. The list is stored by reference, so
	/// later changes the caller makes to it also show up in this request.
	/// </summary>
	public class GetGroupsMetaDataRequest : AbstractGluonMessage
	{
		public GetGroupsMetaDataRequest(List<GroupDescriptor> groups)
		{
			this.groups = groups;
			// passthrough is declared outside this class. Setting it to null here makes ToString
			// print an empty value after the "passthrough:" label, because concatenating null adds
			// no text.
			this.passthrough = null;
		}

		public GetGroupsMetaDataRequest(List<GroupDescriptor> groups,
		String passthrough)
		{
			this.groups = groups;
			this.passthrough = passthrough;
		}

		public List<GroupDescriptor> groups { get; set; }

		public override string ToString()
		{
			string groupsString = string.Empty;
			// A null list is skipped rather than iterated, so ToString never throws on missing
			// groups and prints an empty groups section instead.
			if (groups != null)
			{
				foreach (GroupDescriptor group in groups)
				{
					// Each descriptor renders as its own indented name/type block and is followed
					// by a newline. With two groups the section holds two blocks, one after the
					// other.
					groupsString += group + "\n";
				}
			}

			// Every entry already ends in a newline, so the extra "\n" leaves a blank line before
			// passthrough whenever the list is non-empty. An empty list leaves only a single line
			// break.
			string toStr =
				"GetGroupsMetaDataRequest: \n" +
				"  groups: \n" + groupsString + "\n" +
				"  passthrough: " + passthrough;
			return toStr;
		}
	}


	/// <summary>
	/// Response counterpart of GetGroupsMetaDataRequest, carrying a full GroupMetaData record per
	/// group. All properties start out null, since the constructor sets nothing.
	/// </summary>
	public class GetGroupsMetaDataResponse : AbstractGluonResponseMessage
	{
		public GetGroupsMetaDataResponse()
		{
		}

		public List<GroupMetaData> groups { get; set; }

		public override string ToString()
		{
			string groupsString = string.Empty;
			if (groups != null)
			{
				foreach (GroupMetaData group in groups)
				{
					groupsString += group + "\n";
				}
			}

			// StatusToString comes from the base response class. Its text closes every response
			// dump in this file.
			string toStr =
				"GetGroupsMetaDataResponse: \n" +
				"  groups: \n" + groupsString + "\n" +
				"  " + this.StatusToString();
			return toStr;
		}
	}


	/// <summary>
	/// Asks for the named attributes of the caller's own membership in one group. The parameterless
	/// constructor leaves every property null and does not assign passthrough.
	/// </summary>
	public class GetMyGroupMemberAttributesRequest : AbstractGluonMessage
	{
		public GetMyGroupMemberAttributesRequest(string groupName, string groupType, List<string> attributeNames)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;

			this.passthrough = null;
		}

		public GetMyGroupMemberAttributesRequest(string groupName, string groupType, List<string> attributeNames, string passthrough)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;

			this.passthrough = passthrough;
		}

		public GetMyGroupMemberAttributesRequest()
		{
		}

		public string groupName { get; set; }

		public string groupType { get; set; }

		public List<string> attributeNames { get; set; }

		public override string ToString()
		{
			string attributeNamesAsString = string.Empty;
			if (attributeNames != null)
			{
				foreach (string name in attributeNames)
				{
					// Names are joined with a trailing space each, so a list of "rank" and "score"
					// prints as "rank score " with a space at the end. An empty or null list
					// prints nothing after the label.
					attributeNamesAsString += name + " ";
				}
			}

			string toStr =
				"GetMyGroupMemberAttributesRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  attributeNames: " + attributeNamesAsString + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}


	/// <summary>
	/// Carries a single PlayerAndAttributes value rather than a list, together with the group's
	/// name and type.
	/// </summary>
	public class GetMyGroupMemberAttributesResponse : AbstractGluonResponseMessage
	{
		public GetMyGroupMemberAttributesResponse()
		{
		}

		public string groupName { get; set; }

		public string groupType { get; set; }

		public PlayerAndAttributes attributes { get; set; }

		public override string ToString()
		{
			// attributes prints on its own line below a bare label. When it is null that line is
			// empty, because concatenation treats null as empty text.
			string toStr= "GetMyGroupMemberAttributesResponse: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  attributes: " + "\n" + attributes + "\n" +
				"  " + this.StatusToString();
			return toStr;
		}
	}

	
	/// <summary>
	/// Page request for members of one group, identified by name and type.
	/// </summary>
	public class GetMyGroupMembersRequest : AbstractGluonMessage
	{
		public GetMyGroupMembersRequest( string groupName, 
		                                 string groupType, 
		                                 int pageIndex, 
		                                 int memberSize   )
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.pageIndex = pageIndex;
			this.memberSize = memberSize;
			
			this.passthrough = null;
		}

		/// <summary>
		/// In this overload passthrough is the third parameter, before pageIndex and memberSize,
		/// while the other requests in this file take it last. A call such as (name, type, 0, 10)
		/// therefore binds to the first constructor, and a string in third place selects this one.
		/// </summary>
		public GetMyGroupMembersRequest( string groupName, 
		                                 string groupType, 
		                                 string passthrough,
		                                 int pageIndex, 
		                                 int memberSize   )
		{		
			this.groupName = groupName;
			this.groupType = groupType;
			this.pageIndex = pageIndex;
			this.memberSize = memberSize;
			
			this.passthrough = passthrough;
		}

		public string groupName {get;set;}

		public string groupType {get;set;}

		public int pageIndex {get;set;}

		public int memberSize {get;set;}

		public override string ToString()
		{
			string toStr= "GetMyGroupMembersRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  pageIndex: " + this.pageIndex + "\n" +
				"  memberSize: " + this.memberSize + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}


	}
	
	
	/// <summary>
	/// Carries one page of members plus paging totals. The counts are stored exactly as assigned;
	/// nothing in this class compares members.Count with memberSize or pageIndex with totalPages.
	/// </summary>
	public class GetMyGroupMembersResponse : AbstractGluonResponseMessage
	{		
		public GetMyGroupMembersResponse()
		{
		}

		public GroupSummary group { get; set; }
		
		public int pageIndex { get; set; }
		
		public int memberSize { get; set; }
		
		public int totalPages { get; set; }
		
		/// <summary>
		/// The only long-typed count in this file; the other page and size fields are int.
		/// </summary>
		public long totalMemberSize { get; set; }
		
		public List<MyGroupMember> members { get; set; }

		public override string ToString ()
		{
			string membersString = string.Empty;
			if( members != null ){
				foreach( MyGroupMember member in members ){
					membersString += member + "\n";
				}
			}
		

			
		    // The group summary prints under its own label, and each member block follows with a
		    // trailing newline, so members appear in list order.
		    string toStr = 
			"GetMyGroupMembersResponse: \n" +
				"  group: \n" + group + "\n" +
				"  pageIndex: " + this.pageIndex + "\n" +
				"  memberSize: " + this.memberSize + "\n" +
				"  totalPages: " + this.totalPages + "\n" +
				"  totalMemberSize: " + this.totalMemberSize + "\n" +
				"  members: \n" + membersString + "\n" +
				"  " + this.StatusToString();		
			return toStr;
		}
	}

	
	/// <summary>
	/// Page request for metadata of the caller's groups. It names its size field pageSize, where
	/// GetMyGroupMembersRequest uses memberSize.
	/// </summary>
	public class GetMyGroupsMetaDataRequest : AbstractGluonMessage
	{
		public GetMyGroupsMetaDataRequest(int pageIndex, int pageSize)
		{
			this.pageIndex = pageIndex;
			this.pageSize = pageSize;
			
			this.passthrough = null;
		}

		public GetMyGroupsMetaDataRequest(int pageIndex, int pageSize, string passthrough)
		{
			this.pageIndex = pageIndex;
			this.pageSize = pageSize;
			
			this.passthrough = passthrough;
		}

		public int pageIndex {get;set;}

		public int pageSize {get;set;}

		
		public override string ToString()
		{
			string toStr= "GetMyGroupsMetaDataRequest: \n" +
				"  pageIndex: " + this.pageIndex + "\n" +
				"  pageSize: " + this.pageSize + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}

	
	/// <summary>
	/// Echoes the paging values next to the returned metadata list. pageIndex and pageSize are
	/// plain ints with no link to groups.Count.
	/// </summary>
	public class GetMyGroupsMetaDataResponse : AbstractGluonResponseMessage
	{		
		public GetMyGroupsMetaDataResponse()
		{
		}

		public int pageIndex {get;set;}
		
		public int pageSize {get;set;}

		public List <GroupMetaData> groups { get; set; }

		public override string ToString ()
		{
			string groupsString = string.Empty;
			if( groups != null ){
				foreach( GroupMetaData group in groups ){
					groupsString += group + "\n";
				}
			}
		

			
		    string toStr = 
			"GetMyGroupsMetaDataResponse: \n" +
				"  pageIndex: " + this.pageIndex + "\n" +
				"  pageSize: " + this.pageSize + "\n" +
				"  groups: \n" + groupsString + "\n" +
				"  " + this.StatusToString();		
			return toStr;
		}
	}

	
	/// <summary>
	/// Filters the caller's groups by a single groupType string and carries no paging fields.
	/// </summary>
	public class GetMyGroupsRequest : AbstractGluonMessage
	{
		public GetMyGroupsRequest(string groupType)
		{
			this.groupType = groupType;
			
			this.passthrough = null;
		}

		public GetMyGroupsRequest(string groupType, string passthrough)
		{
			this.groupType = groupType;
			
			this.passthrough = passthrough;
		}

		public string groupType {get;set;}
		
		public override string ToString()
		{
			string toStr= "GetMyGroupsRequest: \n" +
				"  groupType: " + this.groupType + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}
	
	/// <summary>
	/// GroupSummary entries print with four-space indentation, so they nest under the two-space
	/// "groups:" label.
	/// </summary>
	public class GetMyGroupsResponse : AbstractGluonResponseMessage
	{
		public GetMyGroupsResponse()
		{
		}
		
		public List <GroupSummary> groups { get; set; }

		public override string ToString ()
		{
			string groupsString = string.Empty;
			if( groups != null ){
				foreach( GroupSummary group in groups )
				{
					groupsString += group + "\n";
				}
			}
		

			
		    string toStr = 
			"GetMyGroupsResponse: \n" +
				"  groups: \n" + groupsString + "\n" +
				"  " + this.StatusToString();		
			return toStr;
		}
	}

	
	/// <summary>
	/// Same shape as GetMyGroupsRequest: one groupType filter plus passthrough.
	/// </summary>
	public class GetMyReceivedGroupInvitesRequest : AbstractGluonMessage
	{
		public GetMyReceivedGroupInvitesRequest(string groupType)
		{
			this.groupType = groupType;
			
			this.passthrough = null;
		}

		public GetMyReceivedGroupInvitesRequest(string groupType, string passthrough)
		{
			this.groupType = groupType;
			
			this.passthrough = passthrough;
		}

		public string groupType {get;set;}
		
		public override string ToString()
		{
			string toStr= "GetMyReceivedGroupInvitesRequest: \n" +
				"  groupType: " + this.groupType + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}


	/// <summary>
	/// Each invite renders through ReceivedGroupInvite.ToString and is followed by a newline. A
	/// null list gives an empty section.
	/// </summary>
	public class GetMyReceivedGroupInvitesResponse : AbstractGluonResponseMessage
	{
		public GetMyReceivedGroupInvitesResponse()
		{
		}

		public List <ReceivedGroupInvite> receivedGroupInvites { get; set; }

		public override string ToString ()
		{
			string receivedGroupInvitesString = string.Empty;
			if( receivedGroupInvites != null ){
				foreach( ReceivedGroupInvite receivedGroupInvite in receivedGroupInvites )
				{
					receivedGroupInvitesString += receivedGroupInvite + "\n";
				}
			}
		

			
		    string toStr = 
			"GetMyReceivedGroupInvitesResponse: \n" +
				"  receivedGroupInvites: \n" + receivedGroupInvitesString + "\n" +
				"  " + this.StatusToString();		
			return toStr;
		}
	}


	/// <summary>
	/// Same shape as GetMyReceivedGroupInvitesRequest, for the sent direction.
	/// </summary>
	public class GetMySentGroupInvitesRequest : AbstractGluonMessage
	{
		public GetMySentGroupInvitesRequest(string groupType)
		{
			this.groupType = groupType;
			
			this.passthrough = null;
		}

		public GetMySentGroupInvitesRequest(string groupType, string passthrough)
		{
			this.groupType = groupType;
			
			this.passthrough = passthrough;
		}

		public string groupType {get;set;}
		
		public override string ToString()
		{
			string toStr= "GetMySentGroupInvitesRequest: \n" +
				"  groupType: " + this.groupType + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}


	/// <summary>
	/// Lists SentGroupInvite values. Their text form depends entirely on SentGroupInvite.ToString.
	/// </summary>
	public class GetMySentGroupInvitesResponse : AbstractGluonResponseMessage
	{
		public GetMySentGroupInvitesResponse()
		{
		}

		public List <SentGroupInvite> sentGroupInvites { get; set; }


		public override string ToString ()
		{
			string sentGroupInvitesString = string.Empty;
			if( sentGroupInvites != null ){
				foreach( SentGroupInvite sentGroupInvite in sentGroupInvites )
				{
					sentGroupInvitesString += sentGroupInvite + "\n";
				}
			}
		

			
		    string toStr = 
			"GetMySentGroupInvitesResponse: \n" +
				"  sentGroupInvites: \n" + sentGroupInvitesString + "\n" +
				"  " + this.StatusToString();		
			return toStr;
		}
	}

	
	/// <summary>
	/// Combines an attribute filter with paging. This class names its page field pageNumber, while
	/// the other paged requests here use pageIndex; the values are stored untouched either way.
	/// </summary>
	public class GetPaginatedGroupMemberAttributesRequest : AbstractGluonMessage
	{
		public GetPaginatedGroupMemberAttributesRequest(string groupName,
		                                                string groupType,
		                                                List<string> attributeNames,
		                                                int pageNumber, 
		                                                int pageSize)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;
			this.pageNumber = pageNumber;
			this.pageSize = pageSize;
			
			this.passthrough = null;
		}

		public GetPaginatedGroupMemberAttributesRequest(string groupName,
		                                                string groupType,
		                                                List<string> attributeNames,
		                                                int pageNumber, 
		                                                int pageSize,
		                                                string passthrough)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;
			this.pageNumber = pageNumber;
			this.pageSize = pageSize;
			
			this.passthrough = passthrough;
		}


		/// <summary>
		/// Parameterless form: strings and list stay null and both ints stay 0, and passthrough is
		/// not assigned.
		/// </summary>
		public GetPaginatedGroupMemberAttributesRequest()
		{
		}

		public string groupName { get; set; }

		public string groupType { get; set; }

		public List<string> attributeNames { get; set; }

		public int pageNumber {get;set;}

		public int pageSize {get;set;}

		public override string ToString()
		{
			string attributeNamesAsString = string.Empty;
			if (attributeNames != null)
			{
				foreach (string name in attributeNames)
				{
					// Same trailing-space join as GetMyGroupMemberAttributesRequest, so two names
					// give "a b " with a space at the end.
					attributeNamesAsString += name + " ";
				}
			}

			string toStr =
				"GetPaginatedGroupMemberAttributesRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  attributeNames: " + attributeNamesAsString + "\n" +
				"  pageNumber: " + this.pageNumber + "\n" +
				"  pageSize: " + this.pageSize + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}

	
	/// <summary>
	/// Paged result with one PlayerAndAttributes entry per member, plus totalSize and totalPages as
	/// received.
	/// </summary>
	public class GetPaginatedGroupMemberAttributesResponse : AbstractGluonResponseMessage
	{
		public GetPaginatedGroupMemberAttributesResponse()
		{
		}

		public string groupName { get; set; }

		public string groupType { get; set; }

		public int totalSize { get; set; }

		public int totalPages { get; set; }

		public List <PlayerAndAttributes> playersAndAttributes { get; set; }

		public override string ToString()
		{
			string playersAndAttributesStr = string.Empty;
			
			if( playersAndAttributes != null )
			{
				// Indexes by position, so entries print in list order. A null list skips the loop
				// entirely.
				for( int i=0; i<playersAndAttributes.Count; i++)
				{
					playersAndAttributesStr += playersAndAttributes[i] + "\n";				
				}
			}
			
			// Unlike the other responses, no extra newline follows the list. totalSize therefore
			// starts on the line right after the last entry, or right after the label when the
			// list is empty. The totals print after the list even though they are declared before
			// it.
			string toStr =
				"GetPaginatedGroupMemberAttributesResponse: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  playersAndAttributes: \n" + playersAndAttributesStr +
				"  totalSize: " + this.totalSize + "\n" +
				"  totalPages: " + this.totalPages + "\n" +
				"  " + this.StatusToString();
			return toStr;
		}
	}


	
	/// <summary>
	/// Describes a random sample of groups by type, a size range and a result cap. The constructors
	/// store the numbers as given and do not check that groupSizeMin is at most groupSizeMax, or
	/// that maxGroupsReturned is positive.
	/// </summary>
	public class GetRandomGroupsRequest : AbstractGluonMessage
	{
		public GetRandomGroupsRequest(string groupType, int groupSizeMin, int groupSizeMax, int maxGroupsReturned)
		{
			this.groupType = groupType;
			this.groupSizeMin = groupSizeMin; 
			this.groupSizeMax = groupSizeMax; 
			this.maxGroupsReturned = maxGroupsReturned;
			
			this.passthrough = null;
		}

		public GetRandomGroupsRequest(string groupType, int groupSizeMin, int groupSizeMax, int maxGroupsReturned, string passthrough)
		{
			this.groupType = groupType;
			this.groupSizeMin = groupSizeMin; 
			this.groupSizeMax = groupSizeMax; 
			this.maxGroupsReturned = maxGroupsReturned;
			
			this.passthrough = passthrough;
		}

		public string groupType {get;set;}

		public int groupSizeMin {get;set;} 

		public int groupSizeMax {get;set;}

		public int maxGroupsReturned {get;set;}
		
		public override string ToString()
		{
			string toStr= "GetRandomGroupsRequest: \n" +
				"  groupType: " + this.groupType + "\n" +
				"  groupSizeMin: " + this.groupSizeMin + "\n" +
				"  groupSizeMax: " + this.groupSizeMax + "\n" +
				"  maxGroupsReturned: " + this.maxGroupsReturned + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}
	
	/// <summary>
	/// Returns GroupSummary values. Duplicates would compare equal under GroupSummary.Equals when
	/// name and type match.
	/// </summary>
	public class GetRandomGroupsResponse : AbstractGluonResponseMessage
	{
		public GetRandomGroupsResponse()
		{
		}
		
		public List <GroupSummary> groups { get; set; }

		public override string ToString ()
		{
			string groupsString = string.Empty;
			if( groups != null ){
				foreach( GroupSummary group in groups )
				{
					groupsString += group + "\n";
				}
			}
		

			
		    string toStr = 
			"GetRandomGroupsResponse: \n" +
				"  groups: \n" + groupsString + "\n" +
				"  " + this.StatusToString();		
			return toStr;
		}
	}

	
	/// <summary>
	/// Takes only a groupType filter plus passthrough.
	/// </summary>
	public class GetReceivedJoinGroupRequestsRequest : AbstractGluonMessage
	{
		public GetReceivedJoinGroupRequestsRequest(string groupType)
		{
			this.groupType = groupType;
			
			this.passthrough = null;
		}

		public GetReceivedJoinGroupRequestsRequest(string groupType, string passthrough)
		{
			this.groupType = groupType;
			
			this.passthrough = passthrough;
		}

		public string groupType {get;set;}
		
		public override string ToString()
		{
			string toStr= "GetReceivedJoinGroupRequestsRequest: \n" +
				"  groupType: " + this.groupType + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}

	
	/// <summary>
	/// Each ReceivedJoinGroupRequest prints as a four-space-indented block followed by a newline.
	/// </summary>
	public class GetReceivedJoinGroupRequestsResponse : AbstractGluonResponseMessage
	{
		public GetReceivedJoinGroupRequestsResponse()
		{
		}
		
		public List <ReceivedJoinGroupRequest> requests { get; set; }

		public override string ToString ()
		{
			string requestsString = string.Empty;
			if( requests != null ){
				foreach( ReceivedJoinGroupRequest request in requests )
				{
					requestsString += request + "\n";
				}
			}
		

			
		    string toStr = 
			"GetReceivedJoinGroupRequestsResponse: \n" +
				"  requests: \n" + requestsString + "\n" +
				"  " + this.StatusToString();		
			return toStr;
		}
	}

	
	/// <summary>
	/// Mirror of GetReceivedJoinGroupRequestsRequest for requests the caller sent.
	/// </summary>
	public class GetSentJoinGroupRequestsRequest : AbstractGluonMessage
	{
		public GetSentJoinGroupRequestsRequest(string groupType)
		{
			this.groupType = groupType;
			
			this.passthrough = null;
		}

		public GetSentJoinGroupRequestsRequest(string groupType, string passthrough)
		{
			this.groupType = groupType;
			
			this.passthrough = passthrough;
		}

		public string groupType {get;set;}
		
		public override string ToString()
		{
			string toStr= "GetSentJoinGroupRequestsRequest: \n" +
				"  groupType: " + this.groupType + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}


	
	/// <summary>
	/// Lists SentJoinGroupRequest entries. Their layout comes from that type's own ToString.
	/// </summary>
	public class GetSentJoinGroupRequestsResponse : AbstractGluonResponseMessage
	{
		public GetSentJoinGroupRequestsResponse()
		{
		}
		
		public List <SentJoinGroupRequest> requests { get; set; }

		public override string ToString ()
		{
			string requestsString = string.Empty;
			if( requests != null ){
				foreach( SentJoinGroupRequest request in requests )
				{
					requestsString += request + "\n";
				}
			}
		

			
		    string toStr = 
			"GetSentJoinGroupRequestsResponse: \n" +
				"  requests: \n" + requestsString + "\n" +
				"  " + this.StatusToString();		
			return toStr;
		}
	}

	
	/// <summary>
	/// Plain value, not a message. It pairs a group with its member counts and the attributes that
	/// changed. currentMemberCount and maxMemberLimit are stored independently, with no check that
	/// one stays within the other.
	/// </summary>
	public class GroupAndModifiedAttributes
	{
		public GroupAndModifiedAttributes(GroupDescriptor group, 
		                                  int currentMemberCount,
		                                  int maxMemberLimit,
		                                  List<ModifiedGroupAttribute> modifiedAttributes)
		{
			this.group = group;
			this.currentMemberCount = currentMemberCount;
			this.maxMemberLimit = maxMemberLimit;
			this.modifiedAttributes = modifiedAttributes;
		}
		
		public GroupAndModifiedAttributes()
		{
		}
		
		public GroupDescriptor group {get;set;}

		public int currentMemberCount {get;set;}
		
		public int maxMemberLimit {get;set;}

		public List <ModifiedGroupAttribute> modifiedAttributes {get;set;}

		public override string ToString ()
		{
			string modifiedAttributesString = string.Empty;
			if( modifiedAttributes != null ){
				foreach( ModifiedGroupAttribute attribute in modifiedAttributes ){
					modifiedAttributesString += attribute + "\n";
				}
			}


		    // Uses four-space labels so it nests under the notification's two-space list label.
		    // Each ModifiedGroupAttribute indents six spaces to sit one level deeper.
		    string toStr = 
			"    group:\n" + group + "\n" +
				"    currentMemberCount: " + this.currentMemberCount + "\n" +
				"    maxMemberLimit: " + this.maxMemberLimit + "\n" +
				"    modifiedAttributes:\n" + modifiedAttributesString;		
			return toStr;
		}	
	}
	
	
	/// <summary>
	/// Name/value pair whose value is typed object, so any type can be stored.
	/// </summary>
	public class GroupAttribute
	{
		public GroupAttribute(string name, System.Object value)
		{
			this.name = name;
			this.value = value;
		}
		
		public GroupAttribute()
		{
		}
		
		public string name { get; set; }
		
		public System.Object value { get; set; }

		public override string ToString ()
		{
		    // value prints through its own ToString. A null value prints as empty text, and a List
		    // prints its type name rather than its items.
		    string toStr = 
				"    name: " + this.name + "\n" +
				"    value: " + this.value;		
			return toStr;
		}	
	}
	
	
	/// <summary>
	/// Bundles one group descriptor with its full attribute list. Both properties are null after
	/// the parameterless constructor.
	/// </summary>
	public class GroupAttributes 
	{
		public GroupAttributes(GroupDescriptor group, 
		                       List<GroupAttribute> attributes)
		{
			this.group = group;
			this.attributes = attributes;
		}
		
		public GroupAttributes()
		{
		}
		
		public GroupDescriptor group {get;set;}
		
		public List<GroupAttribute> attributes {get;set;}

		public override string ToString ()
		{
			string groupAttributesString = string.Empty;
			if( attributes != null ){
				foreach( GroupAttribute attribute in attributes ){
					groupAttributesString += attribute + "\n";
				}
			}
		

			
		    string toStr = 
			"   group: \n" + group + "\n" +
				"   attributes: \n" + groupAttributesString;		
			return toStr;
		}	
	}

	
	/// <summary>
	/// Notification rather than request. It derives from AbstractGluonMessage but neither sets nor
	/// prints passthrough.
	/// </summary>
	public class GroupAttributesModifiedNotification : AbstractGluonMessage 
	{
		public GroupAttributesModifiedNotification()
		{
		}
		
		public List<GroupAndModifiedAttributes> listGroupAndModifiedAttributes {get;set;}

		public override string ToString ()
		{
			string mGroupsAndModifiedAttributesString = string.Empty;
			if( listGroupAndModifiedAttributes != null ){
				foreach( GroupAndModifiedAttributes groupAndModifiedAttributes in listGroupAndModifiedAttributes ){
					// Each entry ends in a newline, so consecutive groups print as back-to-back
					// blocks with no separator line.
					mGroupsAndModifiedAttributesString += groupAndModifiedAttributes + "\n";
				}
			}

			
		    string toStr = 
			 "GroupAttributesModifiedNotification: \n" +
				"  listGroupAndModifiedAttributes:\n" + mGroupsAndModifiedAttributesString;		
			return toStr;
		}
	}
	
	
	/// <summary>
	/// Identifies a group by name and type. groupId is set by neither constructor and left out of
	/// ToString, so it stays null unless assigned directly.
	/// </summary>
	public class GroupDescriptor
	{
		public GroupDescriptor(string groupName, string groupType)
		{
			this.groupName = groupName;
			this.groupType = groupType;
		}

		public GroupDescriptor()
		{
		}

		public string groupName {get;set;}

		public string groupType {get;set;}
		
		public string groupId {get;set;}

		public override string ToString()
		{
			string toStr= "    groupName: " + this.groupName + "\n" +
				"    groupType: " + this.groupType;
			return toStr;
		}
	}

	
	/// <summary>
	/// The constructor that takes a status implicitly runs the parameterless base constructor, so
	/// groupName and groupType stay null until assigned. The parameterless form leaves
	/// subscriptionStatus at SUBSCRIBED, the enum's zero value.
	/// </summary>
	public class GroupDescriptorWithStatus : GroupDescriptor
	{
		public GroupDescriptorWithStatus(GroupSubscriptionStatus subscriptionStatus)
		{
			this.subscriptionStatus = subscriptionStatus;
		}

		public GroupDescriptorWithStatus()
		{
		}
		
		/// <summary>
		/// Declaration order fixes the underlying numbers 0 to 3. Reordering would change both
		/// those numbers and the default status of a new instance.
		/// </summary>
		public enum GroupSubscriptionStatus
		{ 
			SUBSCRIBED,
			NOT_SUBSCRIBED,
			UNSUBSCRIBED,
			CANNOT_UNSUBSCRIBE
		}
		
		public GroupSubscriptionStatus subscriptionStatus {get;set;}

		public override string ToString()
		{
			// Appends the status line to the base name/type lines, joined by one newline.
			string toStr= base.ToString() + "\n" +
				"    subscriptionStatus: " + this.subscriptionStatus;
			return toStr;
		}
	}

	
	/// <summary>
	/// Carries the invitation id, the sender and the full group metadata.
	/// </summary>
	public class GroupInviteNotification : AbstractGluonMessage 
	{
		public GroupInviteNotification()
		{
		}
		
		public string invitationId {get;set;}
		
		public PlayerInfo senderPlayerInfo {get;set;}
		 
		public GroupMetaData group { get; set; }

		public override string ToString()
		{
			// The invitationId label ends in "\n", so the id prints on its own line below the
			// label rather than beside it.
			string toStr =
				"GroupInviteNotification: \n" +
				"  invitationId: \n" + invitationId + "\n" +
				"  senderPlayerInfo: \n" + senderPlayerInfo + "\n" +
				"  group: \n" + group;
			return toStr;
		}	
	}


	/// <summary>
	/// Tells a member how their membership changed. A freshly built instance reports
	/// ADDED_TO_GROUP, the enum's zero value, until modificationType is set.
	/// </summary>
	public class GroupMembershipModifiedNotification : AbstractGluonMessage 
	{
		public GroupMembershipModifiedNotification()
		{
		}
		
		public GroupSummary group { get; set; }
		
		public ModificationType modificationType { get; set; }
		
		public enum ModificationType
		{
			ADDED_TO_GROUP,
			REMOVED_FROM_GROUP,
			GROUP_DELETED,
			PROMOTED_TO_OWNER,
			DEMOTED_FROM_OWNER
		}

		public override string ToString()
		{
			string toStr =
				"GroupMembershipModifiedNotification: \n" +
				"  group: \n" + group + "\n" +
				"  modificationType: " + modificationType;
			return toStr;
		}	
	}

	
	/// <summary>
	/// Full metadata record for one group, including two timestamps and the owner's nickname.
	/// </summary>
	public class GroupMetaData
	{		
		/// <summary>
		/// Chains to the full constructor with an empty nickname, so this form never leaves
		/// ownerPlayerNickName null.
		/// </summary>
		public GroupMetaData(string groupId, 
		                     string name, 
		                     string type, 
		                     string ownerPlayerId, 
		                     int groupSize, 
		                     bool isOpen, 
		                     DateTime lastUpdatedDate,
		                     DateTime attributeLastUpdatedDate): 
			this(groupId, name, type, ownerPlayerId, groupSize, isOpen, lastUpdatedDate, attributeLastUpdatedDate, string.Empty)
		{
		}

		public GroupMetaData(string groupId,
		                     string name,
		                     string type,
		                     string ownerPlayerId,
		                     int groupSize,
		                     bool isOpen,
		                     DateTime lastUpdatedDate,
		                     DateTime attributeLastUpdatedDate,
		                     string ownerPlayerNickName)
		{
			this.groupId = groupId;
			this.name = name;
	        this.type = type;
	        this.ownerPlayerId = ownerPlayerId;
	        this.groupSize = groupSize;
	        this.isOpen = isOpen;
			this.lastUpdatedDate = lastUpdatedDate;
			this.attributeLastUpdatedDate = attributeLastUpdatedDate;
			this.ownerPlayerNickName = ownerPlayerNickName;
		}

		/// <summary>
		/// Strings start empty rather than null, so ToString prints blank values. Both DateTime
		/// properties are left at default(DateTime), which is DateTime.MinValue.
		/// </summary>
		public GroupMetaData()
		{
		    this.groupId = string.Empty;
		    this.name = string.Empty;
		    this.type = string.Empty;
		    this.ownerPlayerId = string.Empty;
		    this.groupSize = 0;
		    this.isOpen = false;
			this.ownerPlayerNickName = string.Empty;
		}

		public string groupId { get; set; }

		public string name { get; set; }

		public string ownerPlayerId { get; set; }
		
		public string type { get; set; }
		
		public int groupSize { get; set; }

		public bool isOpen { get; set; }

		public DateTime lastUpdatedDate { get; set; }

		public string ownerPlayerNickName { get; set; }

		public DateTime attributeLastUpdatedDate { get; set; }

		public override string ToString ()
		{
		    // DateTime values format through their own ToString, which follows the current
		    // culture. The name line is indented two spaces and the rest three.
		    string toStr = 
				"  name: " + this.name + "\n" +
				"   groupId: " + this.groupId + "\n" +
				"   type: " + this.type + "\n" +
				"   ownerPlayerId: " + this.ownerPlayerId + "\n" +
				"   groupSize: " + this.groupSize + "\n" +
				"   isOpen: " + this.isOpen + "\n" +
				"   lastUpdatedDate: " + this.lastUpdatedDate + "\n" +
				"   attributeLastUpdatedDate: " + this.attributeLastUpdatedDate + "\n" +
				"   ownerPlayerNickName: " + this.ownerPlayerNickName;
		    return toStr;
		}	
	}

	
	/// <summary>
	/// Reports a single change as old and new string values. A new instance defaults to
	/// NAME_CHANGED, the zero value.
	/// </summary>
	public class GroupStateModifiedNotification : AbstractGluonMessage 
	{
		public GroupStateModifiedNotification()
		{
		}
		
		public string currentValue { get; set; }
		
		public string oldValue { get; set; }
		
		public GroupSummary group { get; set; }
		
		public ModificationType modificationType { get; set; }
		
		public enum ModificationType
		{
			NAME_CHANGED,
			ATTRIBUTE_CHANGED,
			STATE_CHANGED,
			MEMBER_LIST_CHANGED
		}


		public override string ToString()
		{
			string toStr =
				"GroupStateModifiedNotification: \n" +
				"  currentValue: " + currentValue + "\n" +
				"  oldValue: " + oldValue + "\n" +
				"  group: \n" + group + "\n" +
				"  modificationType: " + modificationType;
			return toStr;
		}	
	}

	
	/// <summary>
	/// Group summary whose identity for equality is its name and type alone. The owner, size,
	/// attributes and members do not affect Equals.
	/// </summary>
	public class GroupSummary
	{
		public GroupSummary(string name, 
		                    PlayerInfo ownerPlayerInfo,
		                    string type,  
		                    int groupSize, 
		                    bool isOpen, 
		                    List<GroupAttribute> attributes, 
		                    List<PlayerInfo> members)
		{
			this.name = name;
			this.ownerPlayerInfo = ownerPlayerInfo;
	        this.type = type;
	        this.groupSize = groupSize;
	        this.isOpen = isOpen;
	        this.attributes = attributes;
			this.members = members;
		}

		public GroupSummary()
		{
		}

		public string name { get; set; }

		public PlayerInfo ownerPlayerInfo { get; set; }
		
		public string type { get; set; }
		
		public int groupSize { get; set; }

		public bool isOpen { get; set; }

		public List<GroupAttribute> attributes { get; set; }

        public List<PlayerInfo> members { get; set; }

		/// <summary>
		/// A null obj fails the type test and returns false, and subclasses pass it. String ==
		/// compares ordinally and is case-sensitive: ("Alpha","guild") equals another
		/// ("Alpha","guild") with different members, but not ("alpha","guild"). Two null names also
		/// compare equal.
		/// </summary>
		public override bool Equals(object obj) 
		{
	        if (obj is GroupSummary)
	        {
				GroupSummary groupObj = (GroupSummary) obj;
				return groupObj.name == name && groupObj.type == type;
	        }
			
			return false;
		}

		public override int GetHashCode()
		{
			// A constant hash keeps the rule that equal objects hash alike, whatever Equals
			// compares. In a HashSet or Dictionary, though, every GroupSummary shares one bucket,
			// so lookups fall back to calling Equals on each entry.
			return 0;
		}

		public override string ToString()
		{
		    string attributesString = string.Empty;
		    string membersString = string.Empty;
		    if( attributes != null ){
		        foreach( GroupAttribute attribute in attributes ){
		            attributesString += attribute + "\n";
		        }
		    }
		    if( members != null ){
		        foreach( PlayerInfo member in members ){
		            membersString += member + "\n";
		        }
		    }

		    // The owner and each member print through PlayerInfo.ToString. The attributes section
		    // gets one extra blank line, and members gets none.
		    string toStr = 
				"    name: " + this.name + "\n" +
				"    ownerPlayerInfo: \n" + this.ownerPlayerInfo + "\n" +
				"    type: " + this.type + "\n" +
				"    groupSize: " + this.groupSize + "\n" +
				"    isOpen: " + this.isOpen + "\n" +
				"    attributes: \n" + attributesString + "\n" +
				"    members: \n" + membersString;
		    return toStr;
		}
	}

	
	/// <summary>
	/// Identifies the group to leave by name and type, with passthrough last.
	/// </summary>
	public class LeaveGroupRequest : AbstractGluonMessage
	{
		public LeaveGroupRequest(string groupName, string groupType)
		{
			this.groupName = groupName;
			this.groupType = groupType;

			this.passthrough = null;
		}

		public LeaveGroupRequest(string groupName, string groupType, string passthrough)
		{	
			this.groupName = groupName;
			this.groupType = groupType;

			this.passthrough = passthrough;
		}

		public string groupName {get;set;}

		public string groupType {get;set;}

		public override string ToString()
		{
			string toStr= "LeaveGroupRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  passthrough: " + this.passthrough;
			return toStr;
		}
	}

	
	/// <summary>
	/// Echoes the group's name and type along with the status text.
	/// </summary>
	public class LeaveGroupResponse : AbstractGluonResponseMessage
	{		
		public LeaveGroupResponse()
		{
		}

		public string groupName {get;set;}

		public string groupType {get;set;}

		public override string ToString()
		{
			string toStr= "LeaveGroupResponse: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  " + this.StatusToString();
			return toStr;
		}
	}

	
	/// <summary>
	/// Same shape as GroupAttribute, but indented six spaces to fit under
	/// GroupAndModifiedAttributes' "modifiedAttributes:" line.
	/// </summary>
	public class ModifiedGroupAttribute
	{
		public ModifiedGroupAttribute(string name, System.Object value)
		{
			this.name = name;
			this.value = value;
		}
		
		public ModifiedGroupAttribute()
		{
		}
		
		public string name { get; set; }

		public System.Object value { get; set; }

		public override string ToString ()
		{
		    string toStr = 
				"      name: " + this.name + "\n" +
				"      value: " + this.value;		
			return toStr;
		}	
	}

	
	/// <summary>
	/// One member as seen in GetMyGroupMembersResponse: player, role string and a permission list.
	/// </summary>
	public class MyGroupMember
	{
		public MyGroupMember(PlayerInfo playerInfo, 
		                     string role,
		                     List<System.String> permissions)
		{
			this.playerInfo = playerInfo;
			this.role = role;
			this.permissions = permissions;
		}
		
		public MyGroupMember()
		{
		}
		
		public PlayerInfo playerInfo {get;set;}
		       
		public string role {get;set;}
		       
		public List<string> permissions {get;set;}

		public override string ToString ()
		{
			string permissionsString = string.Empty;
			if (permissions != null )
			{
				foreach( System.String permission in permissions ){
					// Permissions are joined with a trailing space each, like the attribute-name
					// lists, so a null or empty list prints nothing.
					permissionsString += permission + " ";
				}
			}
		

			
		    string toStr = 
			"    playerInfo: \n" + playerInfo + "\n" +
				"    role: " + this.role + "\n" +
				"    permissions: " + permissionsString;		
			return toStr;
		}	
	}

	
	/// <summary>
	/// An invite the caller received. createDate is left at DateTime.MinValue by the parameterless
	/// constructor.
	/// </summary>
	public class ReceivedGroupInvite
	{
		public ReceivedGroupInvite(string invitationId, 
		                           PlayerInfo senderPlayerInfo,
		                           string groupName,
		                           string groupType,
		                           DateTime createDate)
		{
			this.invitationId = invitationId;
			this.senderPlayerInfo = senderPlayerInfo;
			this.groupName = groupName;
			this.groupType = groupType;
			this.createDate = createDate;
		}
		
		public ReceivedGroupInvite()
		{
		}
		
		public string invitationId {get;set;}

		public PlayerInfo senderPlayerInfo {get;set;}

		public string groupName {get;set;}

		public string groupType {get;set;}

		public DateTime createDate {get;set;}

		public override string ToString ()
		{
		    string toStr = 
				"    invitationId: " + this.invitationId + "\n" +
				"    senderPlayerInfo: \n" + senderPlayerInfo + "\n" +
				"    groupName: " + this.groupName + "\n" +
				"    groupType: " + this.groupType + "\n" +
				"    createDate: " + this.createDate;		
			return toStr;
		}	
	}

	
	/// <summary>
	/// A join request received for a group, keyed by requestId and holding the requesting player's
	/// info. It has the same field layout and formatting as ReceivedGroupInvite.
	/// </summary>
	public class ReceivedJoinGroupRequest
	{
		public ReceivedJoinGroupRequest(string requestId,
		                                PlayerInfo playerInfo,
		                                string groupName,
		                                string groupType,
		                                DateTime createDate)
		{
			this.requestId = requestId;
			this.playerInfo = playerInfo;
			this.groupName = groupName;
			this.groupType = groupType;
			this.createDate = createDate;
		}
		
		public ReceivedJoinGroupRequest()
		{
		}

		public string requestId {get;set;}

		public PlayerInfo playerInfo {get;set;}

		public string groupName {get;set;}
		
		public string groupType {get;set;}

		public DateTime createDate {get;set;}

		public override string ToString ()
		{
		    string toStr = 
				"    requestId: " + this.requestId + "\n" +
				"    playerInfo: \n" + playerInfo + "\n" +
				"    groupName: " + this.groupName + "\n" +
				"    groupType: " + this.groupType + "\n" +
				"    createDate: " + this.createDate;		
			return toStr;
		}	
	}	
}
