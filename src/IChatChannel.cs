/*
 * One chat channel as the chat screens see it: a room (GroupChat, world or guild) or the private
 * messages (WhisperChat). ChatMessage is one line of it, from a room or a private notification.
 */
using System;
using System.Collections.Generic;
using zenmetor.Telbeto;

public abstract class IChatChannel
{
	public enum ENUM_CHAT_CHANNEL
	{
		CHANNEL_WORLD,
		CHANNEL_GUILD,
		CHANNEL_PRIVATE,
	}

	public const int MAX_MESSAGE_COUNT = 100;

	protected string _channelId;
	protected ENUM_CHAT_CHANNEL _type;

	public bool IsCooldownEnable { get; set; }
	public bool IsCooldowning { get; protected set; }

	public string ChannelId
	{
		get { return _channelId; }
	}

	public ENUM_CHAT_CHANNEL ChannelType
	{
		get { return _type; }
	}

	public abstract void Join();
	public abstract void SendMessage(string message);
	public abstract void Reset();
	public abstract void Leave();
	public abstract void SortMessagesByStamptime();
	public abstract ChatMessage GetLatestMessage();
	public abstract List<ChatMessage> GetMessages();
	public abstract void SetNewMessageFlag(bool hasNew);
	public abstract bool HasNewMessage();
	public abstract void Update();
}

public class ChatMessage
{
	public PlayerInfo sender;
	public string message;
	public DateTime timestamp;

	public ChatMessage(ReceiveRoomMessageNotification notification)
	{
		sender = notification.fromPlayerInfo;
		message = notification.message;
		timestamp = notification.timestamp;
	}

	public ChatMessage(ReceivePrivateMessageNotification notification)
	{
		sender = notification.fromPlayerInfo;
		message = notification.message;
		timestamp = notification.timestamp;
	}

	public override string ToString()
	{
		return (sender != null ? sender.nickName : string.Empty) + ": " + message;
	}
}
