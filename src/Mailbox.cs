/*
 * Keeps a local copy of the player's server inbox along with its total and unread counts.
 * RequestGetInboxStatus reads both counts and then calls RequestGetAllMails, which clears the list
 * and asks for every page. Each page response wraps its messages, takes hidden ones back out of
 * the counts and re-sorts the list. Mail pushed by the server arrives through NewMailQueue and is
 * merged in the same way. A deletion goes to the server first, and the local copy is removed only
 * when the response reports success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using zenmetor;
using zenmetor.Telbeto;
using Zenmetor.Utils;

public class Mailbox
{
	/// <summary>
	/// Full compares the server total against this, not the list length.
	/// </summary>
	public const int MAX_SIZE = 100;
	public const int TELBETO_MAIL_PAGE_SIZE = 20;
	public List<MultiUseMailMessage> mailList;
	NewMailQueue newMailQueue;
	/// <summary>
	/// Set from the inbox status, then lowered for each hidden page message and raised for each
	/// shown pushed one.
	/// </summary>
	long totalMailCount;
	long unreadMailCount;
	bool _changed;

	public Mailbox()
	{
		totalMailCount = 0;
		Changed = false;
		mailList = new List<MultiUseMailMessage>();
		newMailQueue = new NewMailQueue();
		// The queue calls this handler on every notification, and the handler drains it.
		newMailQueue.onNewMessage += OnNewMessage;
	}

	///<summary>Mail that is not flagged as "read"</summary>
	public long NewMailCount
	{
		get { return unreadMailCount; }
	}

	public bool Changed
	{
		get { return _changed; }
		set { _changed = value;}
	}

	/// <summary>
	/// Holds the mail that a row last opened or marked for deletion; the delete dialog reads it
	/// from here.
	/// </summary>
	public MultiUseMailMessage ViewMail{get;set;}

	public bool Full
	{
		get
		{
			
			if (totalMailCount < MAX_SIZE)
				return false;
			return true;
		}
	}
	
	public void RequestGetInboxStatus()
	{
		Telbeto.Instance.GetInboxStatus(OnGetInboxStatusResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
	}
	
	private void OnGetInboxStatusResponse(GetInboxStatusMessage getInboxStatusMessage)
	{
		// A failed status response leaves the counts and the list as they were and requests no
		// pages.
		if(getInboxStatusMessage.succeeded)
		{
			totalMailCount = getInboxStatusMessage.response.totalMailCount;
			unreadMailCount = getInboxStatusMessage.response.unreadMailCount;
			
			RequestGetAllMails();
		}
	}

	public void CleanAllMails()
	{
		mailList.Clear();
		Changed = false;
	}

	//get every mails from inbox
	public void RequestGetAllMails()
	{
		// Clearing first makes the incoming pages replace the earlier list instead of adding to
		// it.
		CleanAllMails();
		// Integer division plus one: 45 mails give 2 + 1 = 3 requests, for pages 0, 1 and 2.
		// Exactly 40 mails also give 3.
		int totalPages = (int)totalMailCount / TELBETO_MAIL_PAGE_SIZE;
		totalPages += 1;
		for (int i = 0; i < totalPages; ++i)
		{
			// All page requests go out at once. Each insert re-sorts the list, so the final order
			// does not depend on which response lands first.
			Telbeto.Instance.GetMail(i, TELBETO_MAIL_PAGE_SIZE, false, null, OnGetNextPage, EW_CONST.GLUON_REQUEST_LONG_TIMEOUT);
		}
	}


	void OnGetNextPage(GetMailMessage getMailMessage)
	{
		// The static flag is raised only while this page's messages are built, and it is lowered
		// afterwards whether or not the page succeeded.
		MultiUseMailMessage._isInit = true;

		if(getMailMessage.succeeded && getMailMessage.response != null && getMailMessage.response.messages != null)
		{
			for(int i = getMailMessage.response.messages.Count - 1; i >= 0; i--)
			{
				MultiUseMailMessage m = new MultiUseMailMessage(getMailMessage.response.messages[i]);
				if(m._shouldShow)
				{
					InsertMailMessageChronologically(mailList, m);
				}
				else
				{
					// The status response counted hidden messages, so each one is taken back out
					// of both counts.
					totalMailCount--;
					unreadMailCount--;
				}
			}
			Changed = true;
		}

		MultiUseMailMessage._isInit = false;
	}
	
	//When get new mail from server 
	void OnNewMessage(NewMailQueue d_newMailQueue)
	{
		MultiUseMailMessage newMail;
		MailMessage messages;
		
		// Drains every queued message, so several notifications handled in one call are each
		// merged once.
		while((messages = d_newMailQueue.PopMessage()) != null)
		{
			newMail = new MultiUseMailMessage(messages);

			if(newMail._shouldShow)
			{
				// Only shown mail raises the counts. The sound below plays on every call, even if
				// every message was hidden.
				totalMailCount++;
				unreadMailCount++;
				InsertMailMessageChronologically(mailList, newMail);
			}
		}


		SoundManager.Instance.PlaySoundEffect("item_high_drop");

		_changed = true;
	}

	void OnSentMail(SendMailMessage sendMailMessage)
	{
	}

	private void InsertMailMessageChronologically(List<MultiUseMailMessage> list, MultiUseMailMessage m) 
	{
		// Appends the mail and then re-sorts the whole list rather than inserting it in place.
		list.Add(m);
		SortMailList();
	}
	
	private void RecursiveInsert(List<MultiUseMailMessage> list, MultiUseMailMessage m, int start, int end) 
	{
		MultiUseMailMessage a = list[start];
		MultiUseMailMessage b = list[end];
		if ((m.id == a.id && m.messageType == a.messageType)
		    || (m.id == b.id && m.messageType == b.messageType))
		{
			return;
		}
		if ( m.createDate <= a.createDate)
		{
			list.Insert(end + 1, m);
			return;
		}
		if (m.createDate >= b.createDate)
		{
			list.Insert(start, m);
			return;
		}
		int middle = (end + start) / 2;
		MultiUseMailMessage mm = list[middle];
		if (m.createDate < mm.createDate)
		{
			RecursiveInsert(list, m, start, middle);
			return;
		}
		RecursiveInsert(list, m, middle, end);
	}

	public void SortMailList()
	{
		_changed = true;
		mailList.Sort(MailDataCompare);
	}

	private int MailDataCompare(MultiUseMailMessage item1, MultiUseMailMessage item2)
	{
		long t1 = 0;
		long t2 = 0;

		long ss = 4611686018427387903L;
		// Unread mail gets an offset larger than any DateTime tick count (DateTime.MaxValue.Ticks
		// is about 3.2e18), so it always ranks above read mail. For example, a read mail at 100
		// ticks gets key 100, while an unread mail at 50 ticks gets offset + 50 and sorts first.
		t1 = (item1.isRead ? 0 : 1) * ss + item1.createDate.Ticks;
		t2 = (item2.isRead ? 0 : 1) * ss + item2.createDate.Ticks;
		
		// A larger key returns -1, which gives descending order: unread mail newest first, then
		// read mail newest first.
		if (t1 > t2)
			return -1;
		if (t1 == t2)
			return 0;
		return 1;
	}

	public void SendMailMessage(string from, string to, string subject, string body)
	{
		Telbeto.Instance.SendMail(from, to, subject, body, new List<string>(), OnSentMail, EW_CONST.GLUON_REQUEST_TIMEOUT);
	}
	
	public void RequestDeleteMail(string mailId)
	{
		Telbeto.Instance.DeleteMail(mailId, OnDeleteMailResponse, EW_CONST.GLUON_REQUEST_TIMEOUT);
	}

	private void OnDeleteMailResponse(DeleteMailMessage deleteMailMessage)
	{
		// Only a SUCCESS status removes the local copy; any other status leaves the mail listed.
		if (deleteMailMessage.response.status == GluonResponseStatus.SUCCESS)
		{
			DeleteMessageWithId(deleteMailMessage.response.id);
		}
	}

	public void DeleteMessageWithId(string id)
	{
		_changed = true;
		// Removes only the last entry with a matching id and lowers the total only then. The
		// unread count is not touched, and Changed is set even when nothing matched.
		for(int i = mailList.Count - 1; i >= 0; --i)
		{
			if(mailList[i].id == id)
			{
				mailList.RemoveAt(i);
				totalMailCount--;
				return;
			}
		}
	}

	public void MarkMailAsRead(MultiUseMailMessage mm)
	{
		// The guard keeps the count from going below zero and from dropping twice for the same
		// mail.
		if(!mm.isRead && unreadMailCount > 0)  unreadMailCount--;
		mm.isRead = true;

		// No callback is passed, so the mail stays marked as read locally whatever the server call
		// returns.
		Telbeto.Instance.MarkMailAsRead(mm.id, null, EW_CONST.GLUON_REQUEST_TIMEOUT);
	}
	
	public void SetNoDeletionWarning(bool val)
	{
		if(val)
			PlayerPrefs.SetInt("MAIL_DELETE_WARNING", 1);
		else
			PlayerPrefs.SetInt("MAIL_DELETE_WARNING", 0);
	}

	public bool IsNoDeletionWarning()
	{
		// A missing key reads as 0, so the confirmation dialog shows until the player turns it
		// off.
		int val = PlayerPrefs.GetInt("MAIL_DELETE_WARNING", 0);
		return val == 1 ? true : false;
	}
	
}
