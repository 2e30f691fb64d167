/*
 * Popup of actions on one guild member, picked from the member panel. setup stores the member item
 * and enables or swaps buttons according to GuildManager's rank and ownership checks. Click
 * handlers change rank, ask before kicking, send a friend request, open a private chat, or fetch
 * the member's attributes and open the TownPlayer screen. For a kick the popup passes itself as
 * the CGSCallback, so the server result returns here. Hiding only clears _isShow; OnFinishTween
 * then deactivates the object and deselects the item.
 */
using UnityEngine;
using System.Collections.Generic;
using zenmetor.Telbeto;

public class UIGuildMemberPopup : MonoBehaviour,CGSCallback {
    public UIImageButton _upBtn;
    public UIImageButton _downBtn;
    public UIImageButton _deleteBtn;
    public UIImageButton _friendBtn;
    public UIImageButton _upToGuildBtn;
    public UIImageButton _chatBtn;
    public TweenPosition _tween;
    public UIGuildMemberPanel _memberPanel;

    /// <summary>
    /// Set by setup and read without null checks by every click handler, so setup must run first;
    /// it is cleared after a successful kick.
    /// </summary>
    private UIGuildMemberItem _memberItem;

    /// <summary>
    /// True from setup until OnClickHide; OnFinishTween reads it to tell a finished hide from a
    /// finished show.
    /// </summary>
    private bool _isShow;
    /// <summary>
    /// Player being looked up, created in OnClickEquip and filled by the attribute response before
    /// it is handed to UITownPlayer.
    /// </summary>
    private EWPlayerInfo _ewPlayer;

    /// <summary>
    /// Reached after fireMember succeeds; the member is removed while _memberItem is still set, and
    /// the field is nulled only afterwards.
    /// </summary>
    public void OnCGSSuccess(CGSMessage msg) {
        _memberPanel.removeMember(_memberItem._member);
        OnClickHide();
        _memberItem = null;
        GuildManager.Instance.resetOnlineCount();
        AnalyticManager.Instance.TrackGuild("remove", "GUILD_REMOVE");
    }

    /// <summary>
    /// Transport failures show the generic connection popup; server-side errors go to
    /// OnCGSLogicError with their code.
    /// </summary>
    public void OnCGSError(CGSMessage msg) {
        GluonCGSManager.Instance.popupConnectError();
    }

    public void OnCGSLogicError(string opType, int errorCode) {
        UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode.ToString(), null);
    }
    void Start() {
        _isShow = false;
    }

    void Update() {
    }

    /// <summary>
    /// Acts only when the popup has been hidden; a tween that ends while it is shown changes
    /// nothing.
    /// </summary>
    private void OnFinishTween() {
        if (!_isShow) {
            gameObject.SetActive(false);
            if (_memberItem != null) {
                _memberItem.onSelect(false);
            }
        }
    }

    /// <summary>
    /// Must be called before any click handler, because each of them dereferences _memberItem.
    /// </summary>
    public void setup(UIGuildMemberItem item) {
        _isShow = true;
        _memberItem = item;
        _downBtn.isEnabled = GuildManager.Instance.canChangeRank(_memberItem._member, false);
        _upBtn.isEnabled = GuildManager.Instance.canChangeRank(_memberItem._member, true);
        _deleteBtn.isEnabled = GuildManager.Instance.canFire(_memberItem._member);
        _friendBtn.isEnabled = false;
        // The up-to-leader button copies the up button's state because only one of the two is made
        // visible below.
        _upToGuildBtn.isEnabled = _upBtn.isEnabled;
        // Chat is disabled only when the selected member is the viewer.
        _chatBtn.isEnabled = !(GuildManager.Instance.SelfMember == _memberItem._member);

        // When the viewer owns the guild and the target is someone else with role at least
        // RANKS[2], the promote button is swapped for the up-to-leader one.
        if (GuildManager.Instance.OwnerMember == GuildManager.Instance.SelfMember &&
            GuildManager.Instance.SelfMember != _memberItem._member &&
            (int)_memberItem._member._attrs["role"] >= GuildManager.RANKS[2]) {
            _upBtn.gameObject.SetActive(false);
            _upToGuildBtn.gameObject.SetActive(true);
        } else {
            _upBtn.gameObject.SetActive(true);
            _upToGuildBtn.gameObject.SetActive(false);
        }

        // don't add self to friend lol; and friend 
        if (GluonManager.Instance.Friends.GetFriend(_memberItem._member._id) == null &&
            _memberItem._member._id != GuildManager.Instance.SelfMember._id) {
            // Starts disabled above and is turned on only here.
            _friendBtn.isEnabled = true;
        }
    }

    void OnClickUp() {
        SoundManager.Instance.PlaySoundEffect("button_normal");
        // Same owner and role test as setup: this branch asks for confirmation before promoting,
        // while other cases change rank at once.
        if (GuildManager.Instance.OwnerMember == GuildManager.Instance.SelfMember &&
            (int)_memberItem._member._attrs["role"] >= GuildManager.RANKS[2]) {
            string message = string.Format(Localization.instance.Get("IDS_GUILD_PROMOTION_TO_LEADER"), _memberItem._member._name);
            // Set before the dialog opens, so it is already true whatever button the player
            // presses.
            _memberItem._isUpToLeader = true;
            UIMessageBoxManager.Instance.ShowMessageBox(message, Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"),
                MB_TYPE.MB_OKCANCEL, new UIMessageBox.OnClickCallback(confrimPromote));
        } else {
            _memberItem._isUpToLeader = false;
            GuildManager.Instance.changeMemberRank(true, _memberItem._member, _memberItem);
        }
    }

    /// <summary>
    /// Only OK promotes; any other button leaves the rank unchanged.
    /// </summary>
    void confrimPromote(ID_BUTTON btn) {
        if (btn == ID_BUTTON.ID_OK) {
            GuildManager.Instance.changeMemberRank(true, _memberItem._member, _memberItem);
        }
    }

    void OnClickDown() {
        // Clears any flag a previous promote click left on the item before demoting.
        _memberItem._isUpToLeader = false;
        SoundManager.Instance.PlaySoundEffect("button_normal");
        GuildManager.Instance.changeMemberRank(false, _memberItem._member, _memberItem);
    }

    void OnClickDelete() {
        SoundManager.Instance.PlaySoundEffect("button_normal");
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GUILD_MANAGE_KICK_OUT"), Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"),
            MB_TYPE.MB_YESNO, new UIMessageBox.OnClickCallback(onConfirmFire));
    }

    void OnClickFriend() {
        SoundManager.Instance.PlaySoundEffect("button_normal");
        GluonManager.Instance.Friends.SendFriendRequest(_memberItem._member._name);
    }

    /// <summary>
    /// Builds a player record holding only the id and hands getSearchAttribute to ConnectManager
    /// instead of calling it directly; the response acknowledges that same delegate.
    /// </summary>
    void OnClickEquip() {
        SoundManager.Instance.PlaySoundEffect("button_normal");
        _ewPlayer = new EWPlayerInfo();
        _ewPlayer._id = _memberItem._member._id;
        ConnectManager.Instance.RegisterHandler(new ConnectManager.sourceAPIDelegate(getSearchAttribute));
    }

    private void getSearchAttribute() {
        List<string> getAttributeRequest = GluonPlayerAttributes.GetAttributesForSearch();
        // Asks for the search attribute set with the long timeout; the reply arrives in
        // OnGetPlayerInformationResponse.
        Gluon.Instance.GetAttributes(_ewPlayer._id, getAttributeRequest, OnGetPlayerInformationResponse, EW_CONST.GLUON_REQUEST_LONG_TIMEOUT);
    }

    /// <summary>
    /// On success it acknowledges the request, fills nickname and attributes (skipped when the list
    /// is empty), publishes the player through UITownPlayer's static fields and opens TownPlayer.
    /// </summary>
    private void OnGetPlayerInformationResponse(GetAttributesMessage getAttributesMessage) {
        if (getAttributesMessage.succeeded) {
            ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(getSearchAttribute));
            _ewPlayer.Nickname = getAttributesMessage.response.playerInfo.nickName;
            if (getAttributesMessage.response.attributes.Count > 0) {
                PlayerInfoManager.InitializePlayerAttributes(_ewPlayer, getAttributesMessage.response.attributes);
            }
            UITownPlayer._activePlayerInfo = _ewPlayer;
            UITownPlayer._openShowPlayerClass = getMaxGSRole();
            UIManager.Instance.OpenUI("TownPlayer");
        }
        else {
            // A failure sends a negative acknowledgement tagged with an error code and this
            // method's name, and no screen opens.
            ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(getSearchAttribute), false,
                "99999", "OnGetPlayerInformationResponse");
        }
    }

    /// <summary>
    /// Returns the index of the first highest _gs entry. If there are no entries or all are zero, it
    /// falls back to the viewer's current role. Example: gs
    /// {5,9,3} gives 1, and {7,7,2} gives 0.
    /// </summary>
    private int getMaxGSRole() {
        // Starts true only when the first entry is positive; any later strict improvement also
        // sets it, so {0,0,4} gives 2.
        bool recordSetted = _memberItem._member._gs.Length > 0 && _memberItem._member._gs[0] > 0;
        int maxGsRole = 0;
        for (int i = 1; i < _memberItem._member._gs.Length; i++) {
            // Strict comparison keeps the earliest of equal maxima.
            if (_memberItem._member._gs[i] > _memberItem._member._gs[maxGsRole]) {
                maxGsRole = i;
                recordSetted = true;
            }
        }

        if (recordSetted) {
            return maxGsRole;
        }
        else {
            return PlayerInfoManager.Singleton.AccountProfile._curRole;
        }
    }

    /// <summary>
    /// Closes the guild UI and opens TownHome first, since the UITownChat object is fetched only
    /// after that.
    /// </summary>
    void OnClickChat() {
        UIManager.Instance.CloseUI("Guild");
        UIGuildManagementHandler._isShow = false;

        zenmetor.Telbeto.PlayerInfo playerInfo = new zenmetor.Telbeto.PlayerInfo(_memberItem._member._id, _memberItem._member._name);
        UIManager.Instance.OpenUI("TownHome");

        GameObject uiTownCaht = UIManager.Instance.GetUI("UITownChat");
        UIChatHandler uiChatHandler = uiTownCaht.GetComponent<UIChatHandler>();
        uiChatHandler.SelectPrivateChannel(playerInfo);
    }

    /// <summary>
    /// Only Yes kicks; passing this routes the result to OnCGSSuccess or the error callbacks.
    /// </summary>
    public void onConfirmFire(ID_BUTTON button) {
        if (button == ID_BUTTON.ID_YES) {
            GuildManager.Instance.fireMember(_memberItem._member, this);
        }
    }

    /// <summary>
    /// Also called from OnCGSSuccess after a kick; it only clears the flag, and the tween end does
    /// the deactivation.
    /// </summary>
    public void OnClickHide() {
        SoundManager.Instance.PlaySoundEffect("button_cancel");
        _isShow = false;
    }
}
