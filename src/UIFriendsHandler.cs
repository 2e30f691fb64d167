/*
 * Shows the player's friends as a grid of cells and runs the popup actions for one selected
 * friend. Update rebuilds the grid whenever the friend manager reports a change, with online
 * friends first. Selecting a cell stores that friend in the manager's SelectedFriend, which the
 * chat, invite, view and delete actions read. Deleting goes through ConnectManager: the id is
 * parked in a field, the registered operation sends a JSON message, and the response handler
 * acknowledges it and updates the list.
 */
using Zenmetor.Utils;
using zenmetor.Telbeto;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFriendsHandler : MonoBehaviour
{
	public GameObject _friendPrefab;
	public UIGrid _friendsGrid;
	public Transform _popupMenu;
	public UIImageButton _chatButton;
	public UIImageButton _guildInvite;
	public GameObject _noneFriend;

	private FriendManager _friends;
	/// <summary>
	/// Holds the id for the pending delete, since the operation delegate ConnectManager calls takes
	/// no arguments.
	/// </summary>
	private string _playerIDByDeleteFriendRequestWithPlayerID = string.Empty;

	private void Awake()
	{
		_noneFriend.SetActive(true);
	}

	private void OnInitialize()
	{
		UIManager.Instance.CloseUI("TownHome");
		_friends = GluonManager.Instance.Friends;

		_popupMenu.gameObject.SetActive(false);

		LevelManager.Singleton.StopActorMoving();
	}

	private void Update()
	{
		// DisplayFriendlist clears Changed, so the grid is rebuilt once per change rather than
		// every frame.
		if (_friends.Changed)
		{
			ClearFriendList();
			DisplayFriendlist();
		}
	}

	private void ClearFriendList()
	{
		// Children are copied out first because detaching them while enumerating the grid's
		// transform would alter that collection.
		List<Transform> friends = new List<Transform>();

		foreach (Transform child in _friendsGrid.transform)
		{
			friends.Add(child);
		}
		foreach (Transform friend in friends)
		{
			// Detaching drops the cell from childCount at once, while Destroy only takes effect
			// later in the frame; the empty check in DisplayFriendlist relies on this.
			friend.parent = null;
			NGUITools.Destroy(friend.gameObject);
		}
		friends.Clear();
	}

	private void AddNewFriendCell(FriendMessage friend)
	{
		// Each cell gets its friend and a reference back to this handler; repositionNow makes the
		// grid lay out the new child.
		GameObject copy = NGUITools.AddChild(this._friendsGrid.gameObject, this._friendPrefab);
		UIFriendCell friendCell = copy.GetComponent<UIFriendCell>();
		friendCell.Friend = friend;
		friendCell.friendsUI = this;

		_friendsGrid.repositionNow = true;
	}

	private void DisplayFriendlist()
	{
		// Two passes keep list order within each group: for A offline, B online, C offline, the
		// grid reads B, A, C.
		foreach (FriendMessage friend in _friends._friendList)
		{
			if (friend.Online)
			{
				AddNewFriendCell(friend);
			}
		}
		foreach (FriendMessage friend in _friends._friendList)
		{
			if (!friend.Online)
			{
				AddNewFriendCell(friend);
			}
		}

		if (_friendsGrid.transform.childCount == 0)
		{
			_noneFriend.SetActive(true);
		}
		else
		{
			_noneFriend.SetActive(false);
		}

		_friends.Changed = false;

		// 사용할 때마다 초기 위치로 돌린다.
		UIDraggablePanel panel = _friendsGrid.transform.parent.GetComponent<UIDraggablePanel>();
		panel.ResetPosition();
	}

	private void OnClickAddFriend()
	{
		string caption = Localization.instance.Get("IDS_ADD_FRIEND");
		string description = Localization.instance.Get("IDS_FRIENDS_MSG_INVITATION");
		UIMessageBoxManager.Instance.ShowInputBox(description, caption, MB_TYPE.MB_INPUT, OnInputCallback);
		// Clears any selection so the popup does not stay open over the input box.
		DeselectFriend();
	}

	public void OnInputCallback(ID_BUTTON buttonID, string inputText)
	{
		if (buttonID == ID_BUTTON.ID_OK)
		{
			_friends.SendFriendRequest(inputText);
		}
	}

	private void OnClickChatWithFriend()
	{
		// Built before OnClickBackToTown because that clears SelectedFriend through
		// DeselectFriend.
		PlayerInfo privateInfo = new PlayerInfo(_friends.SelectedFriend.PlayerId, _friends.SelectedFriend.Nickname);
		OnClickBackToTown();

		GameObject townChat = UIManager.Instance.GetUI("UITownChat");
		UIChatHandler uiHandler = townChat.GetComponent<UIChatHandler>();
		uiHandler.SelectPrivateChannel(privateInfo);
	}

	private void OnClickInviteGuild()
	{
		_popupMenu.gameObject.SetActive(false);
		GuildManager.Instance.invite(_friends.SelectedFriend.Nickname, GuildManager.Instance);
	}

	private void OnClickViewFriend()
	{
		UIManager.Instance.CloseUI("SocialFriend");

		// Static fields on UITownPlayer carry the friend's info to the TownPlayer view opened
		// below; _selectedClass is overwritten with _otherSelectedClass first.
		UITownPlayer._activePlayerInfo = _friends.SelectedFriend._ewPlayerInfo;

		_friends.SelectedFriend._ewPlayerInfo._selectedClass = _friends.SelectedFriend._ewPlayerInfo._otherSelectedClass;

		UIManager.Instance.OpenUI("TownHome", null);
		UIManager.Instance.OpenUI("TownPlayer", null);

		UITownPlayer._openFromFriendList = true;

		DeselectFriend();
	}

	private void OnClickDeleteFriend()
	{
		string caption = Localization.instance.Get("IDS_FRIENDS_DELETE_FRIEND");
		string description = Localization.instance.Get("IDS_FRIENDS_MSG_REMOVE_CONFIRM");
		description = string.Format(description, _friends.SelectedFriend.Nickname);

		UIMessageBoxManager.Instance.ShowMessageBox(description, caption, MB_TYPE.MB_OKCANCEL, OnClickDeleteCallback, true);
	}

	private void OnClickDeleteCallback(ID_BUTTON buttonID)
	{
		if(buttonID == ID_BUTTON.ID_OK)
		{
			// Reads SelectedFriend when the answer comes, not when the box was opened.
			DeleteFriendRequestWithPlayerID(_friends.SelectedFriend.PlayerId);
		}
	}

	private void OnClickBackToTown()
	{
		DeselectFriend();
		foreach (var child in _friendsGrid.transform)
		{
			GameObject.Destroy(((Transform)child).gameObject);
		}
		UIManager.Instance.CloseUI("SocialFriend");
		UIManager.Instance.OpenUI("TownHome", null);
	}

	public void DeselectFriend()
	{
		// Passing null matches no grid child, so every cell is unhighlighted.
		SelectFriend(null);
		_friends.SelectedFriend = null;
		_popupMenu.gameObject.SetActive(false);
	}

	public void SelectFriend(Transform transFriend)
	{
		foreach (Transform childTransform in _friendsGrid.transform)
		{
			UIFriendCell friendCell = childTransform.GetComponent<UIFriendCell>();
			if (transFriend == childTransform)
			{
				// Clicking the already selected cell toggles it off and hides the popup.
				if (friendCell.Friend == _friends.SelectedFriend)
				{
					_friends.SelectedFriend = null;
					_popupMenu.gameObject.SetActive(false);
					friendCell.HighLight(false);
				}
				else
				{
					friendCell.HighLight(true);
					_friends.SelectedFriend = friendCell.Friend;

					// Invite is disabled only when _clientCheck is set and the player has no
					// guild, ranks below RANKS[1], or the friend already shows a guild name.
					if (CheatManager._clientCheck && (!GuildManager.Instance.HasGuild || ((int)GuildManager.Instance.SelfMember._attrs["role"] < GuildManager.RANKS[1]) || !string.IsNullOrEmpty(_friends.SelectedFriend._ewPlayerInfo._guildName)))
					{
						_guildInvite.isEnabled = false;
					}
					else
						_guildInvite.isEnabled = true;

					_popupMenu.gameObject.SetActive(true);

					// Only y changes, lining the popup up with the clicked cell.
					_popupMenu.position = new Vector3(_popupMenu.position.x, transFriend.position.y, _popupMenu.position.z);
				}
			}
			else
			{
				friendCell.HighLight(false);
			}
		}
	}

	private void DeleteFriendRequestWithPlayerID(string playerID)
	{
		_playerIDByDeleteFriendRequestWithPlayerID = playerID;

		// ConnectManager invokes the registered operation later; the same delegate is named again
		// in SendACK when the response arrives.
		ConnectManager.Instance.RegisterHandler(new ConnectManager.sourceAPIDelegate(DeleteFriendRequestWithPlayerIDOp));
	}

	private void DeleteFriendRequestWithPlayerIDOp()
	{
		string content = "{\"messageType\":\"friend\", \"op_type\": \"DeleteFriendRequest\", \"playerid\":\"" + _playerIDByDeleteFriendRequestWithPlayerID + "\"}";
		Utils.CustomGameServerMessage(content, GameManager.Instance.CGSID, OnDeleteFriendResponse);
	}

	private void OnDeleteFriendResponse(CustomGameServerMessageMessage cgsmm)
	{
		if(cgsmm.response.status == 0)			// success
		{
			ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(DeleteFriendRequestWithPlayerIDOp));

			string caption = Localization.instance.Get("IDS_FRIENDS_DELETE_FRIEND");
			string description = Localization.instance.Get("IDS_FRIENDS_MSG_REMOVE_FRIEND");

			// The id is read back from the payload; the nickname is filled in and the friend
			// removed locally only if that id is still in the list.
			Hashtable envelope = (Hashtable)EW3Json.jsonDecode(cgsmm.response.payload.ToString());
			if (envelope.ContainsKey("playerid"))
			{
				object objPID = envelope["playerid"];
				string playerid = objPID.ToString();
				FriendMessage curFriend = _friends.GetFriend(playerid);
				if (curFriend != null)
				{
					description = String.Format(description, curFriend.Nickname);
					_friends.DeleteFriend(playerid);
				}
			}

			UIMessageBoxManager.Instance.ShowMessageBox(description, caption, MB_TYPE.MB_OK, null, true);
			_popupMenu.gameObject.SetActive(false);
		}
		else            //  failure
		{
			string code = Utils.GetCGSErrorCode(cgsmm.response.payload);
			// With no error code the ACK goes out as false with code 99999 and no box is shown;
			// with a code it goes out as true and that code's error box appears.
			if (string.IsNullOrEmpty(code))
			{
				ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(DeleteFriendRequestWithPlayerIDOp), false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
			}
			else
			{
				ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(DeleteFriendRequestWithPlayerIDOp), true, code, cgsmm.response.errorType.ToString(), cgsmm.response.description);
				UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(code);
			}
		}
	}
}
