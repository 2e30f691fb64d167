/*
 * A member row in the guild member list. It shows the rank position, name, role, contribution, the
 * top class with its level and gear score, and victory points. Taps are detected by hand: OnPress
 * records the touch start, and Update marks a move when the finger drifts past
 * CheatManager._cheatTouch or ends the press on a multi-touch. OnRelease then toggles selection
 * and the panel's popup, but only for a tap that did not move. Role-change replies come back
 * through this row's callbacks, which update the local roles and rebuild the panel.
 */
using UnityEngine;

public class UIGuildMemberItem : MonoBehaviour, CGSCallback
{
	// -------------------------------------------------------------------------
	/* delegate true */
	
	public UILabel _rank;
	public UILabel _name;
	public UILabel _post;
	public UILabel _contribute;
    public GameObject _selectBg;
    public UILabel _vp;
    public UILabel _vpAll;
    public UILabel _level;
    public UILabel _gs;
    public UILabel _classTitle;
	
	public UIGuildMemberPanel _memberPanel;
	public GuildMember _member;
	private Vector2 _pos;
	private bool	_isPress;
	public bool _isUpToLeader ;
	
	public Color usualColor;
	public float alfa = 0.1f;
	private bool isLighten;
	private bool _isMove;
	
	public Color selfColor = new Color (1,1,1,1);
	public Color friendColor = new Color (0.8f,0.8f,1,1);
	
	private bool isSelected;
	// -------------------------------------------------------------------------
	/* public */
	
	// -------------------------------------------------------------------------
	/* private */
	public void OnCGSSuccess(CGSMessage msg) {
		if(msg.OP == GluonCGSManager.CGSMessageOP.change_guild_role.ToString()){
	    	onChangeRank(msg);
			_memberPanel._popup.setup(this);
		}
	}
	public void OnCGSError(CGSMessage msg) {
	    if(msg.OP == GluonCGSManager.CGSMessageOP.change_guild_role.ToString()){
    		onChangeRankError();
	    }
	}
	
	public void OnCGSLogicError(string opType, int errorCode)
	{
	    UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode.ToString(), null);
	}
	
	// -------------------------------------------------------------------------
	/* function */
	public void onSelect(bool isSelect){
		_selectBg.SetActive(isSelect);
		isSelected = isSelect;
	}
	
	void Start()
	{
		_selectBg.SetActive(false);
	}

	public void setup(UIGuildMemberPanel panel, GuildMember mem, int rankind, bool isShowBg)
	{
		// A null member hides the row instead of filling it.
		if(mem == null)
		{
			this.gameObject.SetActive(false);
			return;
		}
		
		_memberPanel = panel;
		onSelect(false);
		this.gameObject.SetActive(true);
		_member = mem;
		
		isLighten = isShowBg;
		UISprite backgroundSprite = (UISprite)this.transform.FindChild("background").GetComponent<UISprite>();
		if(isLighten)
		{
		    Color c = backgroundSprite.color;
		    // Alternate rows keep the sprite's color at alpha alfa (0.1 by default), and the other
		    // rows become fully transparent.
		    backgroundSprite.color =  new Color(c.r,c.g, c.b, alfa);
		}else{
		    backgroundSprite.color =  new Color(0,0,0,0);
		}
		_rank.text = rankind.ToString();
		FillUpData();
		
		_memberPanel.hidePopup();
		this.onSelect(false);
	}
	
	private void FillUpData() {		
		_name.text = _member._name;
	
		// A non-owner whose role is above RANKS[2] is capped to RANKS[2] in the local attrs, so
		// only the owner shows the top rank.
		int role = (int) _member._attrs["role"];
		if (_member != GuildManager.Instance.OwnerMember && role > GuildManager.RANKS[2]) {
			_member._attrs["role"] = GuildManager.RANKS[2];
		}
		
        _post.text =
            Localization.instance.Get("IDS_GUILD_RANK_" + _member._attrs["role"].ToString());
		
		if(_member._attrs.ContainsKey("contribution")){
			int contribution = int.Parse(_member._attrs["contribution"].ToString());
			_contribute.text = Utils.GetSplitNumberString(contribution);
		}else{
			_contribute.text = "0";
		}
		
		// Picks the class slot with the highest level and breaks ties by gear score; on a full tie
		// the earlier index wins. Levels {30,45,45} with gs {900,800,1200} give index 2. _gs needs
		// at least as many entries as _levels.
		int highestLevel = _member._levels[0];
        int highestGs = _member._gs[0];
		int highestRank = 0;
        for (int i=0; i<_member._levels.Length; ++i) {
            if (_member._levels[i] > highestLevel) {
				highestLevel = _member._levels[i];
                highestGs = _member._gs[i];
                highestRank = i;
			}
            else if (_member._levels[i] == highestLevel) {
                if (_member._gs[i] > highestGs) {
                    highestGs = _member._gs[i];
                    highestRank = i;
                }
			}
        }
        
        string curClass = Localization.instance.Get("IDS_NAME_CLASS_MAGE");
        // Index 0 maps to mage, 1 to warrior, and any other index to monk.
        switch (highestRank)
        {
            case 0:
                curClass = Localization.instance.Get("IDS_NAME_CLASS_MAGE");
                break;
            case 1:
                curClass = Localization.instance.Get("IDS_NAME_CLASS_WARRIOR");
                break;
            case 2:
            default:
                curClass = Localization.instance.Get("IDS_NAME_CLASS_MONK");
                break;
        }
        
        _classTitle.text = curClass;
        _level.text = string.Format("{0} {1}", Localization.instance.Get("IDS_GUILD_MEMBER_LV"), _member._levels[highestRank]);
        _gs.text = Utils.GetSplitNumberString(_member._gs[highestRank]);
		
		// VP shows only during a tournament; otherwise the label is blank.
		if(GuildManager.Instance.HasTournament)
		{
			_vp.text = Utils.GetSplitNumberString(GuildManager.Instance.getMemberVp(_member));
		}
		else
		{
			_vp.text = string.Empty;
		}
        _vpAll.text = string.Format(Localization.instance.Get("IDS_GUILD_MEMBER_TOTAL_VP"), Utils.GetSplitNumberString(_member._allVp));
        
	}
	
	private void onChangeRank(CGSMessage msg)
	{
	    // When the change handed over leadership, this member becomes the owner locally.
	    if(_isUpToLeader)
	    {
	        GuildManager.Instance.OwnerMember = _member;
	    }
	    // Both roles arrive as doubles and are cast to int.
	    GuildManager.Instance.SelfMember._attrs["role"] = 
	          (int)(double) msg.getValue("manager_role");
        int changedRole =	(int)(double) msg.getValue("changed_role");
        // Promotion is judged against the role before the update, so this line must come before
        // the assignment: a member moved from role 1 to role 2 is tracked as promoted.
        bool isPromoted = changedRole > (int)_member._attrs["role"];
	    _member._attrs["role"] = 	changedRole;
	    onSelect(true);
	    if(isPromoted)
	    {
	    	AnalyticManager.Instance.TrackGuild(changedRole.ToString(), "GUILD_PROMOTED");
		} else {
	    	AnalyticManager.Instance.TrackGuild(changedRole.ToString(), "GUILD_DEMOTED");
		}
	    _memberPanel.show();
	}
	
	private void onChangeRankError()
	{
		GluonCGSManager.Instance.popupConnectError();
	}
	
	
	// -------------------------------------------------------------------------
	/* support */
	
	private void OnPress()
	{
	    if(_isPress)
	        return;
	     _isPress = true;
		 _isMove = false;
		 // The start position comes from the first touch.
		 _pos = Input.touches[0].position;
	}
	
	void Update()
	{
	     
	     if(_isPress)
	     {
            // Single press
            if(Input.touchCount == 1)
            {
	            Vector2 newpos = Input.touches[0].position;
				
				// _isMove is sticky: once the finger drifts past the threshold on either axis, the
				// press can no longer count as a tap.
				_isMove = _isMove 
					|| (Mathf.Abs(newpos.x - _pos.x) > CheatManager._cheatTouch
					|| Mathf.Abs(newpos.y - _pos.y) > CheatManager._cheatTouch);
            }
            else // Cancel 
            {
                // Any touch count other than one ends the press through OnRelease.
                OnRelease();
            }
	     }
	}
	
	private void OnRelease()
	{
		_isPress = false;
		
		if(!_isMove)
		{
			SoundManager.Instance.PlaySoundEffect("button_normal");
			
			// An unselected row opens the popup for itself, and a selected one closes it.
			if(!isSelected)
			{
				_memberPanel.showPopup(this);
				onSelect(true);
			}
			else
			{
				_memberPanel.hidePopup();
				onSelect(false);
			}
			
			
		}
	}
	
	// -------------------------------------------------------------------------
	
}
