// Stands in for the maker's group (guild) service: groups, members, their attributes, join requests, invitations and notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using zenmetor.Telbeto;

namespace GameServer
{
	public partial class Services
	{
		Group G(string name, string type) { return store.FindGroup(name, type) ?? throw new Fail(ErrorType.GROUP_DOES_NOT_EXIST); }

		Group Member(Conn c, string name, string type)
		{
			Group g = G(name, type);
			if (!g.Members.ContainsKey(c.PlayerId)) throw new Fail(ErrorType.GROUP_ERROR, "Not a member of the group");
			return g;
		}

		Group Owned(Conn c, string name, string type)
		{
			Group g = G(name, type);
			if (g.Owner != c.PlayerId) throw new Fail(ErrorType.GROUP_ERROR, "Not the owner of the group");
			return g;
		}

		GroupSummary Summary(Group g)
		{
			return new GroupSummary(g.Name, store.Info(g.Owner), g.Type, g.Members.Count, g.Open,
				g.Attrs.Select(kv => new GroupAttribute(kv.Key, kv.Value)).ToList(), g.Members.Keys.Select(store.Info).ToList());
		}

		GroupMetaData Meta(Group g)
		{
			return new GroupMetaData(g.Id, g.Name, g.Type, g.Owner, g.Members.Count, g.Open, g.Updated, g.Updated, store.Info(g.Owner).nickName);
		}

		static GroupDescriptor Descriptor(Group g) { return new GroupDescriptor(g.Name, g.Type) { groupId = g.Id }; }

		PlayerAndAttributes MemberAttributes(Group g, string id, List<string> names)
		{
			return new PlayerAndAttributes(store.Info(id)) { attributes = g.Members[id]
				.Where(kv => names == null || names.Count == 0 || names.Contains(kv.Key)).Select(kv => new PlayerAttribute(kv.Key, kv.Value)).ToList() };
		}

		/// <summary>Sends a notification to the online members who subscribed to the group (and to a removed player).</summary>
		void Notify(Group g, object notification, string also = null)
		{
			foreach (var kv in online.ToList())
				if (kv.Key == also || g.Members.ContainsKey(kv.Key) && kv.Value.Subscribed.Contains(g.Type + "/" + g.Name))
					kv.Value.Send(notification);
		}

		void AddMember(Group g, string id, int maxGroupSize)
		{
			if (g.Members.ContainsKey(id)) throw new Fail(ErrorType.DUPLICATE_GROUP_MEMBER);
			if (maxGroupSize > 0 && g.Members.Count >= maxGroupSize) throw new Fail(ErrorType.CANNOT_ADD_MEMBER, "The group is full");
			g.Members[id] = new Dictionary<string, object>();
			g.Updated = DateTime.UtcNow;
			Notify(g, new GroupMembershipModifiedNotification { group = Summary(g), modificationType = GroupMembershipModifiedNotification.ModificationType.ADDED_TO_GROUP });
		}

		void RemoveMember(Group g, string id)
		{
			g.Members.Remove(id);
			g.Updated = DateTime.UtcNow;
			if (g.Owner == id)
			{
				// The eldest remaining member takes over; a group left empty is gone.
				g.Owner = g.Members.Keys.FirstOrDefault();
				if (g.Owner == null) store.Groups.Remove(g);
			}
			Notify(g, new GroupMembershipModifiedNotification { group = Summary(g), modificationType = GroupMembershipModifiedNotification.ModificationType.REMOVED_FROM_GROUP }, id);
		}

		void SetGroupAttributes(Group g, List<GroupAttribute> attributes)
		{
			foreach (GroupAttribute a in attributes) g.Attrs[a.name] = a.value;
			g.Updated = DateTime.UtcNow;
			Notify(g, new GroupAttributesModifiedNotification { listGroupAndModifiedAttributes = new List<GroupAndModifiedAttributes> {
				new GroupAndModifiedAttributes(Descriptor(g), g.Members.Count, 0, attributes.Select(a => new ModifiedGroupAttribute(a.name, a.value)).ToList()) } });
		}

		void StateChanged(Group g, string oldValue, string newValue, GroupStateModifiedNotification.ModificationType type)
		{
			g.Updated = DateTime.UtcNow;
			Notify(g, new GroupStateModifiedNotification { oldValue = oldValue, currentValue = newValue, group = Summary(g), modificationType = type });
		}

		IEnumerable<Group> OfType(string type) { return store.Groups.Where(g => string.IsNullOrEmpty(type) || g.Type == type); }

		bool FillGroups(Conn c, object q, AbstractGluonResponseMessage r)
		{
			switch (q)
			{
			case CreateGroupRequest a:
			{
				if (store.FindGroup(a.groupName, a.groupType) != null) throw new Fail(ErrorType.GROUP_ALREADY_EXISTS);
				var g = new Group { Id = store.NewId(), Name = a.groupName, Type = a.groupType, Owner = c.PlayerId, Open = a.isGroupOpen, Updated = DateTime.UtcNow };
				g.Members[c.PlayerId] = new Dictionary<string, object>();
				foreach (GroupAttribute at in a.attributes ?? new List<GroupAttribute>()) g.Attrs[at.name] = at.value;
				store.Groups.Add(g);
				return true;
			}
			case CheckGroupNameRequest a:
				if (store.FindGroup(a.groupName, a.groupType) != null) throw new Fail(ErrorType.GROUP_ALREADY_EXISTS);
				return true;
			case DeleteGroupRequest a:
			{
				Group g = Owned(c, a.groupName, a.groupType);
				store.Groups.Remove(g);
				Notify(g, new GroupMembershipModifiedNotification { group = Summary(g), modificationType = GroupMembershipModifiedNotification.ModificationType.GROUP_DELETED });
				return true;
			}
			case LeaveGroupRequest a:
				RemoveMember(Member(c, a.groupName, a.groupType), c.PlayerId);
				return true;
			case RemovePlayerFromGroupRequest a:
			{
				Group g = Owned(c, a.groupName, a.groupType);
				if (!g.Members.ContainsKey(a.playerId)) throw new Fail(ErrorType.INVALID_PLAYERID);
				RemoveMember(g, a.playerId);
				((RemovePlayerFromGroupResponse)r).playerInfo = store.Info(a.playerId);
				return true;
			}
			case ChangeGroupOwnerRequest a:
			{
				Group g = Owned(c, a.groupName, a.groupType);
				if (!g.Members.ContainsKey(a.playerId)) throw new Fail(ErrorType.INVALID_PLAYERID);
				g.Owner = a.playerId;
				Notify(g, new GroupMembershipModifiedNotification { group = Summary(g), modificationType = GroupMembershipModifiedNotification.ModificationType.PROMOTED_TO_OWNER });
				return true;
			}
			case ChangeGroupNameRequest a:
			{
				Group g = Owned(c, a.groupName, a.groupType);
				if (store.FindGroup(a.newGroupName, a.groupType) != null) throw new Fail(ErrorType.GROUP_ALREADY_EXISTS);
				g.Name = a.newGroupName;
				StateChanged(g, a.groupName, a.newGroupName, GroupStateModifiedNotification.ModificationType.NAME_CHANGED);
				return true;
			}
			case SetGroupStatusRequest a:
			{
				Group g = Owned(c, a.groupName, a.groupType);
				bool old = g.Open;
				g.Open = a.isGroupOpen;
				StateChanged(g, old.ToString(), g.Open.ToString(), GroupStateModifiedNotification.ModificationType.STATE_CHANGED);
				return true;
			}
			// This stub only checks that the group exists and writes nothing into the response,
			// whereas the real service answers a status request with the group's status.
			case GetGroupStatusRequest a:
				G(a.groupName, a.groupType);
				return true;

			// Join requests and invitations
			case SendJoinGroupRequestRequest a:
			{
				Group g = G(a.groupName, a.groupType);
				var s = (SendJoinGroupRequestResponse)r;
				if (g.Open)
				{
					AddMember(g, c.PlayerId, a.maxGroupSize);
					s.requestStatus = JoinGroupRequestStatus.ACCEPTED;
				}
				else
				{
					if (!g.Requests.Exists(p => p.From == c.PlayerId))
						g.Requests.Add(new Pending { Id = store.NewId(), From = c.PlayerId, Created = DateTime.UtcNow });
					s.requestStatus = JoinGroupRequestStatus.PENDING;
				}
				return true;
			}
			case ApproveJoinGroupRequestRequest a:
			{
				Group g = store.Groups.Find(x => x.Requests.Exists(p => p.Id == a.requestId)) ?? throw new Fail(ErrorType.INVALID_REQUEST_PARAMETERS);
				Owned(c, g.Name, g.Type);
				Pending p = g.Requests.Find(x => x.Id == a.requestId);
				AddMember(g, p.From, a.maxGroupSize);
				g.Requests.Remove(p);
				return true;
			}
			case DeleteJoinGroupRequestRequest a:
				store.Groups.ForEach(g => g.Requests.RemoveAll(p => p.Id == a.requestId && (p.From == c.PlayerId || g.Owner == c.PlayerId)));
				return true;
			case GetReceivedJoinGroupRequestsRequest a:
				((GetReceivedJoinGroupRequestsResponse)r).requests = OfType(a.groupType).Where(g => g.Owner == c.PlayerId)
					.SelectMany(g => g.Requests.Select(p => new ReceivedJoinGroupRequest(p.Id, store.Info(p.From), g.Name, g.Type, p.Created))).ToList();
				return true;
			case GetSentJoinGroupRequestsRequest a:
				((GetSentJoinGroupRequestsResponse)r).requests = OfType(a.groupType)
					.SelectMany(g => g.Requests.Where(p => p.From == c.PlayerId).Select(p => new SentJoinGroupRequest(p.Id, g.Name, g.Type, p.Created))).ToList();
				return true;
			case RemoveAllPendingGroupJoinRequest a:
				OfType(a.groupType).ToList().ForEach(g => g.Requests.RemoveAll(p => p.From == (a.playerId ?? c.PlayerId)));
				return true;
			case SendJoinGroupInviteRequest a:
			{
				Group g = Member(c, a.groupName, a.groupType);
				if (store.ById(a.playerId) == null) throw new Fail(ErrorType.INVALID_PLAYERID);
				var p = new Pending { Id = store.NewId(), From = c.PlayerId, To = a.playerId, Created = DateTime.UtcNow };
				g.Invites.Add(p);
				((SendJoinGroupInviteResponse)r).invitationId = p.Id;
				Push(a.playerId, new GroupInviteNotification { invitationId = p.Id, senderPlayerInfo = store.Info(c.PlayerId), group = Meta(g) });
				return true;
			}
			case AcceptJoinGroupInviteRequest a:
			{
				Group g = store.Groups.Find(x => x.Invites.Exists(p => p.Id == a.invitiationId && p.To == c.PlayerId)) ?? throw new Fail(ErrorType.INVALID_REQUEST_PARAMETERS);
				AddMember(g, c.PlayerId, a.maxGroupSize);
				g.Invites.RemoveAll(p => p.Id == a.invitiationId);
				return true;
			}
			case DeleteJoinGroupInviteRequest a:
				store.Groups.ForEach(g => g.Invites.RemoveAll(p => p.Id == a.invitiationId && (p.To == c.PlayerId || p.From == c.PlayerId)));
				return true;
			case GetMyReceivedGroupInvitesRequest a:
				((GetMyReceivedGroupInvitesResponse)r).receivedGroupInvites = OfType(a.groupType)
					.SelectMany(g => g.Invites.Where(p => p.To == c.PlayerId).Select(p => new ReceivedGroupInvite(p.Id, store.Info(p.From), g.Name, g.Type, p.Created))).ToList();
				return true;
			case GetMySentGroupInvitesRequest a:
				((GetMySentGroupInvitesResponse)r).sentGroupInvites = OfType(a.groupType)
					.SelectMany(g => g.Invites.Where(p => p.From == c.PlayerId).Select(p => new SentGroupInvite(p.Id, store.Info(p.To), g.Name, g.Type, p.Created))).ToList();
				return true;
			case RemoveAllReceivedGroupInvitesRequest a:
				store.Groups.Where(g => a.groupIds == null || a.groupIds.Count == 0 || a.groupIds.Contains(g.Id)).ToList()
					.ForEach(g => g.Invites.RemoveAll(p => p.To == (a.playerId ?? c.PlayerId)));
				return true;

			// Listing and searching
			case GetMyGroupsRequest a:
				((GetMyGroupsResponse)r).groups = OfType(a.groupType).Where(g => g.Members.ContainsKey(c.PlayerId)).Select(Summary).ToList();
				return true;
			case GetMyGroupsMetaDataRequest a:
				((GetMyGroupsMetaDataResponse)r).groups = Page(store.Groups.Where(g => g.Members.ContainsKey(c.PlayerId)), a.pageIndex, a.pageSize).Select(Meta).ToList();
				return true;
			case GetGroupsMetaDataRequest a:
				((GetGroupsMetaDataResponse)r).groups = a.groups.Select(d => store.FindGroup(d.groupName, d.groupType)).Where(g => g != null).Select(Meta).ToList();
				return true;
			case GetMyGroupMembersRequest a:
			{
				Group g = Member(c, a.groupName, a.groupType);
				var m = (GetMyGroupMembersResponse)r;
				m.group = Summary(g);
				m.totalMemberSize = g.Members.Count;
				m.totalPages = Pages(g.Members.Count, a.memberSize);
				m.members = Page(g.Members.Keys, a.pageIndex, a.memberSize)
					.Select(id => new MyGroupMember(store.Info(id), id == g.Owner ? "OWNER" : "MEMBER", new List<string>())).ToList();
				return true;
			}
			case SearchForGroupsRequest a:
			{
				var found = OfType(a.groupType).Where(g => a.searchType == SearchForGroupsRequest.SearchType.STARTS_WITH
					? g.Name.StartsWith(a.searchString ?? "", StringComparison.OrdinalIgnoreCase)
					: g.Name.IndexOf(a.searchString ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
				((SearchForGroupsResponse)r).totalGroupsFound = found.Count;
				((SearchForGroupsResponse)r).groups = Page(found, a.pageIndex, a.pageSize).Select(Summary).ToList();
				return true;
			}
			case GetRandomGroupsRequest a:
				((GetRandomGroupsResponse)r).groups = OfType(a.groupType)
					.Where(g => g.Members.Count >= a.groupSizeMin && (a.groupSizeMax <= 0 || g.Members.Count <= a.groupSizeMax))
					.OrderBy(g => Guid.NewGuid()).Take(a.maxGroupsReturned > 0 ? a.maxGroupsReturned : int.MaxValue).Select(Summary).ToList();
				return true;

			// Group attributes
			case SetGroupAttributesRequest a:
				SetGroupAttributes(Member(c, a.groupName, a.groupType), a.attributes);
				return true;
			case SetGroupAttributesForGroupsRequest a:
				foreach (GroupAttributes ga in a.groupsAndAttributes) SetGroupAttributes(Member(c, ga.group.groupName, ga.group.groupType), ga.attributes);
				return true;
			case ApplyDeltaToGroupAttributeRequest a:
			{
				Group g = Member(c, a.groupName, a.groupType);
				g.Attrs.TryGetValue(a.attributeName, out object v);
				SetGroupAttributes(g, new List<GroupAttribute> { new GroupAttribute(a.attributeName, Convert.ToInt64(v ?? 0L) + a.delta) });
				return true;
			}
			case DeleteGroupAttributesRequest a:
				a.attributeNames.ForEach(n => Member(c, a.groupName, a.groupType).Attrs.Remove(n));
				return true;
			case DeleteAllGroupAttributesRequest a:
				Member(c, a.groupName, a.groupType).Attrs.Clear();
				return true;
			// This stub only checks that the group exists and fills no attributes into the
			// response, whereas the real service returns the requested group attributes.
			case GetGroupAttributesRequest a:
				G(a.groupName, a.groupType);
				return true;
			case GetAllGroupAttributesRequest a:
				G(a.groupName, a.groupType);
				return true;
			// Both batch attribute reads return at once in this stub, with no lookup and an empty
			// response, whereas the real service returns the attributes of the named groups.
			case GetGroupsAttributesRequest _:
			case GetGroupsAttributesByIdRequest _:
				return true;

			// Member attributes
			case SetMyGroupMemberAttributesRequest a:
			{
				Group g = Member(c, a.groupName, a.groupType);
				foreach (PlayerAttribute at in a.attributes) g.Members[c.PlayerId][at.name] = at.value;
				((SetMyGroupMemberAttributesResponse)r).memberInfo = store.Info(c.PlayerId);
				return true;
			}
			case SetGroupMemberAttributesRequest a:
			{
				Group g = Owned(c, a.groupName, a.groupType);
				var ids = a.playerIds.Where(g.Members.ContainsKey).ToList();
				foreach (string id in ids)
					foreach (PlayerAttribute at in a.attributes) g.Members[id][at.name] = at.value;
				((SetGroupMemberAttributesResponse)r).members = ids.Select(store.Info).ToList();
				return true;
			}
			case GetMyGroupMemberAttributesRequest a:
				((GetMyGroupMemberAttributesResponse)r).attributes = MemberAttributes(Member(c, a.groupName, a.groupType), c.PlayerId, a.attributeNames);
				return true;
			case GetPaginatedGroupMemberAttributesRequest a:
			{
				Group g = G(a.groupName, a.groupType);
				var m = (GetPaginatedGroupMemberAttributesResponse)r;
				m.totalSize = g.Members.Count;
				m.totalPages = Pages(g.Members.Count, a.pageSize);
				m.playersAndAttributes = Page(g.Members.Keys, a.pageNumber, a.pageSize).Select(id => MemberAttributes(g, id, a.attributeNames)).ToList();
				return true;
			}
			case DeleteMyGroupMemberAttributesRequest a:
				a.attributeNames.ForEach(n => Member(c, a.groupName, a.groupType).Members[c.PlayerId].Remove(n));
				return true;
			case DeleteAllMyGroupMemberAttributesRequest a:
				Member(c, a.groupName, a.groupType).Members[c.PlayerId].Clear();
				return true;
			case DeleteGroupMemberAttributesRequest a:
			{
				Group g = Owned(c, a.groupName, a.groupType);
				foreach (string id in a.playerIds.Where(g.Members.ContainsKey)) a.attributeNames.ForEach(n => g.Members[id].Remove(n));
				return true;
			}
			case DeleteAllGroupMemberAttributesRequest a:
			{
				Group g = Owned(c, a.groupName, a.groupType);
				foreach (string id in a.playerIds.Where(g.Members.ContainsKey)) g.Members[id].Clear();
				return true;
			}
			case DeleteGroupMemberAttributesForAllMembersRequest a:
			{
				Group g = Owned(c, a.groupName, a.groupType);
				foreach (var attrs in g.Members.Values) a.attributeNames.ForEach(n => attrs.Remove(n));
				return true;
			}
			// This read and the three after it only check the group or membership in this stub and
			// put no member attributes in the response, whereas the real service returns them.
			case GetGroupMemberAttributesRequest a:
				G(a.groupName, a.groupType);
				return true;
			case GetGroupMemberAttributesForPlayersRequest a:
				G(a.groupName, a.groupType);
				return true;
			case GetAllGroupMemberAttributesRequest a:
				G(a.groupName, a.groupType);
				return true;
			case GetAllMyGroupMemberAttributesRequest a:
				Member(c, a.groupName, a.groupType);
				return true;

			// Notifications
			case SubscribeToGroupNotificationsRequest a:
				((SubscribeToGroupNotificationsResponse)r).groupsWithStatus = a.groups.Select(d =>
				{
					Group g = store.FindGroup(d.groupName, d.groupType);
					bool member = g != null && g.Members.ContainsKey(c.PlayerId);
					if (member) c.Subscribed.Add(d.groupType + "/" + d.groupName);
					return new GroupDescriptorWithStatus(member ? GroupDescriptorWithStatus.GroupSubscriptionStatus.SUBSCRIBED : GroupDescriptorWithStatus.GroupSubscriptionStatus.NOT_SUBSCRIBED)
						{ groupName = d.groupName, groupType = d.groupType, groupId = g?.Id };
				}).ToList();
				return true;
			case UnsubscribeFromGroupNotificationsRequest a:
				((UnsubscribeFromGroupNotificationsResponse)r).groupsWithStatus = a.groups.Select(d =>
					new GroupDescriptorWithStatus(c.Subscribed.Remove(d.groupType + "/" + d.groupName) ? GroupDescriptorWithStatus.GroupSubscriptionStatus.UNSUBSCRIBED : GroupDescriptorWithStatus.GroupSubscriptionStatus.NOT_SUBSCRIBED)
						{ groupName = d.groupName, groupType = d.groupType }).ToList();
				return true;
			}
			return false;
		}
	}
}
