/*
 * Lists the player's mail under a chosen filter and keeps the unread badge current. Update polls
 * the mailbox's Changed flag and, when it is set, rebuilds the whole list and the badge.
 * DisplayMaillist clears the flag afterwards, so a filter button only has to change _currentFilter
 * and set Changed to get a rebuild on the next frame. Each row is a prefab copy whose UIMailItem
 * gets the subject, author, icon, date, an optional gift timer and the mail itself.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zenmetor.Telbeto;

public class UIMailboxHandler : MonoBehaviour
{
    public GameObject _mailItemPrefab;
	public UIGrid _mailsGrid;
    public GameObject _unreadMaker;
    public GameObject _noneMailInFilter;
    public UIScrollBar _uiScrollbar;
	MultiUseMailMessage.MessageType _currentFilter;
    /// <summary>
    /// The list starts unfiltered each time the component wakes.
    /// </summary>
    private void Awake()
    {
        _currentFilter = MultiUseMailMessage.MessageType.MAIL_ALL;
    }

    void OnInitialize()
    {
        LevelManager.Singleton.StopActorMoving();
        UpdateUnreadMailState();
        GluonManager.Instance.Mailbox.SortMailList();
    }

    void UpdateUnreadMailState()
    {
        // The badge shows the new-mail count and is hidden when the count is zero.
        if (GluonManager.Instance.Mailbox.NewMailCount > 0)
        {
            _unreadMaker.SetActive(true);

            UILabel lbCount = _unreadMaker.GetComponentInChildren<UILabel>();
            lbCount.text = GluonManager.Instance.Mailbox.NewMailCount.ToString();
        }
        else
        {
            _unreadMaker.SetActive(false);
        }
    }
    
    void Update()
    {
        if (GluonManager.Instance.Mailbox.Changed == true)
        {
            DisplayMaillist();
            UpdateUnreadMailState();
        }
    }

	/// <summary>
	/// Rebuilds from scratch on each change: destroys all rows, then adds a row for each of the
	/// first 100 mails that passes the filter.
	/// </summary>
	void DisplayMaillist()
	{
		// remove all
        ClearMailList();
		
        List<MultiUseMailMessage> maillist = GluonManager.Instance.Mailbox.mailList;
		// The cap applies before filtering, so the unread and type filters only look among the
		// first 100 mails.
		int cnt = System.Math.Min(maillist.Count, 100);
		List <MultiUseMailMessage>  list = maillist.GetRange(0, cnt);
		
        if (_currentFilter == MultiUseMailMessage.MessageType.MAIL_ALL)
        {
			foreach(MultiUseMailMessage mail in list)
			{
				AddNewMailItem(mail);
			}
        }
        else if (_currentFilter == MultiUseMailMessage.MessageType.MAIL_UNREAD)
        {
			foreach(MultiUseMailMessage mail in list)
			{
				if (!mail.isRead)
				{
					AddNewMailItem(mail);
				}
            }
        }
        else
        {
			// Other filters are bit masks of message types, and a mail matches when its type
			// shares a bit; the invite mask FRIEND_INVITE | GUILD_INVITE matches both kinds.
			foreach(MultiUseMailMessage mail in list)
			{
				if ((_currentFilter & mail.messageType) != 0)
				{
					AddNewMailItem(mail);
				}
            }
        }
		
		// ClearMailList has already detached the old rows, so only rows added in this pass are
		// counted.
		if (_mailsGrid.transform.childCount == 0)
        {
            _noneMailInFilter.SetActive(true);
        }
		else
        {
            _noneMailInFilter.SetActive(false);
        }
        // Cleared last, so one change causes one rebuild.
        GluonManager.Instance.Mailbox.Changed = false;
    }

	/// <summary>
	/// Builds one row. Defaults come first, so a type with no case keeps the common icon, can be
	/// deleted and shows no timer.
	/// </summary>
	void AddNewMailItem(MultiUseMailMessage mail)
    {
        GameObject mailItem = Instantiate(_mailItemPrefab) as GameObject;
        UIMailItem mailItemHandler = mailItem.GetComponent<UIMailItem>();

        bool init_success = true; // init mail item success flag

        mailItemHandler.TitleIcon = "mail_common";
        mailItemHandler.CanDelete = true;
        mailItemHandler._timer.setVisible(false);
        mailItemHandler._timer.stopTimer();
        mailItemHandler._timer._messageTarget = mailItemHandler;

        switch (mail.messageType)
        {
            case MultiUseMailMessage.MessageType.FRIEND_INVITE:
                string opCode; string from; string name;
                Utils.DecodeMailBody(mail.body, out opCode, out from, out name);
                mailItemHandler.Author = name;
                mailItemHandler.TitleIcon = "mail_invitefriend";
                if (opCode == "FriendRequest") // friend request
                {
					mailItemHandler.Subject =Localization.instance.Get("IDS_FRIENDS_INVITATION_TITLE");
                }
                else // friend accept
                {
					mailItemHandler.Subject =Localization.instance.Get("IDS_FRIENDS_ACCEPT_TITLE");
                }
                break;
            case MultiUseMailMessage.MessageType.GUILD_FIRE:
                mailItemHandler.Author =Localization.instance.Get("IDS_MAIL_SYSTEM");
                mailItemHandler.TitleIcon = "mail_invitefriend";
				mailItemHandler.Subject =Localization.instance.Get("IDS_MAIL_GUILD_NOTIFICATION");
                
                break;
            case MultiUseMailMessage.MessageType.GUILD_INVITE:
                mailItemHandler.Subject =Localization.instance.Get("IDS_GUILD_INVITATION_TITLE");
                mailItemHandler.Author = mail.fromPlayerInfo.nickName;
                break;
            case MultiUseMailMessage.MessageType.GUILD_APPLICATION:
            case MultiUseMailMessage.MessageType.GUILD_APPLICATION_ACCEPTED:
            case MultiUseMailMessage.MessageType.GUILD_APPLICATION_REJECTED:
                // The decoded body is written back into the mail, so later reads of this mail's
                // body get the decoded text.
                mail.body = Utils.decodeUnicode(mail.body);

                Hashtable msgBody = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(mail.body);
                mailItemHandler.Subject = Localization.instance.Get(msgBody["subject"].ToString());
                mailItemHandler.Author = msgBody["from"].ToString();
                break;
            case MultiUseMailMessage.MessageType.SYSTEM_GIFT:
            case MultiUseMailMessage.MessageType.TOURNAMENT_GIFT:
                mail.body = Utils.decodeUnicode(mail.body);
                mailItemHandler.TitleIcon = "mail_gift";


                mailItemHandler.CanDelete = false;
                Hashtable giftMsgBody = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(mail.body);
                mailItemHandler.Subject = Localization.instance.Get(giftMsgBody["subject"].ToString());
                mailItemHandler.Author = Localization.instance.Get(giftMsgBody["from"].ToString());
                //when mail type is TOURNAMENT_GIFT _timer should ref to 'expire_time'
                if(giftMsgBody.ContainsKey("effective_time"))
                {
                    mailItemHandler._timer.setVisible(true);
                    DateTime effectTime = TimeUtils.ConvertFromStringWithSplit(giftMsgBody["effective_time"].ToString(),"- :");
                    DateTime expireTime = TimeUtils.ConvertFromStringWithSplit(giftMsgBody["expire_time"].ToString(),"- :");
                    DateTime now= GluonManager.Instance.serverTime;
                    if(now >= expireTime)
                    {
                        mailItemHandler._timer._timerText.text = Localization.instance.Get("IDS_MAIL_EXPIRE");
                    }
                    else if(now < effectTime)
                    {
                        mailItemHandler._timer._timerText.text = Localization.instance.Get("IDS_MAIL_NOT_EFFECTIVE");
                    }
                    else
                    {
                        mailItemHandler._timer.startTimer(expireTime);
                    }
                }
                break;
        }

        if (init_success)
        {
            mailItem = NGUITools.AddChild(_mailsGrid.gameObject, mailItem, false);
			mailItem.SetActive(true);
			_mailsGrid.repositionNow = true;
			string fomat =Localization.instance.Get("IDS_MAIL_DATE");
            mailItemHandler.Date = string.Format(fomat,mail.createDate.Year,mail.createDate.Month,mail.createDate.Day);
            mailItemHandler.Mail = mail;// we need this when select the mail
		}
	}

    void OnGetAllMailsResponse(GetMailMessage getMailMessage)
    {        
        List <MailMessage> messages = getMailMessage.response.messages;

        foreach (MailMessage mail in messages)
        {
            string opCode; string from; string name;
            Utils.DecodeMailBody(mail.body, out opCode, out from, out name);
        }        
    }

    /// <summary>
    /// Children are copied to a list first because a transform cannot be changed while its children
    /// are enumerated. Each one is unparented before it is destroyed, so it leaves the grid at
    /// once.
    /// </summary>
    void ClearMailList()
    {
        List <Transform> cList = new List<Transform>();
        foreach(Transform t in _mailsGrid.transform)
        {
            cList.Add(t);
        }
        
        foreach(Transform t in cList)
        {
            t.parent = null;
            NGUITools.Destroy(t.gameObject);
        }


        cList.Clear();
    }
    
    void OnClickBackToTown()
    {
        UIManager.Instance.OpenUI("TownHome");
        UIManager.Instance.CloseUI("Mailbox");
    }

    /// <summary>
    /// Toggle callbacks fire for both states; only the newly active one acts, setting Changed and
    /// resetting the scrollbar to 0.
    /// </summary>
    void OnClickAllButton(bool isActive)
    {
        if (isActive)
        {
			_currentFilter = MultiUseMailMessage.MessageType.MAIL_ALL;
			GluonManager.Instance.Mailbox.Changed=true;
			_uiScrollbar.scrollValue = 0f;
		}
    }

    void OnClickUnreadButton(bool isActive)
    {
        if (isActive)
        {
            _currentFilter = MultiUseMailMessage.MessageType.MAIL_UNREAD;
            GluonManager.Instance.Mailbox.Changed = true;
			_uiScrollbar.scrollValue = 0f;
        }
    }

    /// <summary>
    /// Joins the two invite types into one mask for the bit test in DisplayMaillist.
    /// </summary>
    void OnClickInviteButton(bool isActive)
    {
        if (isActive)
        {
            _currentFilter = MultiUseMailMessage.MessageType.FRIEND_INVITE |
                MultiUseMailMessage.MessageType.GUILD_INVITE;

            GluonManager.Instance.Mailbox.Changed = true;
			_uiScrollbar.scrollValue = 0f;
        }
    }

    void OnClickSystemButton(bool isActive)
    {
        if (isActive)
        {
            // Joins both gift types into one mask, so system and tournament gifts are listed
            // together.
            _currentFilter = MultiUseMailMessage.MessageType.SYSTEM_GIFT |
                                MultiUseMailMessage.MessageType.TOURNAMENT_GIFT;
            
            GluonManager.Instance.Mailbox.Changed = true;
			_uiScrollbar.scrollValue = 0f;
        }
    }
}
