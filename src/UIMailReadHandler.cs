/*
 * Shows one mail from the mailbox and runs the actions the player can take on it. OnEnable reads
 * the mail chosen for viewing, marks it read and routes it by message type to a setup method. That
 * method fills the labels and turns on only the button panels that type needs. Button handlers
 * then delete the mail, send a request through GluonCGSManager, GuildManager or ConnectManager, or
 * open another screen; replies come back through the CGSCallback methods or private response
 * methods. For gifts, setupGift and setupItems store the currency totals, reward map, tournament
 * id and source, and getAttachment reads them to choose the analytics it sends once a claim
 * succeeds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using zenmetor.Telbeto;

/// <summary>
/// Implements CGSCallback so it can be passed as the receiver of GluonCGSManager and GuildManager
/// requests; OnCGSSuccess tells the replies apart by op name.
/// </summary>
public class UIMailReadHandler : MonoBehaviour, CGSCallback
{
    private MultiUseMailMessage _mail;//send from mailList iterator
    /// <summary>
    /// Set by Utils.DecodeMailBody for friend mails; OnClickAcceptAdd only proceeds when it equals
    /// FriendRequest.
    /// </summary>
    private string _opcode = null;
    /// <summary>
    /// Player id used by OnClickInspect and by the friend accept path; it comes from a friend mail
    /// body or, for guild applications, from the sender info.
    /// </summary>
    private string _senderID = null;
    private string _senderNickname = null;

    public UILabel _subject;
    public UILabel _sender;
    public UILabel _date;
    public UILabel _content;

    public GameObject _friendButtons;
    public GameObject _systemButtons;
    public GameObject _giftClaimBtn;
    public GameObject _giftDeleteBtn;
    public UISprite _titleIcon;

    /// <summary>
    /// Empty when the gift is not a tournament reward; getAttachment picks the tournament analytics
    /// tags only when it is non-empty.
    /// </summary>
    string _tournamentId = string.Empty; // store tournament id
    /// <summary>
    /// Stored lowercase by setupGift, so getAttachment can compare it with lowercase names such as
    /// pvp.
    /// </summary>
    string _source = string.Empty; // get source
    /// <summary>
    /// Holds the id between AcceptAndAddFriendRequestWithPlayerID and the handler with no
    /// parameters that ConnectManager later runs.
    /// </summary>
    string _playerIDAcceptAndAddFriendRequestWithPlayerID = string.Empty;

    public GameObject _guildButtons;
    public UIImageButton _guildYes;
    public UIImageButton _guildNo;
    
    public GameObject _guildApplicationButtons;
    public GameObject _guildAppResponceNotificationButtons;
    
    public UILabel _systemButtonLabel;
    public UIButtonMessage _systemButtonMessage;

    public GameObject _attachment;
    public UIMailAttachItem[] _attachItems;
    /// <summary>
    /// Guild name from the last invite shown; OnCGSSuccess reuses it for analytics and for
    /// GuildManager.OnNewJoinedGuild when the join succeeds.
    /// </summary>
    string _tempGuildName;

    /// <summary>
    /// Player being inspected; it is created in OnClickInspect and filled from the attribute
    /// response.
    /// </summary>
    EWPlayerInfo _ewPlayer;
    int _tournamentRank;
    bool _isGuildTournament;
    ArrayList _items;

    int _totalSc = 0;//The total number of the SC of the attatchment.
    int _totalHc = 0;

    /// <summary>
    /// Maps prop_id to count for each attachment placed in a slot; setupItems rebuilds it and
    /// getAttachment turns it into item analytics events after a claim.
    /// </summary>
    Dictionary<string, int> _analyticRewards = new Dictionary<string, int>();

    void Start()
    {
    }
	
	/// <summary>
	/// Runs every time the read screen is shown, so each branch first hides the panels the previous
	/// mail left visible and then shows its own.
	/// </summary>
	void OnEnable()
	{
        // ViewMail is the mail picked in the list; if it is null, nothing here runs and the labels
        // keep what they last showed.
        _mail = GluonManager.Instance.Mailbox.ViewMail;

        if(_mail != null)
        {
            GluonManager.Instance.Mailbox.MarkMailAsRead(_mail);
			
			// The localized date text receives year, month and day as its three format arguments.
			string fomat=Localization.instance.Get("IDS_MAIL_DATE");
			_date.text = string.Format( fomat,_mail.createDate.Year,_mail.createDate.Month,_mail.createDate.Day);
			// Default icon; the friend and gift branches replace it.
			_titleIcon.spriteName = "mail_common";
            if (_mail.messageType == MultiUseMailMessage.MessageType.FRIEND_INVITE)
            {
                // Friend mails use their own body encoding, decoded into an op code, sender id and
                // nickname, while all other types are parsed through MailBody.
                Utils.DecodeMailBody(_mail.body, out _opcode, out _senderID, out _senderNickname);
                _sender.text = _senderNickname;
                _attachment.SetActive(false);
                disableButtons();
                _systemButtons.SetActive(false);
                _titleIcon.spriteName = "mail_invitefriend";
				
				string content = fomat;
                if (_opcode == "FriendRequest") // friend request
                {
					_subject.text =Localization.instance.Get("IDS_FRIENDS_INVITATION_TITLE");
					content =Localization.instance.Get("IDS_FRIENDS_INVITATION");
					_friendButtons.SetActive(true);
                }
                else if (_opcode == "FriendAccept") // friend accept
                {
					_subject.text=Localization.instance.Get("IDS_FRIENDS_ACCEPT_TITLE");
					content =Localization.instance.Get("IDS_FRIENDS_ACCEPT");				
					_friendButtons.SetActive(false);
                }
				// The sender nickname is the first format argument of whichever localized text was
				// chosen.
				_content.text = string.Format(content,_senderNickname);
            }
            else
            {
                _attachment.SetActive(false);
                disableButtons();
                _friendButtons.SetActive(false);
                _systemButtons.SetActive(false);
                
                // Parsed once and passed to the setup method that matches the type; a type with no
                // branch leaves every panel hidden.
                MailBody mb = new MailBody(_mail.body);
                
                if (_mail.messageType == MultiUseMailMessage.MessageType.GUILD_JOIN_APPROVE)
                {
                    setupGuildJoin(mb, true);
                }
                else if (_mail.messageType == MultiUseMailMessage.MessageType.GUILD_JOIN_REJECT)
                {
                    setupGuildJoin(mb, false);
                }
                else if (_mail.messageType == MultiUseMailMessage.MessageType.GUILD_FIRE)
                {
                    setupGuildFire(mb);
                }
                else if(_mail.messageType == MultiUseMailMessage.MessageType.GUILD_INVITE)
                {
                    setupGuildInvite(mb, _mail);
                }
                else if (_mail.messageType == MultiUseMailMessage.MessageType.SYSTEM_GIFT
                        || _mail.messageType == MultiUseMailMessage.MessageType.TOURNAMENT_GIFT)
                {
                    setupGift(mb);
                }
                else if (_mail.messageType == MultiUseMailMessage.MessageType.COMMON_MAIL)
                {
                    setupCommon(mb);
                }
                else if(_mail.messageType == MultiUseMailMessage.MessageType.GUILD_APPLICATION)
                {
                    setupGuildApplication(mb);
                }
                else if(_mail.messageType == MultiUseMailMessage.MessageType.GUILD_APPLICATION_ACCEPTED)
                {
                    setupGuildAppResponceNotification(mb, true);
                }
                else if(_mail.messageType == MultiUseMailMessage.MessageType.GUILD_APPLICATION_REJECTED)
                {
                    setupGuildAppResponceNotification(mb, false);
                }
            }
        }
	}

    private void setupCommon(MailBody mb)
    {
        disableButtons();
        // The body stores subject, sender and content as localization keys, which are resolved
        // here.
        _subject.text = Localization.instance.Get(mb.getValue("subject").ToString());
        _sender.text = Localization.instance.Get(mb.getValue("sender").ToString());
        _content.text = Localization.instance.Get(mb.getValue("content").ToString());
    }

    /// <summary>
    /// Fills a system or tournament gift. It also records the tournament id, rank and source that
    /// the claim path later reads.
    /// </summary>
    private void setupGift(MailBody mb)
    {
        _titleIcon.spriteName = "mail_gift";
        // items
        object obj = mb.getValue("attachments");
        if (obj != null)
        {
            _attachment.SetActive(true);
            _items = (ArrayList)obj;
            // setupItems also resets and refills the currency totals and the reward map that
            // getAttachment reads after a claim.
            setupItems(_items);
            //check if the attachment list.
            if (((ArrayList)obj).Count > 0)
            {
                _giftClaimBtn.SetActive(true);
                _giftDeleteBtn.SetActive(false);
            }
            else
            {
                _giftClaimBtn.SetActive(false);
                _giftDeleteBtn.SetActive(true);
            }
        }
        string locale = Localization.instance.currentLanguage;
        _subject.text = Localization.instance.Get(mb.getValue("subject").ToString());
        _sender.text = Localization.instance.Get(mb.getValue("from").ToString());
        _content.text = Localization.instance.Get(mb.getValue("content").ToString());

        // tournament
        object obj_tid = mb.getValue("t_id");
        if (obj_tid != null)
        {
            _tournamentId = obj_tid.ToString();
            // JSON numbers arrive as boxed doubles, so the rank is unboxed as double and then
            // truncated to int; unboxing straight to int would throw.
            _tournamentRank = (int)(double)mb.getValue("t_rank");
            // Any tournament type other than player counts as a guild tournament.
            _isGuildTournament = mb.getValue("t_type").ToString() != "player";
        }
        else
        {
            // Cleared because this component is reused between mails, so a tournament id from an
            // earlier gift cannot carry into this claim's analytics.
            _tournamentId = string.Empty;
        }

        // source (not null only pass from server)
        object obj_source = mb.getValue("source");
        if(obj_source != null)
        {
            _source = obj_source.ToString().ToLower();
        }
        else 
        {
            _source = string.Empty;
        }

        // Only gift mails turn the system button panel on; every other branch leaves it off.
        _systemButtons.SetActive(true);
    }
	
	void setupGuildInvite(MailBody mb, MultiUseMailMessage mail)
	{
		_subject.text=Localization.instance.Get("IDS_GUILD_INVITATION_TITLE");
        string guildName = (string)mb.getValue("name");
        // Kept for the success reply of the invite response, which happens after the player taps
        // Yes.
        _tempGuildName = guildName;
        disableButtons();
        _guildButtons.SetActive(true);
        _sender.text = mail.fromPlayerInfo.nickName;
		string fomat =Localization.instance.Get("IDS_GUILD_INVITE_MAIL");
		_content.text = string.Format(fomat,guildName);
        // Only when CheatManager._clientCheck is set does the Yes button follow guild membership,
        // disabled if the player already has a guild; otherwise its enabled state is not changed
        // here.
        if (CheatManager._clientCheck)
        {
            if (GuildManager.Instance.HasGuild)
            {
                _guildYes.isEnabled = false;
            }
            else
            {
                _guildYes.isEnabled = true;
            }
        }
        _guildNo.isEnabled = true;
	}
	
	void setupGuildFire(MailBody mb)
	{
        // The from value ends up as the second format argument of the content; the sender label is
        // overwritten below with the localized system name.
        string sender = (string)mb.getValue("from");
        string guildName = (string)mb.getValue("guildName");
        _sender.text = sender;
        
	
		disableButtons();
		_subject.text =Localization.instance.Get("IDS_MAIL_GUILD_NOTIFICATION");
		_sender.text = Localization.instance.Get("IDS_MAIL_SYSTEM");
		string fomat =Localization.instance.Get("IDS_REMOVE_FROM_GUILD");
		_content.text = string.Format(fomat,guildName,sender);
	}
	
	void setupGuildJoin(MailBody mb,bool isAccept)
	{
		disableButtons();
        // The name from the body is both the sender label and the first format argument of the
        // accept or reject text.
        string name = (string)mb.getValue("name");
        _sender.text = name;
		_systemButtons.SetActive(false);
		if (isAccept)
		{
			_content.text = string.Format(Localization.instance.Get("{0} accept you request"),name); 
		}
		else
		{
			_content.text = string.Format(Localization.instance.Get("{0} reject you request"),name);
		}
	}

    void setupGuildApplication(MailBody mb)
    {
        disableButtons();
        _subject.text = Localization.instance.Get(mb.getValue("subject").ToString());
        _sender.text = Localization.instance.Get(mb.getValue("from").ToString());
        // The localized sender label, not the raw from value, is the first format argument of the
        // content.
        _content.text = string.Format(Localization.instance.Get(mb.getValue("content").ToString()), _sender.text);
        // Stored so the Inspect button can look up the applicant.
        _senderID = _mail.fromPlayerInfo.playerId;
        _systemButtons.SetActive(false);
        _guildApplicationButtons.SetActive(true);
    }
	
	/// <summary>
	/// Inspect flow: ConnectManager runs getSearchAttribute, its reply lands in
	/// OnGetPlayerInformationResponse, and that method acknowledges the same handler and opens the
	/// player screen on success.
	/// </summary>
	void OnClickInspect()
	{
        SoundManager.Instance.PlaySoundEffect("button_normal");
        // A new player info object on each click, so data from an earlier inspect is not reused.
        _ewPlayer = new EWPlayerInfo();
		_ewPlayer._id=_senderID;

        ConnectManager.Instance.RegisterHandler(getSearchAttribute, true);
	}

    private void getSearchAttribute()
    {
        // Requests the search attribute set for the stored id; OnGetPlayerInformationResponse
        // handles the reply.
        Gluon.Instance.GetAttributes(_ewPlayer._id, GluonPlayerAttributes.GetAttributesForSearch(), new GetAttributesMessage.OnResponse(OnGetPlayerInformationResponse), EW_CONST.GLUON_REQUEST_LONG_TIMEOUT);
    }

    private void OnGetPlayerInformationResponse(GetAttributesMessage getAttributesMessage)
    {       
        if (getAttributesMessage.succeeded)
        {
            ConnectManager.Instance.SendACK(getSearchAttribute, true, string.Empty, string.Empty, string.Empty);
            _ewPlayer.Nickname = getAttributesMessage.response.playerInfo.nickName;
            // Attributes are applied only when the response has any; the nickname is set in both
            // cases.
            if (getAttributesMessage.response.attributes.Count > 0)
            {
                PlayerInfoManager.InitializePlayerAttributes(_ewPlayer, getAttributesMessage.response.attributes);
            }
            // The static fields are set before OpenUI, so they are already in place when
            // TownPlayer opens.
            UITownPlayer._activePlayerInfo = _ewPlayer;
            UITownPlayer._openFromMail = true;
            UIManager.Instance.OpenUI("TownPlayer");
        }
        else
        {
            // A failed lookup is acknowledged with the generic code 99999, and no screen opens.
            ConnectManager.Instance.SendACK(getSearchAttribute, false, "99999", "OnGetPlayerInformationResponse", string.Empty);
        }
    }

    /// <summary>
    /// Closes the read screen at once; the mail is removed later in OnCGSSuccess, when
    /// accept_application or reject_application succeeds.
    /// </summary>
    void OnClickAcceptMember()
    {
        GluonCGSManager.Instance.responceToGuildApplication(_mail.id, true, this);
        OnClickBackToMailbox();
    }

    void OnClickDeclineMember()
    {
        GluonCGSManager.Instance.responceToGuildApplication(_mail.id, false, this);
        AnalyticManager.Instance.TrackGuild("decline", "GUILD_DECLINED", "Apply");        
        OnClickBackToMailbox();
        
    }
    
    void setupGuildAppResponceNotification(MailBody mb, bool isAccept)
    {
        disableButtons();
        _subject.text = Localization.instance.Get(mb.getValue("subject").ToString());
        _sender.text = Localization.instance.Get(mb.getValue("from").ToString());
        if (isAccept)
        {
            // The body's content value is inserted into the localized accepted or rejected
            // template.
            _content.text = string.Format(Localization.instance.Get("IDS_GUILD_APPLICATION_ACCEPTED_CONTENT"), mb.getValue("content").ToString());
        }
        else
        {
            _content.text = string.Format(Localization.instance.Get("IDS_GUILD_APPLICATION_REJECTED_CONTENT"), mb.getValue("content").ToString());
        }
        _systemButtons.SetActive(false);
        _guildAppResponceNotificationButtons.SetActive(true);

    }

    /// <summary>
    /// Both outcomes delete the mail; an accepted application first also closes the mailbox and
    /// opens the guild screen.
    /// </summary>
    void OnClickAppAppResponceNotification()
    {
        if(_mail.messageType == MultiUseMailMessage.MessageType.GUILD_APPLICATION_ACCEPTED)
        {
            OnClickBackToMailbox();
            UIManager.Instance.CloseUI("Mailbox");
            GuildManager.Instance.tryToOpenGuildUI(true);
        }
        DeleteMail();
    }
	
	/// <summary>
	/// Every exit path ends here; it closes only the read screen and leaves the mailbox open.
	/// </summary>
	void OnClickBackToMailbox()
	{
		UIManager.Instance.CloseUI("ReadMail_Friend");
	}
	
	/// <summary>
	/// Guild name and id come from the mail body and the inviter id from the sender info. Both
	/// buttons are disabled to block repeated taps, and OnCGSError enables them again.
	/// </summary>
	void OnClickAcceptGuild()
    {
        MailBody mb = new MailBody(_mail.body);
        GuildManager.Instance.responseGuildInvite(true, mb.getValue("name").ToString(), mb.getValue("id").ToString(), _mail.fromPlayerInfo.playerId, this);
        _guildYes.isEnabled = false;
        _guildNo.isEnabled = false;
        // The mail is deleted in OnCGSSuccess, once the guild reply succeeds.
	}
	
	void OnClickDeclineGuild()
	{
		AnalyticManager.Instance.TrackGuild("decline","GUILD_DECLINED","Invite");
        DeleteMail();
	}
	
    void OnClickDelete()
    {
        DeleteMail();
    }

    /// <summary>
    /// Replies are told apart by op name. A guild invite reply finishes the join. A gift reply
    /// grants and tracks the rewards and removes the mail by id. A guild application reply removes
    /// the mail by id.
    /// </summary>
    public void OnCGSSuccess(CGSMessage msg)
    {
        if (msg.OP == GluonCGSManager.CGSMessageOP.response_guild_invite.ToString())
        {
            DeleteMail();
            AnalyticManager.Instance.TrackGuild("GUILD_JOIN", "GUILD_JOIN", null, _tempGuildName);
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GUILD_INVITE_SUCCESS"), string.Empty, MB_TYPE.MB_OK);
            GuildManager.Instance.OnNewJoinedGuild(_tempGuildName);
        }
        else if (msg.OP == GluonCGSManager.CGSMessageOP.receive_gift.ToString())
        {
            getAttachment(msg);
            // Removed with DeleteMessageWithId, unlike DeleteMail, which goes through
            // RequestDeleteMail.
            GluonManager.Instance.Mailbox.DeleteMessageWithId(_mail.id);
            OnClickBackToMailbox();
        }
        else if (msg.OP == GluonCGSManager.CGSMessageOP.accept_application.ToString() || msg.OP == GluonCGSManager.CGSMessageOP.reject_application.ToString())
        {
            GluonManager.Instance.Mailbox.DeleteMessageWithId(_mail.id);
            OnClickBackToMailbox();
        }
        
        
    }

    /// <summary>
    /// Enables the guild buttons that OnClickAcceptGuild disabled, so the player can try again.
    /// </summary>
    public void OnCGSError(CGSMessage msg)
    {
        GluonCGSManager.Instance.popupConnectError();
        _guildYes.isEnabled = true;
        _guildNo.isEnabled = true;
    }

    public void OnCGSLogicError(string opType, int errorCode)
    {
        UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode.ToString(), null);
    }
    /// <summary>
    /// Acts only when the open mail is a friend request; a friend-accept notice has no accept
    /// action.
    /// </summary>
    void OnClickAcceptAdd()
    {
		string opCode; string from; string name;
		Utils.DecodeMailBody(_mail.body,out opCode,out from,out name);
		if (_opcode == "FriendRequest") // friend request
        {
			AnalyticManager.Instance.TrackFriend("FRIEND_ACCEPT");
            AcceptAndAddFriendRequestWithPlayerID(_senderID);
        }
    }

    /// <summary>
    /// Chooses analytics tags from the tournament id and source, then grants the rewards through
    /// ParseCommonReward. It then sends currency and item events from the totals and map that
    /// setupItems built when the mail was shown.
    /// </summary>
    private void getAttachment(CGSMessage msg)
    {
        string econTag = string.IsNullOrEmpty(_tournamentId)
            ? "SYSTEM_GIFT"
            : "TOURNAMENT_REWARD";
        // Tag order: mail by default, tnmnt when a tournament id exists, and the source overrides
        // both for pvp and pvpaptag. For example, a tournament gift with source pvp ends up as
        // tnmntPvP, while any other source keeps mail or tnmnt.
        string kongtagentfromwhere = "mail";
        if (!string.IsNullOrEmpty(_tournamentId))
        {
            kongtagentfromwhere = "tnmnt";
        }
        
        if(!string.IsNullOrEmpty(_source))
        {
            if(_source == "pvp")
            {
                kongtagentfromwhere = "tnmntPvP";
            }
            else if(_source == "pvpaptag")
            {
                kongtagentfromwhere = "pvpTierReward";
            }
        }
        
        GameManager.Instance.ParseCommonReward(msg.Table, true, kongtagentfromwhere);
		// Soft currency gets a reward hint and an analytics event; hard currency below gets only
		// the event.
		if (_totalSc > 0)
		{
			UIRewardHint.Instance.EnqueueDisplayItem("money", _totalSc, 0);
			
			AnalyticManager.Instance.TrackECO(
				"SC_SOURCE"
				, null
				, "SC_SOURCE"
				, _totalSc
				, econTag
				, "SC");
		}
		
		if (_totalHc > 0)
		{
			AnalyticManager.Instance.TrackECO(
				"HC_SOURCE"
				, null
				, "GAME"
				, _totalHc
				, econTag
				, "HC");
		}
		
		if (_analyticRewards.Count > 0)
		{

			// One id is shared by every item event of this claim, so all of them carry the same
			// value.
			Guid uuid = Guid.NewGuid();
			string kongtagentfromwhere2 = "mailgift";
			string contextData;
			// VIP milestone rewards add one extra event and switch the tag of the item events
			// below to tier_spender.
			if(!string.IsNullOrEmpty(_source) && _source.ToLower() == "vipmilestonereward" )
			{	
				kongtagentfromwhere2 = "tier_spender";
				AnalyticManager.Instance.TrackECO(
					"ITEM_SOURCE"
					, null
					, kongtagentfromwhere2
					, 1
					, kongtagentfromwhere2
					, uuid.ToString()
					, string.Empty
					, 0
					, false,
					"0,0,0,0,0");
			}
			
			foreach (KeyValuePair<string, int> pair in _analyticRewards)
			{
				ItemData itemData = DataManager.Instance.GetItemData(pair.Key);
				// Rewards with no item data send no event.
				if ( itemData != null )
				{
					// The context holds the item's analytics id and rarity, followed by three
					// zeros.
					contextData = string.Format("{0},{1},{2},{3},{4}", itemData._kontagentId, itemData._rareLevel, 0, 0, 0);
						AnalyticManager.Instance.TrackECO(
							"ITEM_SOURCE"
							, null
							, itemData._kontagentId
							, pair.Value
							, kongtagentfromwhere2
							, uuid.ToString()
							, string.Empty
							, 0
							, false
							, contextData);
				}
			}

		}
    }
    void OnClickDecline()
    {
        DeleteMail();
    }

    void DeleteMail()
    {
        GluonManager.Instance.Mailbox.RequestDeleteMail(_mail.id);
        OnClickBackToMailbox();
    }

    /// <summary>
    /// Escapes backslashes before quotes; in the other order, the backslash added before a quote
    /// would be doubled again. Example: a"b becomes a\"b and a\b becomes a\\b. Null returns null,
    /// and concatenating null adds nothing to the message.
    /// </summary>
    static string EscapeJson(string value)
    {
        if (value == null)
        {
            return null;
        }
        return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    void AcceptFriendRequestWithPlayerID(string playerID)
    {
        string msg = "{\"messageType\":\"friend\", \"op_type\": \"AcceptFriendRequest\", \"playerid\":\"" + EscapeJson(playerID) + "\"}";
        Utils.CustomGameServerMessage(msg, GameManager.Instance.CGSID, OnAcceptFriendResponse);
    }

    void OnAcceptFriendResponse(CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.response.status == 0)
        {
            DeleteMail();
        }
        else
        {
            string error_code = Utils.GetCGSErrorCode(cgsmm.response.payload.ToString());
            string header = Localization.instance.Get("IDS_ADD_FRIEND");
            string msg = Localization.instance.Get("IDS_FRIENDS_MSG_INVITATION_FAIL" + error_code);
            UIMessageBoxManager.Instance.ShowMessageBox(msg, header, MB_TYPE.MB_OK);
        }
    }
    /// <summary>
    /// Stores the id in a field because ConnectManager runs a handler with no arguments; the
    /// request itself is sent from AcceptAndAddFriendRequestWithPlayerIDOp.
    /// </summary>
    void AcceptAndAddFriendRequestWithPlayerID(string playerID)
    {
        _playerIDAcceptAndAddFriendRequestWithPlayerID = playerID;
        ConnectManager.Instance.RegisterHandler(AcceptAndAddFriendRequestWithPlayerIDOp, true);

    }
    void AcceptAndAddFriendRequestWithPlayerIDOp()
    {
        string msg = "{\"messageType\":\"friend\", \"op_type\": \"AcceptAndAddFriendRequest\", \"playerid\":\"" + EscapeJson(_playerIDAcceptAndAddFriendRequestWithPlayerID) + "\"}";
        Utils.CustomGameServerMessage(msg, GameManager.Instance.CGSID, OnAcceptAndAddFriendResponse);
    }
    /// <summary>
    /// Status 0 acknowledges the handler and deletes the mail. A failure with no error code
    /// acknowledges it as failed with 99999. A failure with a code acknowledges it as handled and
    /// shows the error box.
    /// </summary>
    void OnAcceptAndAddFriendResponse(CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.response.status == 0)
        {
            ConnectManager.Instance.SendACK(AcceptAndAddFriendRequestWithPlayerIDOp, true, string.Empty, string.Empty, string.Empty);
            DeleteMail();
        }
        else
        {
            string error_code = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (String.IsNullOrEmpty(error_code))
            {
                ConnectManager.Instance.SendACK(AcceptAndAddFriendRequestWithPlayerIDOp, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                ConnectManager.Instance.SendACK(AcceptAndAddFriendRequestWithPlayerIDOp, true, error_code, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(error_code);
            }
        }
    }

	
	/// <summary>
	/// Claims the gift attachments. A gift with a time window is first checked against server time:
	/// expired gifts are deleted with a notice, gifts not yet effective only show a notice, and the
	/// rest request the attachments. The reply arrives in OnCGSSuccess as receive_gift.
	/// </summary>
	void OnClickDeleteGiftMail()
	{
		MailBody mb = new MailBody(_mail.body);
		
		if(mb.getValue("effective_time") != null)
		{
			DateTime effectTime = TimeUtils.ConvertFromStringWithSplit(mb.getValue("effective_time").ToString(),"- :");
			// A body with effective_time must also carry expire_time; both are parsed with '-',
			// space and ':' as separators.
			DateTime expireTime = TimeUtils.ConvertFromStringWithSplit(mb.getValue("expire_time").ToString(),"- :");
			DateTime now= GluonManager.Instance.serverTime;
			// Expiry is checked first, and the end is inclusive, so at exactly expireTime the gift
			// counts as expired.
			if(now >= expireTime)
			{
				DeleteMail();
				UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_READMAIL_OVERDUE"),Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"),MB_TYPE.MB_OK,null);
			}
			else if(now < effectTime)
			{
				UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_READMAIL_NOT_EFFECTIVE"),Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"),MB_TYPE.MB_OK,null);
			}
			else
			{
				GluonCGSManager.Instance.getMailAttachment(_mail.id, this);
			}
		}
		else
		{
        	GluonCGSManager.Instance.getMailAttachment(_mail.id, this);
			
		}
	}

    /// <summary>
    /// Fills the attachment slots in order and rebuilds the totals and reward map. A weapon for a
    /// class other than the current role is skipped: i steps back so the same slot takes the next
    /// reward, while rewardItemIndex moves on. Example with three slots and rewards [other-class
    /// weapon, potion, gold]: slot 0 gets the potion, slot 1 the gold, and slot 2 is hidden.
    /// </summary>
    void setupItems(ArrayList list)
    {
        _totalSc = 0;
        _totalHc = 0;
        _analyticRewards.Clear();

        var rewardItemIndex = 0;
        for (int i = 0; i < _attachItems.Length; i++, rewardItemIndex++ )
        {
            if (rewardItemIndex >= list.Count)
            {
                _attachItems[i].gameObject.SetActive(false);
                continue;
            }

            var reward = list[rewardItemIndex] as Hashtable;
            ItemData itemData = DataManager.Instance.GetItemData(reward["prop_id"].ToString());
            
            if ( itemData._id == "money" )
            {
                // Counts arrive as doubles from JSON and are truncated to int; currency is added
                // to the totals before the class filter is applied.
                _totalSc += (int)(double)reward["count"];
            }
            
            if ( itemData._id == "hard_currency" )
            {
                _totalHc += (int)(double)reward["count"];
            }
            
            //filter class
            if(itemData._type == ItemType.Weapon && itemData._class != PlayerInfoManager.Singleton.AccountProfile._curRole)
            {
                i--;
                continue;
            }
            _attachItems[i].gameObject.SetActive(true);
            _attachItems[i].setupItem(reward["prop_id"].ToString(), (int)(double)reward["count"]);
            // Only rewards placed in a slot enter the map, so rewards beyond the number of slots
            // are neither shown nor tracked as items.
            _analyticRewards.Add(reward["prop_id"].ToString(), (int)(double)reward["count"]);
        }
    }

    /// <summary>
    /// Hides the three guild panels; the callers handle the friend and system panels themselves.
    /// </summary>
    void disableButtons()
    {
        _guildButtons.SetActive(false);
        _guildApplicationButtons.SetActive(false);
        _guildAppResponceNotificationButtons.SetActive(false);
    }
}
