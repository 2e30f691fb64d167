/*
 * Exposes the group and leaderboard requests of GluonImpl: each request method builds a request
 * message object from its arguments, sends it and returns that same object. Every request method
 * chooses one of four Send overloads, depending on whether a response delegate and a timeout were
 * supplied. Most of them wrap construction and sending in a try block that logs any exception
 * through GluonClient.Instance and returns null. The shorter SendGroupPushNotification overload
 * and the GetLeaderboardEntriesByScoreRange overload without a sort order have no such block, so
 * their exceptions reach the caller. Four Add/Remove pairs attach and detach handlers on
 * notification delegate fields that the rest of the partial class shares.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace zenmetor.Telbeto
{
	/**
	* Implementation of the Gluon base class.
	*/
	public sealed partial class GluonImpl : Gluon
	{
		/// <summary>
		/// Requests metadata for the listed group descriptors; the list goes to the message
		/// constructor unchecked, so whatever that constructor throws for a null or unusable list
		/// is logged and becomes a null return.
		/// </summary>
		public override GetGroupsMetaDataMessage GetGroupsMetaData(List<GroupDescriptor> groups, GetGroupsMetaDataMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				// The message is built before sending so the caller gets back the very instance
				// that Send was called on.
				GetGroupsMetaDataMessage message = new GetGroupsMetaDataMessage(groups);
				
				// The combined case is tested first so it wins over the single-argument branches,
				// and the chain covers exactly one of four combinations; e.g. timeoutInSeconds =
				// 2.5f with deleg = null fails here, matches the next test and calls Send(2.5f).
				if(timeoutInSeconds != null && deleg != null)
				{
					// The cast unwraps the nullable float, and it cannot throw here because the
					// condition has already excluded null.
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					// Reached only when both deleg and timeoutInSeconds are null, so neither a
					// handler nor a timeout is passed on.
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				// Environment.StackTrace records the stack at this catch site, which is logged
				// next to the exception itself.
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				// Null is the only failure signal this method gives; callers must check for it
				// before using the result, and this method does not invoke deleg on this path.
				return null;
			}
		}
		
		/// <summary>
		/// Asks for the status of one group given by name and type; both are strings, so keeping
		/// the name-then-type order matters, because a swap would still compile.
		/// </summary>
		public override GetGroupStatusMessage GetGroupStatus(string groupName, string groupType, GetGroupStatusMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				// The strings are forwarded as given, and null or empty values are not rejected at
				// this layer.
				GetGroupStatusMessage message = new GetGroupStatusMessage(groupName, groupType);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Reads the caller's own member attributes in one group, limited to the names in
		/// attributeNames, which is forwarded as the third constructor argument.
		/// </summary>
		public override GetMyGroupMemberAttributesMessage GetMyGroupMemberAttributes(string groupName, string groupType, List<string> attributeNames, GetMyGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetMyGroupMemberAttributesMessage message = new GetMyGroupMemberAttributesMessage(groupName, groupType, attributeNames);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Pages through the members of one group; pageIndex and memberSize are forwarded without
		/// range checks, so a zero or negative value reaches the message unchanged.
		/// </summary>
		public override GetMyGroupMembersMessage GetMyGroupMembers(string groupName, string groupType, int pageIndex, int memberSize, GetMyGroupMembersMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetMyGroupMembersMessage message = new GetMyGroupMembersMessage(groupName, groupType, pageIndex, memberSize);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Fetches metadata for the caller's groups one page at a time; only the index and size are
		/// sent, with no group type at this layer.
		/// </summary>
		public override GetMyGroupsMetaDataMessage GetMyGroupsMetaData(int pageIndex, int pageSize, GetMyGroupsMetaDataMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				// Argument order here is pageIndex then pageSize, which is the reverse of
				// SearchForGroups, so it needs care when editing either call.
				GetMyGroupsMetaDataMessage message = new GetMyGroupsMetaDataMessage(pageIndex, pageSize);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Lists the caller's groups of one type; groupType is the only request argument and is
		/// forwarded even when null or empty.
		/// </summary>
		public override GetMyGroupsMessage GetMyGroups(string groupType, GetMyGroupsMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetMyGroupsMessage message = new GetMyGroupsMessage(groupType);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Fetches the group invites the caller has received for one group type, built and sent
		/// like GetMyGroups.
		/// </summary>
		public override GetMyReceivedGroupInvitesMessage GetMyReceivedGroupInvites(string groupType, GetMyReceivedGroupInvitesMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetMyReceivedGroupInvitesMessage message = new GetMyReceivedGroupInvitesMessage(groupType);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Fetches the group invites the caller has sent for one group type; the structure matches
		/// the received-invites call, with a different message class.
		/// </summary>
		public override GetMySentGroupInvitesMessage GetMySentGroupInvites(string groupType, GetMySentGroupInvitesMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetMySentGroupInvitesMessage message = new GetMySentGroupInvitesMessage(groupType);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Combines member-attribute selection with paging; the page arguments are named pageNumber
		/// and pageSize here and follow attributeNames in the constructor call.
		/// </summary>
		public override GetPaginatedGroupMemberAttributesMessage GetPaginatedGroupMemberAttributes(string groupName, string groupType, List<string> attributeNames, int pageNumber, int pageSize, GetPaginatedGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetPaginatedGroupMemberAttributesMessage message = new GetPaginatedGroupMemberAttributesMessage(groupName, groupType, attributeNames, pageNumber, pageSize);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Asks for random groups of one type within a size band; groupSizeMin and groupSizeMax are
		/// not compared here, so e.g. min 5 with max 2 reaches the message as given.
		/// </summary>
		public override GetRandomGroupsMessage GetRandomGroups(string groupType, int groupSizeMin, int groupSizeMax, int maxGroupsReturned, GetRandomGroupsMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				// maxGroupsReturned is forwarded last, after the size bounds, matching its
				// position in the parameter list.
				GetRandomGroupsMessage message = new GetRandomGroupsMessage(groupType, groupSizeMin, groupSizeMax, maxGroupsReturned);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Fetches join requests received for groups of one type; it follows the same build,
		/// dispatch and log-on-failure sequence as the methods above.
		/// </summary>
		public override GetReceivedJoinGroupRequestsMessage GetReceivedJoinGroupRequests(string groupType, GetReceivedJoinGroupRequestsMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetReceivedJoinGroupRequestsMessage message = new GetReceivedJoinGroupRequestsMessage(groupType);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Fetches join requests the caller has sent for one group type; it shares the shape of the
		/// received-requests call.
		/// </summary>
		public override GetSentJoinGroupRequestsMessage GetSentJoinGroupRequests(string groupType, GetSentJoinGroupRequestsMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetSentJoinGroupRequestsMessage message = new GetSentJoinGroupRequestsMessage(groupType);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Uses multicast delegate addition, so adding the same handler twice makes it run twice
		/// per notification, and adding null leaves the field unchanged.
		/// </summary>
		public override void AddGroupAttributesModifiedCallback(OnGroupAttributesModifiedNotification deleg)
		{
			onGroupAttributesModified += deleg;
		}

		/// <summary>
		/// Removal takes away only the last matching occurrence, and removing a handler that was
		/// never added leaves the field as it was.
		/// </summary>
		public override void RemoveGroupAttributesModifiedCallback(OnGroupAttributesModifiedNotification deleg)
		{
			onGroupAttributesModified -= deleg;
		}
		
		/// <summary>
		/// Subscribes to invite notifications through the shared onGroupInvite field; duplicates
		/// stack as with the other Add methods.
		/// </summary>
		public override void AddGroupInviteCallback(OnGroupInviteNotification deleg)
		{
			onGroupInvite += deleg;
		}
		
		/// <summary>
		/// Detaches one occurrence of the handler from onGroupInvite; if none matches, nothing
		/// changes.
		/// </summary>
		public override void RemoveGroupInviteCallback(OnGroupInviteNotification deleg)
		{
			onGroupInvite -= deleg;
		}
		
		/// <summary>
		/// Appends the handler to the membership-change delegate field.
		/// </summary>
		public override void AddGroupMembershipModifiedCallback(OnGroupMembershipModifiedNotification deleg)
		{
			onGroupMembershipModified += deleg;
		}
		
		/// <summary>
		/// Detaches one occurrence of the handler from the membership-change field.
		/// </summary>
		public override void RemoveGroupMembershipModifiedCallback(OnGroupMembershipModifiedNotification deleg)
		{
			onGroupMembershipModified -= deleg;
		}
		
		/// <summary>
		/// Appends the handler to the group-state-change delegate field.
		/// </summary>
		public override void AddGroupStateModifiedCallback(OnGroupStateModifiedNotification deleg)
		{
			onGroupStateModified += deleg;
		}
		
		/// <summary>
		/// Detaches one occurrence of the handler from the group-state-change field.
		/// </summary>
		public override void RemoveGroupStateModifiedCallback(OnGroupStateModifiedNotification deleg)
		{
			onGroupStateModified -= deleg;
		}
		
		/// <summary>
		/// Leaves the group given by name and type; the returned message is the caller's handle, or
		/// null if construction or sending threw.
		/// </summary>
		public override LeaveGroupMessage LeaveGroup(string groupName, string groupType, LeaveGroupMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				LeaveGroupMessage message = new LeaveGroupMessage(groupName, groupType);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Clears pending join entries for an explicit playerId and group type instead of taking
		/// the player implicitly.
		/// </summary>
		public override RemoveAllPendingGroupJoinMessage RemoveAllPendingGroupJoin(string playerId, string groupType, RemoveAllPendingGroupJoinMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				RemoveAllPendingGroupJoinMessage message = new RemoveAllPendingGroupJoinMessage(playerId, groupType);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Removes received invites for playerId across the given groupIds; the list is forwarded
		/// as given, empty or not.
		/// </summary>
		public override RemoveAllReceivedGroupInvitesMessage RemoveAllReceivedGroupInvites(string playerId, List<string> groupIds, RemoveAllReceivedGroupInvitesMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				RemoveAllReceivedGroupInvitesMessage message = new RemoveAllReceivedGroupInvitesMessage(playerId, groupIds);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Takes three string arguments, group name, group type and player id, in that order; a
		/// misordering would still compile, so the constructor order must be kept.
		/// </summary>
		public override RemovePlayerFromGroupMessage RemovePlayerFromGroup(string groupName, string groupType, string playerId, RemovePlayerFromGroupMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				RemovePlayerFromGroupMessage message = new RemovePlayerFromGroupMessage(groupName, groupType, playerId);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// The search type enum and search string come first, then groupType, then pageSize before
		/// pageIndex, which is the reverse of GetMyGroupsMetaData.
		/// </summary>
		public override SearchForGroupsMessage SearchForGroups(SearchForGroupsRequest.SearchType searchType, string searchString, string groupType, int pageSize, int pageIndex, SearchForGroupsMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				SearchForGroupsMessage message = new SearchForGroupsMessage(searchType, searchString, groupType, pageSize, pageIndex);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Full push notification overload: all eleven payload arguments, including the scheduled
		/// times and custom data, go to the constructor in parameter order.
		/// </summary>
		public override SendGroupPushNotificationMessage SendGroupPushNotification(List<GroupDescriptor> groups, string message, string localizedViewButtonKey, string localizedMessageKey, string[] localizedMessageKeyArgs, string launchImage, int displayNumber, string soundFileName, List<string> tags, Dictionary<string, string> customData, List<DateTime> scheduledTime, SendGroupPushNotificationMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				// Here message is the string parameter carrying notification text, not the
				// returned object, which the local variable on this line holds instead.
				SendGroupPushNotificationMessage sendJoinGroupRequestMessage = new SendGroupPushNotificationMessage(groups, message, localizedViewButtonKey, localizedMessageKey, localizedMessageKeyArgs, launchImage, displayNumber, soundFileName, tags, customData, scheduledTime);

				if(timeoutInSeconds != null && deleg != null)
				{
					sendJoinGroupRequestMessage.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					sendJoinGroupRequestMessage.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					sendJoinGroupRequestMessage.Send(deleg);
				}
				else
				{
					sendJoinGroupRequestMessage.Send();
				}

				// Returns the constructed notification message, or the catch block returns null if
				// anything above threw.
				return sendJoinGroupRequestMessage;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		 
		/// <summary>
		/// Shorter push overload with only text, tags, custom data and schedule; it has no try
		/// block, so exceptions from the constructor or Send propagate and the method never returns
		/// null.
		/// </summary>
		public override SendGroupPushNotificationMessage SendGroupPushNotification(List<GroupDescriptor> groups, string message, List<string> tags, Dictionary<string, string> customData, List<DateTime> scheduledTime, SendGroupPushNotificationMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			// This constructor takes five arguments, so the localization, image, badge and sound
			// fields are left to that constructor.
			SendGroupPushNotificationMessage sendGroupPushNotificationMessage
				= new SendGroupPushNotificationMessage(groups, message, tags, customData, scheduledTime);

			if(timeoutInSeconds != null && deleg != null)
			{
				sendGroupPushNotificationMessage.Send(deleg, (float)timeoutInSeconds);
			}
			else if(timeoutInSeconds != null)
			{
				sendGroupPushNotificationMessage.Send((float)timeoutInSeconds);
			}
			else if(deleg != null)
			{
				sendGroupPushNotificationMessage.Send(deleg);
			}
			else
			{
				sendGroupPushNotificationMessage.Send();
			}

			return sendGroupPushNotificationMessage;
		}
		
		/// <summary>
		/// Invites playerId to the named group; the same three-string ordering rule as
		/// RemovePlayerFromGroup applies.
		/// </summary>
		public override SendJoinGroupInviteMessage SendJoinGroupInvite(string groupName, string groupType, string playerId, SendJoinGroupInviteMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				SendJoinGroupInviteMessage message = new SendJoinGroupInviteMessage(groupName, groupType, playerId);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Asks to join a group, passing maxGroupSize through as an int with no check for zero or
		/// negative values.
		/// </summary>
		public override SendJoinGroupRequestMessage SendJoinGroupRequest(string groupName, string groupType, int maxGroupSize, SendJoinGroupRequestMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				SendJoinGroupRequestMessage message = new SendJoinGroupRequestMessage(groupName, groupType, maxGroupSize);

				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}

				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Sets attributes on several groups in one request; each GroupAttributes entry pairs a
		/// group with its values, and the list is forwarded whole.
		/// </summary>
		public override SetGroupAttributesForGroupsMessage SetGroupAttributesForGroups(List<GroupAttributes> groupsAndAttributes, SetGroupAttributesForGroupsMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				SetGroupAttributesForGroupsMessage message = new SetGroupAttributesForGroupsMessage(groupsAndAttributes);

				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}

				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Sets attributes on one named group; the attribute list follows name and type in the
		/// constructor call.
		/// </summary>
		public override SetGroupAttributesMessage SetGroupAttributes(string groupName, string groupType, List<GroupAttribute> attributes, SetGroupAttributesMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				SetGroupAttributesMessage message = new SetGroupAttributesMessage(groupName, groupType, attributes);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Sets member attributes for the listed players in one group; both lists go to the
		/// constructor unchanged, with no check that either is non-empty.
		/// </summary>
		public override SetGroupMemberAttributesMessage SetGroupMemberAttributes(string groupName, string groupType, List<string> playerIds, List<PlayerAttribute> attributes, SetGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				SetGroupMemberAttributesMessage message = new SetGroupMemberAttributesMessage(groupName, groupType, playerIds, attributes);

				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}

				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Opens or closes one group; isGroupOpen is forwarded directly, true for open.
		/// </summary>
		public override SetGroupStatusMessage SetGroupStatus(string groupName, string groupType, bool isGroupOpen, SetGroupStatusMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				SetGroupStatusMessage message = new SetGroupStatusMessage(groupName, groupType, isGroupOpen);

				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}

				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Sets the caller's own member attributes in one group, without a player list, unlike
		/// SetGroupMemberAttributes.
		/// </summary>
		public override SetMyGroupMemberAttributesMessage SetMyGroupMemberAttributes(string groupName, string groupType, List<PlayerAttribute> attributes, SetMyGroupMemberAttributesMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				SetMyGroupMemberAttributesMessage message = new SetMyGroupMemberAttributesMessage(groupName, groupType, attributes);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Subscribes to server-side notifications for the listed groups; local handlers are
		/// attached separately through the Add callback methods.
		/// </summary>
		public override SubscribeToGroupNotificationsMessage SubscribeToGroupNotifications(List<GroupDescriptor> groups, SubscribeToGroupNotificationsMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				SubscribeToGroupNotificationsMessage message = new SubscribeToGroupNotificationsMessage(groups);

				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}

				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Reverses SubscribeToGroupNotifications for the listed groups; the Remove callback
		/// methods do not affect this request.
		/// </summary>
		public override UnsubscribeFromGroupNotificationsMessage UnsubscribeFromGroupNotifications(List<GroupDescriptor> groups, UnsubscribeFromGroupNotificationsMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				UnsubscribeFromGroupNotificationsMessage message = new UnsubscribeFromGroupNotificationsMessage(groups);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}

				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}

		//Leaderboard methods
		public override ApplyDeltaToLeaderboardEntryMessage ApplyDeltaToLeaderboardEntry(string leaderboardName, string ownerId, long delta, ApplyDeltaToLeaderboardEntryMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			// Applies a signed long delta to the entry of ownerId on one leaderboard; a negative
			// delta is forwarded as is.
			try
			{
				ApplyDeltaToLeaderboardEntryMessage message = new ApplyDeltaToLeaderboardEntryMessage(leaderboardName, ownerId, delta);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Ranks are Int64 and forwarded unchecked, so minRank greater than maxRank reaches the
		/// message unchanged.
		/// </summary>
		public override GetLeaderboardEntriesByRankRangeMessage GetLeaderboardEntriesByRankRange(string leaderboardName, Int64 minRank, Int64 maxRank, EntityType type, GetLeaderboardEntriesByRankRangeMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetLeaderboardEntriesByRankRangeMessage message = new GetLeaderboardEntriesByRankRangeMessage(leaderboardName, minRank, maxRank, type);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}	
		}
		
		/// <summary>
		/// Score-range query with an explicit sort order; page and pageSize are ints while the
		/// score bounds are Int64.
		/// </summary>
		public override GetLeaderboardEntriesByScoreRangeMessage GetLeaderboardEntriesByScoreRange(string leaderboardName, Int64 minScore, Int64 maxScore, int page, int pageSize, EntityType type, LeaderboardSortingOrder sortOrder, GetLeaderboardEntriesByScoreRangeMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetLeaderboardEntriesByScoreRangeMessage message = new GetLeaderboardEntriesByScoreRangeMessage(leaderboardName, minScore, maxScore, page, pageSize, type, sortOrder);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}	
		}
		
		/// <summary>
		/// Overload without a sort order, which uses the six-argument constructor; it has no try
		/// block, so exceptions reach the caller and the result is never null.
		/// </summary>
		public override GetLeaderboardEntriesByScoreRangeMessage GetLeaderboardEntriesByScoreRange(string leaderboardName, Int64 minScore, Int64 maxScore, int page, int pageSize, EntityType type, GetLeaderboardEntriesByScoreRangeMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			GetLeaderboardEntriesByScoreRangeMessage message = new GetLeaderboardEntriesByScoreRangeMessage(leaderboardName, minScore, maxScore, page, pageSize, type);
			
			if(timeoutInSeconds != null && deleg != null)
			{
				message.Send(deleg, (float)timeoutInSeconds);
			}
			else if(timeoutInSeconds != null)
			{
				message.Send((float)timeoutInSeconds);
			}
			else if(deleg != null)
			{
				message.Send(deleg);
			}
			else
			{
				message.Send();
			}
			
			return message;
		}
		
		/// <summary>
		/// Looks up entries for the listed owner ids of one entity type; the list is forwarded
		/// without de-duplication.
		/// </summary>
		public override GetLeaderboardEntriesMessage GetLeaderboardEntries(string leaderboardName, List<string> ownerIds, EntityType type, GetLeaderboardEntriesMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				GetLeaderboardEntriesMessage message = new GetLeaderboardEntriesMessage(leaderboardName, ownerIds, type);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
		
		/// <summary>
		/// Removes the entry of one owner from the named leaderboard, using the same dispatch and
		/// logging as the other request methods.
		/// </summary>
		public override RemoveLeaderboardEntryMessage RemoveLeaderboardEntry(string leaderboardName, string ownerId, RemoveLeaderboardEntryMessage.OnResponse deleg, float? timeoutInSeconds)
		{
			try
			{
				RemoveLeaderboardEntryMessage message = new RemoveLeaderboardEntryMessage(leaderboardName, ownerId);
				
				if(timeoutInSeconds != null && deleg != null)
				{
					message.Send(deleg, (float)timeoutInSeconds);
				}
				else if(timeoutInSeconds != null)
				{
					message.Send((float)timeoutInSeconds);
				}
				else if(deleg != null)
				{
					message.Send(deleg);
				}
				else
				{
					message.Send();
				}
				
				return message;
			}
			catch(Exception e)
			{
				GluonClient.Instance.ExceptionDetailsToErrorLog(e, Environment.StackTrace);
				return null;
			}
		}
	}
}
