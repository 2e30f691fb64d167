/*
 * The town chat bar ("UITownChat"): shows the active channel's messages, newest last, and sends
 * what is typed in its input to that channel. The world, guild and private tabs switch the
 * channel; a private channel is opened on a chosen player (SelectPrivateChannel).
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using zenmetor.Telbeto;

public class UIChatHandler : MonoBehaviour
{
	public static bool _isGuildChat = false;

	public UIInput _inputBox;
	public UILabel _messages;
	public float _hudEventsOffset = 39f;

	private float _baseY;

	void Awake()
	{
		_baseY = transform.localPosition.y;
		_inputBox.eventReceiver = gameObject;
		_inputBox.functionName = "OnSubmit";
	}

	void OnInitialize()
	{
		WhisperChat whisper = (WhisperChat)ChatManager.Instance.GetChatChannel(IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_PRIVATE);
		if (whisper != null)
		{
			whisper._onReceivePrivateMessage = OnNewPeer;
		}
		if (_isGuildChat && ChatManager.Instance.GetChatChannel(IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_GUILD) != null)
		{
			SelectChannel(IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_GUILD);
		}
		Refresh();
	}

	void Update()
	{
		IChatChannel channel = ChatManager.Instance.ActiveChatRoom;
		if (channel != null && channel.HasNewMessage())
		{
			Refresh();
		}
	}

	/// <summary>
	/// Redraws the active channel's messages and marks them read.
	/// </summary>
	void Refresh()
	{
		IChatChannel channel = ChatManager.Instance.ActiveChatRoom;
		if (channel == null || (channel is WhisperChat && ChatManager.Instance.CurrentPeerInfo == null))
		{
			return;
		}
		channel.SortMessagesByStamptime();
		StringBuilder text = new StringBuilder();
		List<ChatMessage> messages = channel.GetMessages();
		if (messages != null)
		{
			foreach (ChatMessage message in messages)
			{
				text.AppendLine(message.ToString());
			}
		}
		_messages.text = text.ToString();
		channel.SetNewMessageFlag(false);
	}

	void OnSubmit(string text)
	{
		IChatChannel channel = ChatManager.Instance.ActiveChatRoom;
		if (channel == null || string.IsNullOrEmpty(text) || (channel is WhisperChat && ChatManager.Instance.CurrentPeerInfo == null))
		{
			return;
		}
		channel.SendMessage(text);
		_inputBox.text = string.Empty;
	}

	void OnWorldChannel()
	{
		SelectChannel(IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_WORLD);
	}

	void OnGuildChannel()
	{
		SelectChannel(IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_GUILD);
	}

	void OnPrivateChannel()
	{
		SelectChannel(IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_PRIVATE);
	}

	void SelectChannel(IChatChannel.ENUM_CHAT_CHANNEL type)
	{
		IChatChannel channel = ChatManager.Instance.GetChatChannel(type);
		if (channel == null)
		{
			return;
		}
		_isGuildChat = type == IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_GUILD;
		ChatManager.Instance.ActiveChatRoom = channel;
		Refresh();
	}

	/// <summary>
	/// A player who was not talked with writes: the private channel talks with them unless it
	/// already has a peer.
	/// </summary>
	void OnNewPeer(PlayerInfo peerInfo)
	{
		if (ChatManager.Instance.CurrentPeerInfo == null)
		{
			ChatManager.Instance.CurrentPeerInfo = peerInfo;
		}
	}

	public void SelectPrivateChannel(PlayerInfo peerInfo)
	{
		ChatManager.Instance.CurrentPeerInfo = peerInfo;
		SelectChannel(IChatChannel.ENUM_CHAT_CHANNEL.CHANNEL_PRIVATE);
	}

	/// <summary>
	/// The event HUD takes the place above the bar: the bar moves up while it shows.
	/// </summary>
	public void SetOffsetForHUDEvents(bool enable)
	{
		Vector3 pos = transform.localPosition;
		pos.y = _baseY + (enable ? _hudEventsOffset : 0f);
		transform.localPosition = pos;
	}

	public static void DisplayLatestMessageInInputbox(IChatChannel channel, UIInput inputBox)
	{
		ChatMessage latest = channel.GetLatestMessage();
		if (latest != null)
		{
			inputBox.defaultText = latest.ToString();
		}
	}
}
