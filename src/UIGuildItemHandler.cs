/*
 * A row in a guild list that sends a join request for the guild it shows. OnClickJoin keeps the
 * operation id returned by requestJoinGuild and disables the button. The success and error
 * callbacks ignore any message whose OPID differs, so only the reply to this row's latest request
 * acts on it. After a reply, the button comes back only if the player has no guild and the guild
 * still has room.
 */
using UnityEngine;

public class UIGuildItemHandler : MonoBehaviour, CGSCallback
{
	// -------------------------------------------------------------------------
	/* delegate true */
	
	// -------------------------------------------------------------------------
	/* public */
	public UILabel	_name;
	public UILabel	_level;
	public UILabel	_money;
	public UILabel	_honer;
	public UILabel	_member;
	public UIImageButton _button;
	public bool IsOpen
	{
		get { return _isOpen; }
		set { _isOpen = value; }
	}
	private bool	_isOpen;
	public int Size
	{
		get { return _size; }
		set { _size = value; }
	}
	private int		_size;
	public int MaxSize
	{
		get { return _maxSize;}
		set { _maxSize = value;}
	}
	private int		_maxSize;
	
	private string _currentOPID;
	// -------------------------------------------------------------------------
	/* private */
	
	// -------------------------------------------------------------------------
	/* function */
	private bool isJoinAble()
	{
		// Joining needs a member count strictly below the cap: Size 19 with MaxSize 20 allows it,
		// and 20 with 20 does not.
		return _maxSize > _size;
	}
	public void OnCGSSuccess(CGSMessage msg) {
		if(this._currentOPID!=msg.OPID)
			return;
		
		UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("send request"),
													Localization.instance.Get("success"),
													MB_TYPE.MB_OK
													);
		// The manager's error flag is set and tryToOpenGuildUI(true) is called only when IsOpen is
		// set; for other guilds the row only updates its button.
		if(_isOpen == true)
		{
			GuildManager.Instance.IsGetGuildError = true;
			GuildManager.Instance.tryToOpenGuildUI(true);
		}
		
		setButtonEnable(!GuildManager.Instance.HasGuild);
	}
	public void OnCGSError(CGSMessage msg) {
		if(this._currentOPID!=msg.OPID)
			return;
		
		GluonCGSManager.Instance.popupConnectError();
		setButtonEnable(!GuildManager.Instance.HasGuild);
	}
	
	public void OnCGSLogicError(string opType, int errorCode)
	{
		UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("guild is full"),
													Localization.instance.Get("failed"),
													MB_TYPE.MB_OK
													);
		// Any logic error is reported as a full guild, and this row's button stays off.
		setButtonEnable(false);
	}
	/* init */
	void Start()
	{
	
	}
	
	/* update */
	void Update()
	{
	
	}
	
	// -------------------------------------------------------------------------
	/* support */
	void OnClickJoin()
	{
		// The id is kept so the callbacks can match replies, and disabling right away stops a
		// second request while one is pending.
		_currentOPID = GuildManager.Instance.requestJoinGuild(_name.text, MaxSize, IsOpen, this);
		setButtonEnable(false);
	}
	
	/// <summary>
	/// True is still gated by capacity, so the button can stay off; false always disables it.
	/// </summary>
	public void setButtonEnable(bool isEnable)
	{
		if(isEnable)
		{
			_button.isEnabled = isJoinAble();
		}
		else
		{
			_button.isEnabled = false;
		}
	}

	/* end */
}
