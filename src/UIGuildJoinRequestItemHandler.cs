/*
 * A row for one pending join request that shows the player's name and three class levels, with
 * approve and reject buttons. setup must run before either click, because both clicks send the
 * stored request's player and request ids with this row as the callback. Both buttons are disabled
 * while the reply is pending, and only a connection error turns them back on and shows the
 * connect-error popup.
 */
using UnityEngine;

public class UIGuildJoinRequestItemHandler : MonoBehaviour, CGSCallback
{
	// -------------------------------------------------------------------------
	/* delegate true */
	public UILabel _name;
	public UIImageButton _approve;
	public UIImageButton _reject;
	public UILabel _warrior;
	public UILabel _mage;
	public UILabel _monk;
	public UIGuildMemberPanel _memberPanel;
	
	private GuildJoinRequest _request;
	
	
	// -------------------------------------------------------------------------
	/* public */
	
	// -------------------------------------------------------------------------
	/* private */
	public void OnCGSSuccess(CGSMessage msg) {
	}
	public void OnCGSError(CGSMessage msg) {
		_approve.isEnabled = true;
		_reject.isEnabled = true;
		GluonCGSManager.Instance.popupConnectError();
	}
	
	public void OnCGSLogicError(string opType, int errorCode) 
	{
	}
	
	// -------------------------------------------------------------------------
	/* function */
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
	public void setup(GuildJoinRequest request)
	{
		_request = request;
		_name.text = request._name;
		// Indexes 0, 1 and 2 go to the warrior, mage and monk labels, so _levels needs at least
		// three entries.
		_warrior.text = request._levels[0].ToString();
		_mage.text = request._levels[1].ToString();
		_monk.text = request._levels[2].ToString();
	}
	
	void OnClickAccept()
	{
		GuildManager.Instance.responseJoinRequeset(_request._playerId, _request._requestId,
		true, this);
		_approve.isEnabled = false;
		_reject.isEnabled = false;
	}
	
	void OnClickReject()
	{
		GuildManager.Instance.responseJoinRequeset(_request._playerId, _request._requestId,
													false,
													 this);
		_approve.isEnabled = false;
		_reject.isEnabled = false;
	}

	/* end */
}
