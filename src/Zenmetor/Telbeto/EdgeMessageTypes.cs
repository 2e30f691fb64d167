/*
 * Keeps a two-way lookup between short wire codes and the message classes they stand for, and a
 * fixed-size pool of reusable objects. The static constructor fills two Hashtables once, pairing
 * each EdgeMessageType code with a request, response or notification class. GetTypeByCode turns a
 * received code into a class, GetCodeByType goes the other way for outgoing messages, and hasCode
 * lets callers test a code before looking it up. Both tables are shared static state that AddType
 * always writes together. FixedObjectPool preallocates its objects up front and hands them out and
 * takes them back in last-in, first-out order under a lock.
 */
using UnityEngine;
using System.Collections;

using System;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Net.Sockets;

using crypto = System.Security.Cryptography;
using LZ4Sharp;

namespace zenmetor.Telbeto
{
	/// <summary>
	/// Every member that carries data is static, so all callers share one registry for the life of
	/// the application domain.
	/// </summary>
	public class EdgeMessageTypes
	{
		/// <summary>
		/// Keys are EdgeMessageType instances. A lookup with a separately constructed code built
		/// from the same string finds the entry only if EdgeMessageType overrides Equals and
		/// GetHashCode.
		/// </summary>
		private static Hashtable codeToType;
		/// <summary>
		/// Reverse map from message class to its code, used when a message must be stamped with its
		/// code. A type registered under two codes keeps only the code from the later AddType call.
		/// </summary>
		private static Hashtable typeToCode;
		
		/// <summary>
		/// The public constructor is empty because no instance state exists, so an instance gives
		/// no access beyond what the static members offer.
		/// </summary>
		public EdgeMessageTypes ()
		{
		}
		/// <summary>
		/// The runtime runs this once, before the first use of any static member, so every lookup
		/// sees the complete table. If any AddType call here throws, for example on a repeated
		/// code, the failure surfaces as a TypeInitializationException and every later use of the
		/// class fails too.
		/// </summary>
		static EdgeMessageTypes()
		{
			// Both tables must exist before the first AddType call below, because AddType reads
			// codeToType straight away and would throw NullReferenceException on a null table.
			codeToType = new Hashtable();
			typeToCode = new Hashtable();

			// Most entries come in request/response pairs, but each line is an independent
			// mapping. Adding a new message means adding one line per class with a code not
			// already used here, or AddType throws.
			AddType(new EdgeMessageType("aprq"), typeof(AuthenticatePlayerRequest));
			AddType(new EdgeMessageType("aprp"), typeof(AuthenticatePlayerResponse));
			AddType(new EdgeMessageType("cprq"), typeof(CreatePlayerRequest));
			AddType(new EdgeMessageType("cprp"), typeof(CreatePlayerResponse));
			AddType(new EdgeMessageType("afpq"), typeof(AuthenticateFacebookPlayerRequest));
			AddType(new EdgeMessageType("afpp"), typeof(AuthenticateFacebookPlayerResponse));
			AddType(new EdgeMessageType("rfpq"), typeof(RegisterFacebookPlayerRequest));
			AddType(new EdgeMessageType("rfpp"), typeof(RegisterFacebookPlayerResponse));
			AddType(new EdgeMessageType("aepq"), typeof(AuthenticateEmailPlayerRequest));
			AddType(new EdgeMessageType("aepp"), typeof(AuthenticateEmailPlayerResponse));
			AddType(new EdgeMessageType("aspq"), typeof(AuthenticateSessionRequest));
			AddType(new EdgeMessageType("aspp"), typeof(AuthenticateSessionResponse));
			AddType(new EdgeMessageType("repq"), typeof(RegisterEmailPlayerRequest));
			AddType(new EdgeMessageType("repp"), typeof(RegisterEmailPlayerResponse));
			AddType(new EdgeMessageType("fprq"), typeof(ForgotEmailPasswordRequest));
			AddType(new EdgeMessageType("fprp"), typeof(ForgotEmailPasswordResponse));
			AddType(new EdgeMessageType("uprq"), typeof(UpdateEmailPasswordRequest));
			AddType(new EdgeMessageType("uprp"), typeof(UpdateEmailPasswordResponse));
			// These four types are registered singly with no request or response partner in this
			// list.
			AddType(new EdgeMessageType("ssa"), typeof(ServiceAttached));
			AddType(new EdgeMessageType("snot"), typeof(SessionNotification));
			AddType(new EdgeMessageType("usau"), typeof(PlayerAuthorized));
			AddType(new EdgeMessageType("deth"), typeof(DisconnectionNotification));
			AddType(new EdgeMessageType("aapq"), typeof(AssociateEmailToAdditionalPlayerRequest));
			AddType(new EdgeMessageType("aapp"), typeof(AssociateEmailToAdditionalPlayerResponse));
			AddType(new EdgeMessageType("abpq"), typeof(AssociateFacebookToAdditionalPlayerRequest));
			AddType(new EdgeMessageType("abpp"), typeof(AssociateFacebookToAdditionalPlayerResponse));
			AddType(new EdgeMessageType("timr"), typeof(GetCurrentUTCTimeRequest));
			AddType(new EdgeMessageType("timp"), typeof(GetCurrentUTCTimeResponse));
			AddType(new EdgeMessageType("gnsq"), typeof(NewSessionRequest));
			AddType(new EdgeMessageType("gnsp"), typeof(NewSessionResponse));
			AddType(new EdgeMessageType("pubq"), typeof(GetPublicKeyRequest));
			AddType(new EdgeMessageType("pubr"), typeof(GetPublicKeyResponse));
			AddType(new EdgeMessageType("sasq"), typeof(SetAttributesRequest));
			AddType(new EdgeMessageType("sasp"), typeof(SetAttributesResponse));
			AddType(new EdgeMessageType("safq"), typeof(SetAttributesForPlayersRequest));
			AddType(new EdgeMessageType("safp"), typeof(SetAttributesForPlayersResponse));
			AddType(new EdgeMessageType("gsrq"), typeof(GetAttributesRequest));
			AddType(new EdgeMessageType("gsrp"), typeof(GetAttributesResponse));
			AddType(new EdgeMessageType("daar"), typeof(DeleteAllAttributesRequest));
			AddType(new EdgeMessageType("daap"), typeof(DeleteAllAttributesResponse));
			AddType(new EdgeMessageType("datr"), typeof(DeleteAttributesRequest));
			AddType(new EdgeMessageType("datp"), typeof(DeleteAttributesResponse));
			AddType(new EdgeMessageType("gaar"), typeof(GetAllAttributesRequest));
			AddType(new EdgeMessageType("gaap"), typeof(GetAllAttributesResponse));
			AddType(new EdgeMessageType("gasq"), typeof(GetAttributesForPlayersRequest));
			AddType(new EdgeMessageType("gasp"), typeof(GetAttributesForPlayersResponse));
			AddType(new EdgeMessageType("curq"), typeof(CheckNickNameRequest));
			AddType(new EdgeMessageType("curp"), typeof(CheckNickNameResponse));
			AddType(new EdgeMessageType("scsq"), typeof(SetCurrenciesRequest));
			AddType(new EdgeMessageType("scsr"), typeof(SetCurrenciesResponse));
			AddType(new EdgeMessageType("gxrq"), typeof(GetCurrenciesRequest));
			AddType(new EdgeMessageType("gxrp"), typeof(GetCurrenciesResponse));
			AddType(new EdgeMessageType("acrq"), typeof(ApplyCurrencyDeltaRequest));
			AddType(new EdgeMessageType("acrp"), typeof(ApplyCurrencyDeltaResponse));
			AddType(new EdgeMessageType("cwrq"), typeof(CreateWalletReceiptRequest));
			AddType(new EdgeMessageType("cwrp"), typeof(CreateWalletReceiptResponse));
			AddType(new EdgeMessageType("viaq"), typeof(ValidateInAppPurchaseRequest));
			AddType(new EdgeMessageType("viar"), typeof(ValidateInAppPurchaseResponse));
			AddType(new EdgeMessageType("ciaq"), typeof(ConsumeInAppPurchaseRequest));
			AddType(new EdgeMessageType("ciar"), typeof(ConsumeInAppPurchaseResponse));
			AddType(new EdgeMessageType("cpnq"), typeof(ChangeNickNameRequest));
			AddType(new EdgeMessageType("cpnr"), typeof(ChangeNickNameResponse));
			AddType(new EdgeMessageType("psrq"), typeof(SearchForPlayersRequest));
			AddType(new EdgeMessageType("psrp"), typeof(SearchForPlayersResponse));
			AddType(new EdgeMessageType("gpoq"), typeof(GetPlayersOnlineRequest));
			AddType(new EdgeMessageType("gpop"), typeof(GetPlayersOnlineResponse));
			AddType(new EdgeMessageType("ruaq"), typeof(RegisterPushNotificationTokenRequest));
			AddType(new EdgeMessageType("ruap"), typeof(RegisterPushNotificationTokenResponse));
			AddType(new EdgeMessageType("uapq"), typeof(SendIOSPlayerPushNotificationRequest));
			AddType(new EdgeMessageType("uapp"), typeof(SendIOSPlayerPushNotificationResponse));
			AddType(new EdgeMessageType("uaaq"), typeof(SendAndroidPlayerPushNotificationRequest));
			AddType(new EdgeMessageType("uaap"), typeof(SendAndroidPlayerPushNotificationResponse));
			AddType(new EdgeMessageType("papq"), typeof(SendPlayerPushNotificationRequest));
			AddType(new EdgeMessageType("papp"), typeof(SendPlayerPushNotificationResponse));
			AddType(new EdgeMessageType("smmg"), typeof(SendMailRequest));
			// Codes are not fixed-length. This one has two characters, while others have three or
			// four, so code handling must not assume a set width.
			AddType(new EdgeMessageType("ms"), typeof(SendMailResponse));
			AddType(new EdgeMessageType("gmmg"), typeof(GetMailRequest));
			AddType(new EdgeMessageType("mmpg"), typeof(GetMailResponse));
			AddType(new EdgeMessageType("dmmg"), typeof(DeleteMailRequest));
			AddType(new EdgeMessageType("md"), typeof(DeleteMailResponse));
			AddType(new EdgeMessageType("mmmr"), typeof(MarkMailAsReadRequest));
			AddType(new EdgeMessageType("mmar"), typeof(MarkMailAsReadResponse));
			// Another unpaired type, registered alone like the other notifications.
			AddType(new EdgeMessageType("nmn"), typeof(MailMessageNotification));
			AddType(new EdgeMessageType("gisq"), typeof(GetInboxStatusRequest));
			AddType(new EdgeMessageType("gisp"), typeof(GetInboxStatusResponse));
			AddType(new EdgeMessageType("gsmq"), typeof(GetSentMailMessagesRequest));
			AddType(new EdgeMessageType("gsmp"), typeof(GetSentMailMessagesResponse));
			AddType(new EdgeMessageType("mmrq"), typeof(MarkMailMessagesAsReadRequest));
			AddType(new EdgeMessageType("mmrp"), typeof(MarkMailMessagesAsReadResponse));
			AddType(new EdgeMessageType("drmq"), typeof(DeleteReadMailMessagesRequest));
			AddType(new EdgeMessageType("drmp"), typeof(DeleteReadMailMessagesResponse));
			AddType(new EdgeMessageType("gmiq"), typeof(GetMailMessageByIdRequest));
			AddType(new EdgeMessageType("gmip"), typeof(GetMailMessageByIdResponse));
			// A room request and its response can share the same base code, with the response
			// adding one character, rather than following the request/response suffix pattern used
			// elsewhere.
			AddType(new EdgeMessageType("jrm"), typeof(JoinRoomRequest));
			AddType(new EdgeMessageType("jrmx"), typeof(JoinRoomResponse));
			AddType(new EdgeMessageType("lrm"), typeof(LeaveRoomRequest));
			AddType(new EdgeMessageType("lrmx"), typeof(LeaveRoomResponse));
			AddType(new EdgeMessageType("rpmg"), typeof(ReceivePrivateMessageNotification));
			AddType(new EdgeMessageType("rrmg"), typeof(ReceiveRoomMessageNotification));
			// Within this group the two requests are registered before their two responses.
			// Registration order has no effect, because each call stores an independent key.
			AddType(new EdgeMessageType("spmg"), typeof(SendPrivateMessageRequest));
			AddType(new EdgeMessageType("srmg"), typeof(SendRoomMessageRequest));
			AddType(new EdgeMessageType("spmq"), typeof(SendPrivateMessageResponse));
			AddType(new EdgeMessageType("srmq"), typeof(SendRoomMessageResponse));
			// A two-character code with no partner type in this list.
			AddType(new EdgeMessageType("um"), typeof(PlayerMutedNotification));
			AddType(new EdgeMessageType("gjrq"), typeof(GetJoinedRoomsRequest));
			AddType(new EdgeMessageType("gjrp"), typeof(GetJoinedRoomsResponse));
			AddType(new EdgeMessageType("gurq"), typeof(GetPlayersInRoomRequest));
			AddType(new EdgeMessageType("gurp"), typeof(GetPlayersInRoomResponse));
			AddType(new EdgeMessageType("adlq"), typeof(ApplyDeltaToLeaderboardEntryRequest));
			AddType(new EdgeMessageType("adlp"), typeof(ApplyDeltaToLeaderboardEntryResponse));
			AddType(new EdgeMessageType("glrq"), typeof(GetLeaderboardEntriesByRankRangeRequest));
			AddType(new EdgeMessageType("glrp"), typeof(GetLeaderboardEntriesByRankRangeResponse));
			AddType(new EdgeMessageType("glsq"), typeof(GetLeaderboardEntriesByScoreRangeRequest));
			AddType(new EdgeMessageType("glsp"), typeof(GetLeaderboardEntriesByScoreRangeResponse));
			AddType(new EdgeMessageType("glxq"), typeof(GetLeaderboardEntriesRequest));
			AddType(new EdgeMessageType("glxp"), typeof(GetLeaderboardEntriesResponse));
			AddType(new EdgeMessageType("sleq"), typeof(SetLeaderboardEntryRequest));
			AddType(new EdgeMessageType("slep"), typeof(SetLeaderboardEntryResponse));
			AddType(new EdgeMessageType("slxq"), typeof(SetLeaderboardEntryAsAccumulationRequest));
			AddType(new EdgeMessageType("slxp"), typeof(SetLeaderboardEntryAsAccumulationResponse));
			AddType(new EdgeMessageType("rleq"), typeof(RemoveLeaderboardEntryRequest));
			AddType(new EdgeMessageType("rlep"), typeof(RemoveLeaderboardEntryResponse));
			AddType(new EdgeMessageType("slsq"), typeof(SetLeaderboardEntriesRequest));
			AddType(new EdgeMessageType("slsp"), typeof(SetLeaderboardEntriesResponse));
			AddType(new EdgeMessageType("wlrq"), typeof(GetPlayersWhoLockedMeRequest));
			AddType(new EdgeMessageType("wlrp"), typeof(GetPlayersWhoLockedMeResponse));
			AddType(new EdgeMessageType("larq"), typeof(LockAndGetAttributesRequest));
			AddType(new EdgeMessageType("larp"), typeof(LockAndGetAttributesResponse));
			AddType(new EdgeMessageType("surq"), typeof(SetAttributesAndUnlockRequest));
			AddType(new EdgeMessageType("surp"), typeof(SetAttributesAndUnlockResponse));
			AddType(new EdgeMessageType("smsq"), typeof(SetMatchmakingScoresRequest));
			AddType(new EdgeMessageType("smsp"), typeof(SetMatchmakingScoresResponse));
			AddType(new EdgeMessageType("smiq"), typeof(SetMatchmakingPlayersInactiveRequest));
			AddType(new EdgeMessageType("smip"), typeof(SetMatchmakingPlayersInactiveResponse));
			AddType(new EdgeMessageType("smaq"), typeof(SetMatchmakingPlayersActiveRequest));
			AddType(new EdgeMessageType("smap"), typeof(SetMatchmakingPlayersActiveResponse));
			AddType(new EdgeMessageType("adsq"), typeof(ApplyDeltaToMatchmakingScoresRequest));
			AddType(new EdgeMessageType("adsp"), typeof(ApplyDeltaToMatchmakingScoresResponse));
			AddType(new EdgeMessageType("grmq"), typeof(GetMatchesByScoreRangeRequest));
			AddType(new EdgeMessageType("grmp"), typeof(GetMatchesByScoreRangeResponse));
			// These three group notifications are registered without matching requests.
			AddType(new EdgeMessageType("gmmn"), typeof(GroupMembershipModifiedNotification));
			AddType(new EdgeMessageType("gsmn"), typeof(GroupStateModifiedNotification));
			AddType(new EdgeMessageType("grin"), typeof(GroupInviteNotification));
			AddType(new EdgeMessageType("cgrq"), typeof(CreateGroupRequest));
			AddType(new EdgeMessageType("cgrp"), typeof(CreateGroupResponse));
			AddType(new EdgeMessageType("dgrq"), typeof(DeleteGroupRequest));
			AddType(new EdgeMessageType("dgrp"), typeof(DeleteGroupResponse));
			AddType(new EdgeMessageType("lgpq"), typeof(LeaveGroupRequest));
			AddType(new EdgeMessageType("lgpp"), typeof(LeaveGroupResponse));
			AddType(new EdgeMessageType("ajiq"), typeof(AcceptJoinGroupInviteRequest));
			AddType(new EdgeMessageType("ajip"), typeof(AcceptJoinGroupInviteResponse));
			AddType(new EdgeMessageType("djiq"), typeof(DeleteJoinGroupInviteRequest));
			AddType(new EdgeMessageType("djip"), typeof(DeleteJoinGroupInviteResponse));
			AddType(new EdgeMessageType("sjiq"), typeof(SendJoinGroupInviteRequest));
			AddType(new EdgeMessageType("sjip"), typeof(SendJoinGroupInviteResponse));
			AddType(new EdgeMessageType("ggmq"), typeof(GetMyGroupMembersRequest));
			AddType(new EdgeMessageType("ggmp"), typeof(GetMyGroupMembersResponse));
			AddType(new EdgeMessageType("gmgq"), typeof(GetMyGroupsRequest));
			AddType(new EdgeMessageType("gmgp"), typeof(GetMyGroupsResponse));
			AddType(new EdgeMessageType("griq"), typeof(GetMyReceivedGroupInvitesRequest));
			AddType(new EdgeMessageType("grip"), typeof(GetMyReceivedGroupInvitesResponse));
			AddType(new EdgeMessageType("gsiq"), typeof(GetMySentGroupInvitesRequest));
			AddType(new EdgeMessageType("gsip"), typeof(GetMySentGroupInvitesResponse));
			AddType(new EdgeMessageType("ajrq"), typeof(ApproveJoinGroupRequestRequest));
			AddType(new EdgeMessageType("ajrp"), typeof(ApproveJoinGroupRequestResponse));
			AddType(new EdgeMessageType("djrq"), typeof(DeleteJoinGroupRequestRequest));
			AddType(new EdgeMessageType("djrp"), typeof(DeleteJoinGroupRequestResponse));
			AddType(new EdgeMessageType("sjrq"), typeof(SendJoinGroupRequestRequest));
			AddType(new EdgeMessageType("sjrp"), typeof(SendJoinGroupRequestResponse));
			AddType(new EdgeMessageType("rjrq"), typeof(GetReceivedJoinGroupRequestsRequest));
			AddType(new EdgeMessageType("rjrp"), typeof(GetReceivedJoinGroupRequestsResponse));
			AddType(new EdgeMessageType("xjrq"), typeof(GetSentJoinGroupRequestsRequest));
			AddType(new EdgeMessageType("xjrp"), typeof(GetSentJoinGroupRequestsResponse));
			AddType(new EdgeMessageType("sgsq"), typeof(SetGroupStatusRequest));
			AddType(new EdgeMessageType("sgsp"), typeof(SetGroupStatusResponse));
			AddType(new EdgeMessageType("ggsq"), typeof(GetGroupStatusRequest));
			AddType(new EdgeMessageType("ggsp"), typeof(GetGroupStatusResponse));
			AddType(new EdgeMessageType("sgxq"), typeof(SetGroupAttributesRequest));
			AddType(new EdgeMessageType("sgxp"), typeof(SetGroupAttributesResponse));
			AddType(new EdgeMessageType("sgaq"), typeof(SetGroupAttributesForGroupsRequest));
			AddType(new EdgeMessageType("sgap"), typeof(SetGroupAttributesForGroupsResponse));
			AddType(new EdgeMessageType("ggxq"), typeof(GetGroupAttributesRequest));
			AddType(new EdgeMessageType("ggxp"), typeof(GetGroupAttributesResponse));
			AddType(new EdgeMessageType("gxxq"), typeof(GetGroupsAttributesRequest));
			AddType(new EdgeMessageType("gxxp"), typeof(GetGroupsAttributesResponse));
			AddType(new EdgeMessageType("dagq"), typeof(DeleteAllGroupAttributesRequest));
			AddType(new EdgeMessageType("dagp"), typeof(DeleteAllGroupAttributesResponse));
			AddType(new EdgeMessageType("dgxq"), typeof(DeleteGroupAttributesRequest));
			AddType(new EdgeMessageType("dgxp"), typeof(DeleteGroupAttributesResponse));
			AddType(new EdgeMessageType("gagq"), typeof(GetAllGroupAttributesRequest));
			AddType(new EdgeMessageType("gagp"), typeof(GetAllGroupAttributesResponse));
			AddType(new EdgeMessageType("gadq"), typeof(ApplyDeltaToGroupAttributeRequest));
			AddType(new EdgeMessageType("gadp"), typeof(ApplyDeltaToGroupAttributeResponse));
			AddType(new EdgeMessageType("sfgq"), typeof(SearchForGroupsRequest));
			AddType(new EdgeMessageType("sfgp"), typeof(SearchForGroupsResponse));
			AddType(new EdgeMessageType("grgq"), typeof(GetRandomGroupsRequest));
			AddType(new EdgeMessageType("grgp"), typeof(GetRandomGroupsResponse));
			AddType(new EdgeMessageType("rpgq"), typeof(RemovePlayerFromGroupRequest));
			AddType(new EdgeMessageType("rpgp"), typeof(RemovePlayerFromGroupResponse));
			AddType(new EdgeMessageType("cgoq"), typeof(ChangeGroupOwnerRequest));
			AddType(new EdgeMessageType("cgop"), typeof(ChangeGroupOwnerResponse));
			AddType(new EdgeMessageType("cgnq"), typeof(CheckGroupNameRequest));
			AddType(new EdgeMessageType("cgnp"), typeof(CheckGroupNameResponse));
			AddType(new EdgeMessageType("cgxq"), typeof(ChangeGroupNameRequest));
			AddType(new EdgeMessageType("cgxp"), typeof(ChangeGroupNameResponse));
			AddType(new EdgeMessageType("smpq"), typeof(SetMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("smpp"), typeof(SetMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("sgpq"), typeof(SetGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("sgpp"), typeof(SetGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("gmpq"), typeof(GetMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("gmpp"), typeof(GetMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("ggpq"), typeof(GetGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("ggpp"), typeof(GetGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("gamq"), typeof(GetAllMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("gamp"), typeof(GetAllMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("galq"), typeof(GetAllGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("galp"), typeof(GetAllGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("dmpq"), typeof(DeleteMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("dmpp"), typeof(DeleteMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("dgpq"), typeof(DeleteGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("dgpp"), typeof(DeleteGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("dpaq"), typeof(DeleteGroupMemberAttributesForAllMembersRequest));
			AddType(new EdgeMessageType("dpap"), typeof(DeleteGroupMemberAttributesForAllMembersResponse));
			AddType(new EdgeMessageType("damq"), typeof(DeleteAllMyGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("damp"), typeof(DeleteAllMyGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("dapq"), typeof(DeleteAllGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("dapp"), typeof(DeleteAllGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("pgmq"), typeof(GetPaginatedGroupMemberAttributesRequest));
			AddType(new EdgeMessageType("pgmr"), typeof(GetPaginatedGroupMemberAttributesResponse));
			AddType(new EdgeMessageType("gmaq"), typeof(GetGroupMemberAttributesForPlayersRequest));
			AddType(new EdgeMessageType("gmar"), typeof(GetGroupMemberAttributesForPlayersResponse));
			AddType(new EdgeMessageType("sgrq"), typeof(SubscribeToGroupNotificationsRequest));
			AddType(new EdgeMessageType("sgrp"), typeof(SubscribeToGroupNotificationsResponse));
			AddType(new EdgeMessageType("ugrq"), typeof(UnsubscribeFromGroupNotificationsRequest));
			AddType(new EdgeMessageType("ugrp"), typeof(UnsubscribeFromGroupNotificationsResponse));
			// Registered as a single type, like the other notifications, with no response entry
			// after it.
			AddType(new EdgeMessageType("garq"), typeof(GroupAttributesModifiedNotification));
			AddType(new EdgeMessageType("gpnq"), typeof(SendGroupPushNotificationRequest));
			AddType(new EdgeMessageType("gpnp"), typeof(SendGroupPushNotificationResponse));
			AddType(new EdgeMessageType("gmdq"), typeof(GetGroupsMetaDataRequest));
			AddType(new EdgeMessageType("gmdr"), typeof(GetGroupsMetaDataResponse));
			AddType(new EdgeMessageType("gaiq"), typeof(GetGroupsAttributesByIdRequest));
			AddType(new EdgeMessageType("gair"), typeof(GetGroupsAttributesByIdResponse));
			AddType(new EdgeMessageType("mgmq"), typeof(GetMyGroupsMetaDataRequest));
			AddType(new EdgeMessageType("mgmr"), typeof(GetMyGroupsMetaDataResponse));
			AddType(new EdgeMessageType("rgjq"), typeof(RemoveAllPendingGroupJoinRequest));
			AddType(new EdgeMessageType("rgjp"), typeof(RemoveAllPendingGroupJoinResponse));
			AddType(new EdgeMessageType("rgiq"), typeof(RemoveAllReceivedGroupInvitesRequest));
			AddType(new EdgeMessageType("rgip"), typeof(RemoveAllReceivedGroupInvitesResponse));
			// The custom game server entries are a request, a response and a notification in three
			// consecutive lines.
			AddType(new EdgeMessageType("cgsq"), typeof(CustomGameServerMessageRequest));
			AddType(new EdgeMessageType("cgsp"), typeof(CustomGameServerMessageResponse));
			AddType(new EdgeMessageType("cgnc"), typeof(CustomGameServerNotification));
			AddType(new EdgeMessageType("ddiq"), typeof(DeleteDocumentByIdRequest));
			AddType(new EdgeMessageType("ddip"), typeof(DeleteDocumentByIdResponse));
			AddType(new EdgeMessageType("ddq"), typeof(DeleteDocumentsRequest));
			AddType(new EdgeMessageType("ddp"), typeof(DeleteDocumentsResponse));
			AddType(new EdgeMessageType("gdiq"), typeof(GetDocumentByIdRequest));
			AddType(new EdgeMessageType("gdip"), typeof(GetDocumentByIdResponse));
			AddType(new EdgeMessageType("gdq"), typeof(GetDocumentsRequest));
			AddType(new EdgeMessageType("gdp"), typeof(GetDocumentsResponse));
			AddType(new EdgeMessageType("sdq"), typeof(SetDocumentRequest));
			AddType(new EdgeMessageType("sdp"), typeof(SetDocumentResponse));
			AddType(new EdgeMessageType("sdiq"), typeof(SetDocumentByIdRequest));
			AddType(new EdgeMessageType("sdip"), typeof(SetDocumentByIdResponse));
			// The claim operations come as separate begin, commit and rollback request/response
			// pairs, each with its own code, interleaved with the add and get queued-item pairs.
			AddType(new EdgeMessageType("ecbq"), typeof(ClaimQueuedItemsBeginRequest));
			AddType(new EdgeMessageType("ecbp"), typeof(ClaimQueuedItemsBeginResponse));
			AddType(new EdgeMessageType("eaiq"), typeof(AddQueuedItemsRequest));
			AddType(new EdgeMessageType("eaip"), typeof(AddQueuedItemsResponse));
			AddType(new EdgeMessageType("ecrq"), typeof(ClaimQueuedItemsRollbackRequest));
			AddType(new EdgeMessageType("ecrp"), typeof(ClaimQueuedItemsRollbackResponse));
			AddType(new EdgeMessageType("egiq"), typeof(GetQueuedItemsRequest));
			AddType(new EdgeMessageType("egip"), typeof(GetQueuedItemsResponse));
			AddType(new EdgeMessageType("eccq"), typeof(ClaimQueuedItemsCommitRequest));
			AddType(new EdgeMessageType("eccp"), typeof(ClaimQueuedItemsCommitResponse));
			AddType(new EdgeMessageType("gctq"), typeof(GetCatalogRequest));
			AddType(new EdgeMessageType("gctp"), typeof(GetCatalogResponse));
			AddType(new EdgeMessageType("gceq"), typeof(GetCalendarEventRequest));
			AddType(new EdgeMessageType("gcep"), typeof(GetCalendarEventResponse));
			AddType(new EdgeMessageType("gcsq"), typeof(GetCalendarEventsRequest));
			AddType(new EdgeMessageType("gcsp"), typeof(GetCalendarEventsResponse));
			AddType(new EdgeMessageType("crsq"), typeof(GetCalendarEventSummariesRequest));
			AddType(new EdgeMessageType("crsp"), typeof(GetCalendarEventSummariesResponse));
			AddType(new EdgeMessageType("csrq"), typeof(GetCalendarEventSummaryRequest));
			AddType(new EdgeMessageType("csrp"), typeof(GetCalendarEventSummaryResponse));
			// Registered last and on its own, with no matching request type.
			AddType(new EdgeMessageType("ersp"), typeof(ErrorResponse));
		}

		/// <summary>
		/// Public, so code outside this class can extend the registry at runtime. It guards only
		/// against a repeated code. A repeated type is accepted and replaces that type's entry in
		/// typeToCode.
		/// </summary>
		public static void AddType(EdgeMessageType code, System.Type type)
		{			
			// Duplicate detection relies on the Hashtable key equality of EdgeMessageType, so two
			// separately created codes with the same string collide only if that type defines
			// value equality.
			if (codeToType.ContainsKey(code))
			{
				// The exception message carries the code's string value so the clashing
				// registration can be found.
				throw new TelbetoException("Code already exists: " + code.GetStringValue());
			}
			
			// Both tables are written in the same call, so after a successful AddType each code
			// resolves to its type and the type resolves back to a code.
			codeToType[code] = type;
			typeToCode[type] = code;
		}
		
		/// <summary>
		/// The Hashtable indexer yields null for a missing key, and the cast passes null through,
		/// so an unregistered code returns null instead of throwing. Callers either check hasCode
		/// first or handle a null result.
		/// </summary>
		public static Type GetTypeByCode(EdgeMessageType code)
		{
			return (System.Type)codeToType[code];
		}
		/// <summary>
		/// For an unregistered type the indexer yields null. The cast then gives null if
		/// EdgeMessageType is a class, but would throw if it were a struct.
		/// </summary>
		public static EdgeMessageType GetCodeByType(Type type)
		{
			return (EdgeMessageType)typeToCode[type];
		}
		/// <summary>
		/// Only codeToType is consulted, so a type added under several codes still reports each of
		/// those codes as present.
		/// </summary>
		public static Boolean hasCode(EdgeMessageType code)
		{
			return codeToType.ContainsKey(code);
		}
	}
	
	/// <summary>
	/// A fixed-capacity stack of instances. The new() constraint is what lets the constructor fill
	/// every slot without a factory argument.
	/// </summary>
	public sealed class FixedObjectPool<T> where T : new() {

		/// <summary>
		/// Number of objects currently available. Slots 0 up to position minus one hold them, and
		/// the next one handed out is at position minus one.
		/// </summary>
		private int position;
		/// <summary>
		/// Sized once in the constructor and never grown, so capacity is fixed for the pool's
		/// lifetime.
		/// </summary>
		private T[] objects;

		/// <summary>
		/// A size of zero gives a pool whose first GetObject throws. A negative size throws
		/// OverflowException when the array is created.
		/// </summary>
		public FixedObjectPool(int size) {
			objects = new T[size];
			for (int i = 0; i < objects.Length; i++)
				objects[i] = new T();
			// The pool starts full. With size 3, position is 3 and all three new objects are
			// available.
			position = objects.Length;
		}

		// Prevent from default parameter-free initialization
		private FixedObjectPool() {
		}

		/// <summary>
		/// Hands out the most recently stored object. With size 3, the first call moves position
		/// from 3 to 2 and returns objects[2], and the next call returns objects[1].
		/// </summary>
		public T GetObject () {
			// Locks on the pool instance itself, so outside code that also locks on this pool
			// contends with GetObject and ReturnObject.
			lock (this) { 
				if (position > 0) {
					// The slot is not cleared after the decrement, so the array keeps a reference
					// to the handed-out object until ReturnObject overwrites that slot.
					return objects[--position];
				}
				// When every object is out, the pool throws instead of allocating a new one, so
				// callers must size it for their peak demand.
				throw new OutOfMemoryException();
			}
		}

		/// <summary>
		/// Pushes back whatever object is passed. Nothing checks that it came from this pool or is
		/// not already stored, so capacity is the only limit.
		/// </summary>
		public void ReturnObject (T obj) {
			lock (this) { 
				// Example: with size 3 and two objects taken, position is 1. Returning one writes
				// objects[1] and moves position to 2.
				if (position < objects.Length) {
					objects[position++] = obj;
				} else {
					// Returning an object to a pool that is already full throws instead of
					// silently dropping the object.
					throw new IndexOutOfRangeException();
				}
			}
		}
	}
}
