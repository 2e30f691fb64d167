/*
 * Tracks one chat room's membership and messages through a small state machine driven by
 * asynchronous service callbacks. Join first asks which rooms the server reports as joined, then
 * either marks this room joined or sends a join request whose success clears the messages and
 * subscribes to room notifications. Incoming notifications for this channel are appended and raise
 * the new-message flag, which callers read and clear. A failed send resets the state and rejoins,
 * and Update must run each frame for the cooldown to expire. ChatManager._roomList is shared
 * across instances as the client-side record of joined room names.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using zenmetor.Telbeto;


/// <summary>
/// Represents a chat room. This class should handle all message sending to and receiving from this room.
/// </summary>
public class GroupChat : IChatChannel
{
	// state of the chat room this user is currently joined in
	private enum ChatRoomState
	{
		CheckingIfAlreadyJoined,
		Joining,
		Joined,
		Leaving,
		Left,
		Error
	}

	/// <summary>
	/// Starts as Left; Leave sends a leave request only when this is Joined.
	/// </summary>
	private ChatRoomState _state;

	/// <summary>
	/// Messages are appended in arrival order; SortMessagesByStamptime orders and trims them.
	/// </summary>
	public List<ChatMessage> _chatMessages;

	public bool _newChatMessage;

	/// <summary>
	/// Time.time of the last accepted send, compared in Update against the configured cooldown.
	/// </summary>
	private float _lastSentTime;


	public GroupChat( string channelId, IChatChannel.ENUM_CHAT_CHANNEL type )
	{
		_channelId = channelId;
		_type = type;
		_state = ChatRoomState.Left;
		
		_chatMessages = new List<ChatMessage>();

		SetNewMessageFlag( false );

		IsCooldownEnable = false;
		IsCooldowning = false;
	}

	public override void Join()
	{
		_state = ChatRoomState.CheckingIfAlreadyJoined;
		Gluon.Instance.GetJoinedRooms( OnGetJoinedRoomsResponse, EW_CONST.GLUON_REQUEST_TIMEOUT );
	}

	private void OnGetJoinedRoomsResponse( GetJoinedRoomsMessage getJoinedRoomsMsg )
	{
		if( getJoinedRoomsMsg.succeeded )
		{
			OnGetJoinedRoomsResponseImpl( getJoinedRoomsMsg.response );
		}
		else
		{
			_state = ChatRoomState.Error;
		}
	}

	private void OnGetJoinedRoomsResponseImpl( GetJoinedRoomsResponse getJoinedRoomsRes )
	{
		if( GluonResponseStatus.SUCCESS == getJoinedRoomsRes.status )
		{
			bool alreadyJoined = false;
			foreach(var room in getJoinedRoomsRes.rooms)
			{
				if (room == _channelId)
				{
					alreadyJoined = true;
					break;
				}
			}
			// The room counts as joined only if both the server list and ChatManager._roomList
			// contain this channel id; a server-only match still goes through JoinRoom.
			if(alreadyJoined)
			{
				alreadyJoined = false;
				foreach(var room in ChatManager._roomList)
				{
					if(room == _channelId)
					{
						alreadyJoined = true;
						break;
					}
				}
			}


			if(alreadyJoined)
			{
				_state = ChatRoomState.Joined;
			}
			else
			{
				_state = ChatRoomState.Joining;
				Gluon.Instance.JoinRoom( this._channelId, OnJoinRoomResponse, EW_CONST.GLUON_REQUEST_TIMEOUT );
			}
		}
		else
		{
			_state = ChatRoomState.Error;
		}
	}

	private void OnJoinRoomResponse( JoinRoomMessage joinRoomMsg )
	{
		if( joinRoomMsg.succeeded )
		{
			OnJoinRoomResponseImpl( joinRoomMsg.response );
			if( ChatRoomState.Joined != _state )
			{
				return;
			}
			// The name is added only once, so repeated joins leave no duplicate entries in the
			// shared list.
			if(!ChatManager._roomList.Contains(joinRoomMsg.response.roomName))
			{
				ChatManager._roomList.Add(joinRoomMsg.response.roomName);
			}

			// Messages from before this join are dropped, and the flag is set so the view redraws
			// the empty list.
			_chatMessages.Clear();
			SetNewMessageFlag( true );
			GluonClient.Instance.SubscribeToMessage( typeof( ReceiveRoomMessageNotification ), OnReceiveRoomMsg );
		}
		else
		{
			_state = ChatRoomState.Error;
		}
	}

	private void OnJoinRoomResponseImpl( JoinRoomResponse joinRoomRes )
	{
		if (joinRoomRes.roomName != null)
		{
			_state = ChatRoomState.Joined;	
		}
		else
		{
			_state = ChatRoomState.Error;
		}
	}


	/// <summary>
	///  callback when receiving any message to any chat network, do check the message destination before append to the table
	/// </summary>
	/// <param name="obj"></param>
	private void OnReceiveRoomMsg( object obj )
	{
		// The subscription receives notifications for every room, so the room name is checked
		// before storing.
		var notif = (ReceiveRoomMessageNotification)obj;
		if (notif.message != null)
		{
			if( notif.room == _channelId )
			{			
				_chatMessages.Add( new ChatMessage( notif ) );
				SetNewMessageFlag( true );
			}
		}
	}

	public override void SendMessage(string message)
	{
		// Sends when cooldown is off, or when it is on and not running; otherwise the message is
		// dropped without a request.
		if ( false == IsCooldownEnable || (IsCooldownEnable && false == IsCooldowning) )
		{
			Gluon.Instance.SendRoomMessage( _channelId, message, OnSendRoomMessageResponse, EW_CONST.GLUON_REQUEST_TIMEOUT );
			_lastSentTime = Time.time;
			// Set even when cooldown is disabled; Update clears it only while cooldown is enabled.
			IsCooldowning = true;
		}
	}

	private void OnSendRoomMessageResponse( SendRoomMessageMessage sendRoomMessageMessage )
	{
		if( sendRoomMessageMessage.failed )
		{
			// A failed send is treated as lost membership: the state returns to Left and the full
			// join check runs again.
			Reset();
			Join();
		}
	}

	public override void Reset()
	{
		_state = ChatRoomState.Left;
	}

	public override void Leave()
	{
		// Unsubscribes in every state, so notifications stop even when no leave request is sent.
		GluonClient.Instance.UnsubscribeFromMessage( typeof( ReceiveRoomMessageNotification ), OnReceiveRoomMsg );
		if( ChatRoomState.Joined == _state )
		{
			_state = ChatRoomState.Leaving;
			Gluon.Instance.LeaveRoom( _channelId, OnLeaveRoomResponse, EW_CONST.GLUON_REQUEST_TIMEOUT );
		}
	}

	private void OnLeaveRoomResponse( LeaveRoomMessage leaveRoomMsg )
	{
		if( leaveRoomMsg.succeeded )
		{
			OnLeaveRoomResponseImpl( leaveRoomMsg.response );
			if(ChatManager._roomList.Contains(leaveRoomMsg.response.roomName))
			{
				ChatManager._roomList.Remove(leaveRoomMsg.response.roomName);
			}
		}
		else
		{
			_state = ChatRoomState.Error;
		}
	}

	private void OnLeaveRoomResponseImpl( LeaveRoomResponse leaveRoomRes )
	{
		if (leaveRoomRes.roomName != null)
		{
			_state = ChatRoomState.Left;
			// With the id cleared, later notifications no longer match this room and sends no
			// longer target it.
			_channelId = string.Empty;	

			_chatMessages.Clear();
			SetNewMessageFlag( true );
		}
		else
		{
			_state = ChatRoomState.Error;
		}
	}

	public override void SortMessagesByStamptime()
	{
		// ascending order
		_chatMessages.Sort( ( ChatMessage cm1, ChatMessage cm2 ) => 
		{
			return cm1.timestamp.CompareTo( cm2.timestamp );
		} );

		// delete old msg
		if ( _chatMessages.Count > MAX_MESSAGE_COUNT )
		{
			// Removes the oldest entries from the front; for example, with 105 messages and a
			// limit of 100, indices 0 to 4 are removed.
			_chatMessages.RemoveRange( 0, _chatMessages.Count - MAX_MESSAGE_COUNT );
		}
	}

	public override ChatMessage GetLatestMessage()
	{
		int size = _chatMessages.Count;
		if ( size > 0 )
		{
			// The last element is the newest only after SortMessagesByStamptime has run.
			return _chatMessages[size-1];
		}

		return null;	
	}

	public override List<ChatMessage> GetMessages()
	{
		return _chatMessages;
	}

	public override void SetNewMessageFlag( bool hasNew )
	{
		_newChatMessage = hasNew;
	}

	public override bool HasNewMessage()
	{
		return _newChatMessage;
	}

	public override void Update()
	{
		if ( true == IsCooldownEnable && true == IsCooldowning )
		{
			// The setting is read and parsed on every frame while a cooldown runs, and is compared
			// as seconds.
			Int32 cooldownTime = System.Convert.ToInt32( DataManager.Instance.CurGlobalConfig.getConfig( "worldchat_cooldown_time" ).ToString() );

			// world chat, passed cooldown time -> allow to send message
			if ( Time.time - _lastSentTime > cooldownTime )
			{
				IsCooldowning = false;
			}
		}
	}
}
