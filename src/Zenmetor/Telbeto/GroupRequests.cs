/*
 * Holds the payloads for group operations: joining by invite or by approved request, renaming,
 * changing owner, creating, checking and deleting groups, and reading, deleting or adjusting group
 * and member attributes. Each request has a matching empty response type. A request is wrapped in
 * GluonMessage<Request, Response>, whose request setter writes the transaction GUID into the
 * request's passthrough. Its response object is created with new() and is either replaced by the
 * reply whose passthrough matches, or filled with a failure on timeout, cancel, send error or
 * failed validation. The request classes check nothing themselves; the wrappers' ValidateRequest
 * does the checking.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
	// The group requests and responses that sort before GetGroupsMetaDataRequest, the first class of Group.cs.
	// Fields are the wrappers' constructor arguments; no response field is read by the client.

	public class AcceptJoinGroupInviteRequest : AbstractGluonMessage
	{
		/// <summary>
		/// AcceptJoinGroupInviteMessage fails with INVALID_PARAMETERS before sending when
		/// invitiationId is null. maxGroupSize is not checked, so 0 or a negative number is sent
		/// exactly as given.
		/// </summary>
		public AcceptJoinGroupInviteRequest(string invitiationId, int maxGroupSize)
		{
			this.invitiationId = invitiationId;
			this.maxGroupSize = maxGroupSize;
		}

		/// <summary>
		/// The reply is matched to this request through the passthrough GluonMessage writes on the
		/// request, not through this id.
		/// </summary>
		public string invitiationId { get; set; }
		public int maxGroupSize { get; set; }
	}

	/// <summary>
	/// An empty subclass is enough because GluonMessage only needs new() and the base status,
	/// errorType, description and action to report a local failure. A reply received from the
	/// server replaces this instance entirely.
	/// </summary>
	public class AcceptJoinGroupInviteResponse : AbstractGluonResponseMessage { }

	public class ApplyDeltaToGroupAttributeRequest : AbstractGluonMessage
	{
		/// <summary>
		/// ApplyDeltaToGroupAttributeMessage needs groupName, groupType and attributeName to be
		/// non-null; empty strings still pass that check. delta is never checked, so 0 or -5 is
		/// sent unchanged.
		/// </summary>
		public ApplyDeltaToGroupAttributeRequest(string groupName, string groupType, string attributeName, long delta)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeName = attributeName;
			this.delta = delta;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public string attributeName { get; set; }
		/// <summary>
		/// Because this is a long, a delta such as 3000000000, which is beyond int range, fits
		/// without overflow on the client side.
		/// </summary>
		public long delta { get; set; }
	}

	public class ApplyDeltaToGroupAttributeResponse : AbstractGluonResponseMessage { }

	public class ApproveJoinGroupRequestRequest : AbstractGluonMessage
	{
		/// <summary>
		/// ApproveJoinGroupRequestMessage rejects the message only for a null requestId;
		/// maxGroupSize goes out unchecked.
		/// </summary>
		public ApproveJoinGroupRequestRequest(string requestId, int maxGroupSize)
		{
			this.requestId = requestId;
			this.maxGroupSize = maxGroupSize;
		}

		public string requestId { get; set; }
		public int maxGroupSize { get; set; }
	}

	public class ApproveJoinGroupRequestResponse : AbstractGluonResponseMessage { }

	public class ChangeGroupNameRequest : AbstractGluonMessage
	{
		/// <summary>
		/// The wrapper sends only if all three strings are non-null; an empty newGroupName still
		/// passes the check.
		/// </summary>
		public ChangeGroupNameRequest(string groupName, string groupType, string newGroupName)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.newGroupName = newGroupName;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public string newGroupName { get; set; }
	}

	public class ChangeGroupNameResponse : AbstractGluonResponseMessage { }

	public class ChangeGroupOwnerRequest : AbstractGluonMessage
	{
		/// <summary>
		/// The wrapper requires groupName, groupType and playerId to be non-null before it sends
		/// anything.
		/// </summary>
		public ChangeGroupOwnerRequest(string groupName, string groupType, string playerId)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerId = playerId;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public string playerId { get; set; }
	}

	public class ChangeGroupOwnerResponse : AbstractGluonResponseMessage { }

	public class CheckGroupNameRequest : AbstractGluonMessage
	{
		/// <summary>
		/// Like most requests here, this one names the group by the pair groupName and groupType
		/// rather than by a single id.
		/// </summary>
		public CheckGroupNameRequest(string groupName, string groupType)
		{
			this.groupName = groupName;
			this.groupType = groupType;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
	}

	public class CheckGroupNameResponse : AbstractGluonResponseMessage { }

	public class CreateGroupRequest : AbstractGluonMessage
	{
		/// <summary>What the server does with the group when its owner leaves.</summary>
		public enum OwnerAbandonBehaviour
		{
			/// <summary>
			/// This is the only member, so its value is 0 and it equals
			/// default(OwnerAbandonBehaviour); a request whose property is never set still carries
			/// PROMOTE_ELDEST.
			/// </summary>
			PROMOTE_ELDEST
		}

		/// <summary>
		/// attributes refers to the caller's list itself, not a copy, so later changes to that list
		/// are visible through this property.
		/// </summary>
		public CreateGroupRequest(string groupName, string groupType, List<GroupAttribute> attributes, bool isGroupOpen, OwnerAbandonBehaviour ownerAbandonBehaviour)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributes = attributes;
			this.isGroupOpen = isGroupOpen;
			this.ownerAbandonBehaviour = ownerAbandonBehaviour;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<GroupAttribute> attributes { get; set; }
		public bool isGroupOpen { get; set; }
		public OwnerAbandonBehaviour ownerAbandonBehaviour { get; set; }
	}

	public class CreateGroupResponse : AbstractGluonResponseMessage { }

	public class DeleteAllGroupAttributesRequest : AbstractGluonMessage
	{
		public DeleteAllGroupAttributesRequest(string groupName, string groupType)
		{
			this.groupName = groupName;
			this.groupType = groupType;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
	}

	public class DeleteAllGroupAttributesResponse : AbstractGluonResponseMessage { }

	public class DeleteAllGroupMemberAttributesRequest : AbstractGluonMessage
	{
		/// <summary>
		/// This constructor leaves every property null, so the caller must set them through the
		/// public setters before sending.
		/// </summary>
		public DeleteAllGroupMemberAttributesRequest()
		{
		}

		/// <summary>
		/// playerIds selects whose attributes are removed; this class accepts a null or empty list
		/// without complaint.
		/// </summary>
		public DeleteAllGroupMemberAttributesRequest(string groupName, string groupType, List<string> playerIds)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<string> playerIds { get; set; }
	}

	public class DeleteAllGroupMemberAttributesResponse : AbstractGluonResponseMessage { }

	public class DeleteAllMyGroupMemberAttributesRequest : AbstractGluonMessage
	{
		public DeleteAllMyGroupMemberAttributesRequest()
		{
		}

		/// <summary>
		/// Unlike DeleteAllGroupMemberAttributesRequest, this request takes no player ids and names
		/// only the group.
		/// </summary>
		public DeleteAllMyGroupMemberAttributesRequest(string groupName, string groupType)
		{
			this.groupName = groupName;
			this.groupType = groupType;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
	}

	public class DeleteAllMyGroupMemberAttributesResponse : AbstractGluonResponseMessage { }

	public class DeleteGroupRequest : AbstractGluonMessage
	{
		public DeleteGroupRequest(string groupName, string groupType)
		{
			this.groupName = groupName;
			this.groupType = groupType;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
	}

	public class DeleteGroupResponse : AbstractGluonResponseMessage { }

	public class DeleteGroupAttributesRequest : AbstractGluonMessage
	{
		public DeleteGroupAttributesRequest(string groupName, string groupType, List<string> attributeNames)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			// attributeNames refers to the caller's list, not a copy.
			this.attributeNames = attributeNames;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<string> attributeNames { get; set; }
	}

	public class DeleteGroupAttributesResponse : AbstractGluonResponseMessage { }

	public class DeleteGroupMemberAttributesRequest : AbstractGluonMessage
	{
		/// <summary>
		/// With this constructor both lists start out null, just as the strings do.
		/// </summary>
		public DeleteGroupMemberAttributesRequest()
		{
		}

		/// <summary>
		/// Player ids and attribute names are two independent lists, not pairs; this request holds
		/// both as given.
		/// </summary>
		public DeleteGroupMemberAttributesRequest(string groupName, string groupType, List<string> playerIds, List<string> attributeNames)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
			this.attributeNames = attributeNames;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<string> playerIds { get; set; }
		public List<string> attributeNames { get; set; }
	}

	public class DeleteGroupMemberAttributesResponse : AbstractGluonResponseMessage { }

	public class DeleteGroupMemberAttributesForAllMembersRequest : AbstractGluonMessage
	{
		public DeleteGroupMemberAttributesForAllMembersRequest()
		{
		}

		/// <summary>
		/// This request has no playerIds, unlike DeleteGroupMemberAttributesRequest; otherwise it
		/// carries the same fields.
		/// </summary>
		public DeleteGroupMemberAttributesForAllMembersRequest(string groupName, string groupType, List<string> attributeNames)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<string> attributeNames { get; set; }
	}

	public class DeleteGroupMemberAttributesForAllMembersResponse : AbstractGluonResponseMessage { }

	public class DeleteJoinGroupInviteRequest : AbstractGluonMessage
	{
		public DeleteJoinGroupInviteRequest(string invitiationId)
		{
			// The invite is named by invitiationId alone; no group name or type is sent with it.
			this.invitiationId = invitiationId;
		}

		public string invitiationId { get; set; }
	}

	public class DeleteJoinGroupInviteResponse : AbstractGluonResponseMessage { }

	public class DeleteJoinGroupRequestRequest : AbstractGluonMessage
	{
		public DeleteJoinGroupRequestRequest(string requestId)
		{
			// The join request is named by requestId alone, just as DeleteJoinGroupInviteRequest
			// uses only invitiationId.
			this.requestId = requestId;
		}

		public string requestId { get; set; }
	}

	public class DeleteJoinGroupRequestResponse : AbstractGluonResponseMessage { }

	public class DeleteMyGroupMemberAttributesRequest : AbstractGluonMessage
	{
		public DeleteMyGroupMemberAttributesRequest()
		{
		}

		/// <summary>
		/// This takes no player ids; it has the same shape as
		/// DeleteGroupMemberAttributesForAllMembersRequest.
		/// </summary>
		public DeleteMyGroupMemberAttributesRequest(string groupName, string groupType, List<string> attributeNames)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<string> attributeNames { get; set; }
	}

	public class DeleteMyGroupMemberAttributesResponse : AbstractGluonResponseMessage { }

	public class GetAllGroupAttributesRequest : AbstractGluonMessage
	{
		public GetAllGroupAttributesRequest(string groupName, string groupType)
		{
			this.groupName = groupName;
			this.groupType = groupType;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
	}

	public class GetAllGroupAttributesResponse : AbstractGluonResponseMessage { }

	public class GetAllGroupMemberAttributesRequest : AbstractGluonMessage
	{
		/// <summary>
		/// After this constructor, pageIndex and memberSize are 0 and the reference properties are
		/// null.
		/// </summary>
		public GetAllGroupMemberAttributesRequest()
		{
		}

		/// <summary>
		/// pageIndex and memberSize are stored without any range check, so negative values are kept
		/// as given.
		/// </summary>
		public GetAllGroupMemberAttributesRequest(string groupName, string groupType, List<string> playerIds, int pageIndex, int memberSize)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
			this.pageIndex = pageIndex;
			this.memberSize = memberSize;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<string> playerIds { get; set; }
		public int pageIndex { get; set; }
		public int memberSize { get; set; }
	}

	public class GetAllGroupMemberAttributesResponse : AbstractGluonResponseMessage { }

	public class GetAllMyGroupMemberAttributesRequest : AbstractGluonMessage
	{
		public GetAllMyGroupMemberAttributesRequest()
		{
		}

		/// <summary>
		/// This mirrors GetAllGroupMemberAttributesRequest without playerIds, with attributeSize in
		/// place of memberSize.
		/// </summary>
		public GetAllMyGroupMemberAttributesRequest(string groupName, string groupType, int pageIndex, int attributeSize)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.pageIndex = pageIndex;
			this.attributeSize = attributeSize;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public int pageIndex { get; set; }
		public int attributeSize { get; set; }
	}

	public class GetAllMyGroupMemberAttributesResponse : AbstractGluonResponseMessage { }

	public class GetGroupAttributesRequest : AbstractGluonMessage
	{
		public GetGroupAttributesRequest(string groupName, string groupType, List<string> attributeNames)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<string> attributeNames { get; set; }
	}

	public class GetGroupAttributesResponse : AbstractGluonResponseMessage { }

	public class GetGroupMemberAttributesRequest : AbstractGluonMessage
	{
		public GetGroupMemberAttributesRequest()
		{
		}

		/// <summary>
		/// GetGroupMemberAttributesForPlayersRequest has identical fields and constructors; the two
		/// classes differ only in type.
		/// </summary>
		public GetGroupMemberAttributesRequest(string groupName, string groupType, List<string> playerIds, List<string> attributeNames)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
			this.attributeNames = attributeNames;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<string> playerIds { get; set; }
		public List<string> attributeNames { get; set; }
	}

	public class GetGroupMemberAttributesResponse : AbstractGluonResponseMessage { }

	public class GetGroupMemberAttributesForPlayersRequest : AbstractGluonMessage
	{
		public GetGroupMemberAttributesForPlayersRequest()
		{
		}

		public GetGroupMemberAttributesForPlayersRequest(string groupName, string groupType, List<string> playerIds, List<string> attributeNames)
		{
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
			this.attributeNames = attributeNames;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
		public List<string> playerIds { get; set; }
		public List<string> attributeNames { get; set; }
	}

	public class GetGroupMemberAttributesForPlayersResponse : AbstractGluonResponseMessage { }

	public class GetGroupStatusRequest : AbstractGluonMessage
	{
		public GetGroupStatusRequest(string groupName, string groupType)
		{
			this.groupName = groupName;
			this.groupType = groupType;
		}

		public string groupName { get; set; }
		public string groupType { get; set; }
	}

	public class GetGroupStatusResponse : AbstractGluonResponseMessage { }

	public class GetGroupsAttributesRequest : AbstractGluonMessage
	{
		/// <summary>
		/// Each GroupDescriptor in groups stands for one group, so a single request can cover
		/// several groups.
		/// </summary>
		public GetGroupsAttributesRequest(List<GroupDescriptor> groups)
		{
			this.groups = groups;
		}

		public List<GroupDescriptor> groups { get; set; }
	}

	public class GetGroupsAttributesResponse : AbstractGluonResponseMessage { }

	public class GetGroupsAttributesByIdRequest : AbstractGluonMessage
	{
		/// <summary>
		/// Groups are named by id here instead of by name and type, and one attributeNames list
		/// goes with every id in groupIds.
		/// </summary>
		public GetGroupsAttributesByIdRequest(List<string> groupIds, List<string> attributeNames)
		{
			this.groupIds = groupIds;
			this.attributeNames = attributeNames;
		}

		public List<string> groupIds { get; set; }
		public List<string> attributeNames { get; set; }
	}

	public class GetGroupsAttributesByIdResponse : AbstractGluonResponseMessage { }
}
