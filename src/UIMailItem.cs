/*
 * Drives one inbox row. Its setters write text and icons into the row's widgets, and Update
 * matches the unread marker and the delete button to the mail every frame. Clicks store the mail
 * in Mailbox.ViewMail and then open the read screen or the delete flow.
 */
using UnityEngine;

public class UIMailItem : MonoBehaviour, UITimer.UITimeUp 
{
	public UILabel 		_subject;
	public UILabel		_author;
	public UILabel		_date;
	public GameObject	_unRead;
	public GameObject	_deleteButton;
	public UIAnchor		_left;
	public UIAnchor		_right;
	public UIStretch	_stretch;
	public UISprite		_titleIcon;
	public UITimer		_timer;

	MultiUseMailMessage _mail;

	bool _canDelete;

	// Use this for initialization
	void Start () 
	{
		_left.uiCamera = UIManager.Instance.MainCamera;
		_right.uiCamera = UIManager.Instance.MainCamera;
		_stretch.uiCamera = UIManager.Instance.MainCamera;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_mail != null)
		{
			_unRead.SetActive(!_mail.isRead);
			// The delete button shows only for read mail that the row was allowed to delete.
			_deleteButton.SetActive(_mail.isRead && _canDelete);
		}
	}

	public void OnTimeUp()
	{
		// When the countdown ends, its text is replaced with the expired label.
		_timer._timerText.text = Localization.instance.Get("IDS_MAIL_EXPIRE");
	}

	public string Subject
	{
		set{	_subject.text = value;}
	}

	public string TitleIcon
	{
		set{	_titleIcon.spriteName = value;}
	}

	public bool CanDelete
	{
		set{_canDelete = value;}
	}

	public string Date
	{
		set{	_date.text = value;}
	}

	public string Author
	{
		set{	_author.text = value;}
	}

	public MultiUseMailMessage Mail
	{
		set{_mail = value;}
	}

	void OnClick() {
		TelbetoManager.Instance.Mailbox.ViewMail = _mail;
		UIManager.Instance.OpenUI("ReadMail_Friend");

		SoundManager.Instance.PlaySoundEffect("menu_scroll");
	}
	
	void OnClickDeleteMail()
	{
		// ViewMail is set first because the confirmation dialog reads the mail from there.
		TelbetoManager.Instance.Mailbox.ViewMail = _mail;
		// With the warning turned off, the delete request goes out without the dialog.
		if(!TelbetoManager.Instance.Mailbox.IsNoDeletionWarning())
			UIManager.Instance.OpenUI("DeleteMail");
		else
			TelbetoManager.Instance.Mailbox.RequestDeleteMail(_mail.id);
	}
}
