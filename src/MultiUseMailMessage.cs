/*
 * Wraps a server mail message with a display type and a flag that decides whether the inbox lists
 * it. The copying constructor picks the type from the first tag. It runs an operation mail at
 * once, which may update guild state and switch screens, and then asks the server to delete that
 * mail. It also records tournament mail ids in PlayerPrefs. GetBaseMessage turns a wrapped message
 * back into the object its type calls for.
 */
using zenmetor.Telbeto;
using Zenmetor.Utils;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


	public class MultiUseMailMessage : MailMessage
	{
		public const string TAG_GIFT = "SystemGift";
		public const string TAG_TOURNAMENT = "Tournament";
		public const string TAG_COMMON = "common";
		public const string TAG_SYSTEM_OP = "system_op";

		public const string OP_REMOVE_FROM_GUILD = "leave_guild";
		public const string OP_IAP = "op_iap";


		/// <summary>
		/// Static, so all instances share it; Mailbox raises it only while it builds messages from
		/// page responses.
		/// </summary>
		public static bool _isInit;

		/// <summary>
		/// Mailbox lists and counts a message only when this is true.
		/// </summary>
		public bool _shouldShow = false;

		public enum MessageType
		{
			/// <summary>
			/// Each member is its own bit, starting at 2.
			/// </summary>
			PLAYER_MESSAGE = 1 << 1, //2
			SYSTEM_MESSAGE = 1 << 2, //4
			FRIEND_INVITE = 1 << 3, //8
			GUILD_JOIN_APPROVE = 1 << 4, //16
			GUILD_JOIN_REJECT = 1 << 5, //32
			GUILD_FIRE = 1 << 6, //64
			GUILD_INVITE = 1 << 7, //128
			MAIL_ALL = 1 << 8, // 256
			MAIL_UNREAD = 1 << 9, // 512
			SYSTEM_GIFT = 1 << 10, // 1024
			SYSTEM_OP =  1 << 11, // 2048
			COMMON_MAIL = 1 << 12, // 4096
			TOURNAMENT_GIFT = 1 << 13, // 8192
			GUILD_APPLICATION = 1 << 14, // 16384
			GUILD_APPLICATION_ACCEPTED = 1 << 15, // 32768
			GUILD_APPLICATION_REJECTED = 1 << 16, // 65536
		}


		public MessageType messageType;
		
		public MultiUseMailMessage(MailMessage mm)
		{
			id = mm.id;
			body = mm.body;
			subject = mm.subject;
			tags = mm.tags;

			if(mm.tags != null && mm.tags.Count > 0)
			{
				// Only the first tag picks the type; the later tags are still checked below for
				// the operation and tournament markers.
				messageType = GetMessageTypeFromTag(mm.tags[0]);
			}
			else
			{
				messageType = MessageType.PLAYER_MESSAGE;
			}

			createDate = mm.createDate;
			isRead = mm.isRead;
			toPlayerInfo = mm.toPlayerInfo;
			fromPlayerInfo = mm.fromPlayerInfo;

			// Every message built from a server message is shown, but an operation mail, which is acted on.
			_shouldShow = true;
			// Contains looks at every tag, so an operation marker in any position hides the
			// message, whatever its type.
			if(mm.tags != null && mm.tags.Contains(TAG_SYSTEM_OP)) handleSystemOp();

			if(mm.tags != null && mm.tags.Contains(TAG_TOURNAMENT))
			{
				// The id is stored as a key only once; later copies of the same mail find the key
				// and skip the write.
				if(!PlayerPrefs.HasKey(mm.id)) {
					PlayerPrefs.SetString(mm.id,"1");
					PlayerPrefs.Save();
				}
			}
		}
		
		public MultiUseMailMessage(string id, PlayerInfo fromPlayerInfo, PlayerInfo toPlayerInfo, string subject, string body, bool isRead, DateTime createDate, List<string> tags) : base(id, fromPlayerInfo, toPlayerInfo, subject, body, isRead, createDate, tags)
		{	
			// Unlike the copying constructor, this one needs a non-null tag list and does not
			// hide, run or record anything, so _shouldShow keeps its false default.
			if (tags.Count == 0)
			{
				messageType = MessageType.PLAYER_MESSAGE;
				return;
			}
			messageType = GetMessageTypeFromTag(tags[0]);
		}

		private static string GROUP_TYPE = "clan";
		
		void handleSystemOp()
		{
			_shouldShow = false;

			// The body must be a JSON object with an "op" entry; that op name picks the action.
			Hashtable inBody = (Hashtable)EW3Json.jsonDecode(body);
			string op = inBody["op"].ToString();

			switch ( op )
			{
			case OP_REMOVE_FROM_GUILD :

				GuildManager.Instance.OnNewLeavedGuild();

				// The screens change only when the guild screen is open; otherwise only the guild
				// state is updated.
				if(UIManager.Instance.CurrentUI == "Guild")
				{
					UIMessageBoxManager.Instance.ShowMessageBox(
						Localization.instance.Get("IDS_REMOVE_FROM_GUILD"),
						Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"),
						MB_TYPE.MB_OK
						);

					UIManager.Instance.CloseUI("Guild");
					UIManager.Instance.OpenUI("TownHome");
				}
				break;
			
			default:
				break;
			}
			
			// Every operation mail, known op or not, is sent to the server for deletion once
			// handled.
			TelbetoManager.Instance.Mailbox.RequestDeleteMail(id);
		}

		MessageType GetMessageTypeFromTag(String s) {
			MessageType t = MessageType.PLAYER_MESSAGE;
			
			switch(s)
			{
				case "Server":
					t = MessageType.SYSTEM_MESSAGE;
					break;
				case "Friend":
					t = MessageType.FRIEND_INVITE;
					break;
				case "gj_approve":
					t = MessageType.GUILD_JOIN_APPROVE;
					break;
				case "gj_reject":
					t = MessageType.GUILD_JOIN_REJECT;
					break;

				// Both guild-removal tags and the operation tag fall through to GUILD_FIRE.
				case "g_fire":

				case "guildDismiss":

				case TAG_SYSTEM_OP:
					t = MessageType.GUILD_FIRE;
					break;
				case "g_invite":
					t = MessageType.GUILD_INVITE;
					break;


				case "GuildApplication":
					t = MessageType.GUILD_APPLICATION;
					break;
				case "GuildApplicationAccepted":
					t = MessageType.GUILD_APPLICATION_ACCEPTED;
					break;
				case "GuildApplicationRejected":
					t = MessageType.GUILD_APPLICATION_REJECTED;
					break;


				case TAG_GIFT:
					t = MessageType.SYSTEM_GIFT;
					break;
				case TAG_TOURNAMENT:
					t = MessageType.TOURNAMENT_GIFT;
					break;
				
				
				// Any tag not listed above, including "common", makes the mail player mail.
				default:
					t = MessageType.PLAYER_MESSAGE;
					break;
			}
			
			
			return t;
		}
		
		
		public object GetBaseMessage() {
			// Player and system mail come back as a plain MailMessage copy. A friend invite comes
			// back as a group invite with the "clan" group type. Any other type returns this
			// wrapper itself.
			switch(messageType) {
				case MessageType.PLAYER_MESSAGE:
					return new MailMessage(id, fromPlayerInfo, toPlayerInfo, subject, body, isRead, createDate, tags);
				case MessageType.SYSTEM_MESSAGE:
					return new MailMessage(id, fromPlayerInfo, toPlayerInfo, subject, body, isRead, createDate, tags);
				case MessageType.FRIEND_INVITE:
					return new ReceivedGroupInvite(id, fromPlayerInfo, body, GROUP_TYPE, createDate);
				default:
					return this;
			}
		}
	}
