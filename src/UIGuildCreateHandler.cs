/*
 * Runs the guild-creation screen: it shows the player's level and GS against the configured
 * requirements, shows the creation cost and enables the create button only when the requirements
 * and funds allow. Pressing create rechecks the requirements, validates the trimmed name and asks
 * GuildManager to create the guild with this object as the callback. The server result arrives
 * through the CGSCallback methods, and on success the player joins the new guild and gets an OK
 * box that closes the screen. When CheatManager._clientCheck is false, the client-side requirement
 * and name checks are skipped.
 */
using System;
using Zenmetor;
using UnityEngine;

public class UIGuildCreateHandler : MonoBehaviour, CGSCallback
{
    private const int MAX_NAME = 6;
    private const int MIN_NAME = 2;
    public UILabel _guildName;
    public UITopPanel _topPanel;
    public UILabel _desCan;
    public UIImageButton _createBtn;

    public UILabel _gsText;
    public UILabel _levelText;

    public GameObject _costs;
    public UILabel _costAmount;
    public GameObject _costHc;
    public GameObject _costSc;

    public UILabel _requireGS;
    public UILabel _currentGS;
    public UILabel _requireLevel;
    public UILabel _currentLevel;
    public GameObject _gsCheck;
    public GameObject _levelCheck;

    public GameObject _canCreate;
    public GameObject _cantCreate;

    private UIInput _uiInput;

    private static Color REQUIRE_COLOR = new Color(0.97f, 0.91f, 0.73f, 1.0f);

    #region CGSCallback

    /// <summary>
    /// Runs after the create request succeeds; the joined guild is recorded under the name still in
    /// the input label, and the OK box leads on to onClickOK.
    /// </summary>
    public void OnCGSSuccess(CGSMessage msg)
    {
        GameManager.Instance.ParseCommonReward(msg.Table);
        UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GUILD_CREATE_SUCCESS"),
                                Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"),
                                MB_TYPE.MB_OK, onClickOK);

        GuildManager.Instance.OnNewJoinedGuild(_guildName.text);

        AnalyticManager.Instance.TrackGuild("create", "GUILD_CREATE", null, string.Empty);
    }
    #endregion

    /// <summary>
    /// A transport-level failure shows the generic connection popup, while logic errors go through
    /// OnCGSLogicError with the server's code.
    /// </summary>
    public void OnCGSError(CGSMessage msg)
    {
        GluonCGSManager.Instance.popupConnectError();
    }

    public void OnCGSLogicError(string opType, int errorCode)
    {
        UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode.ToString(), null);
    }

    void Awake()
    {
        // Caches the name input under the createQualified child; OnInitialize uses it to cap the
        // name length.
        _uiInput = gameObject.transform.FindChild("createQualified/Input").GetComponent<UIInput>();
    }

    /// <summary>
    /// Fills the requirement labels from global config and the player profile, then decides which
    /// of the can-create and can't-create groups and which cost widgets are shown.
    /// </summary>
    void OnInitialize()
    {
        _topPanel.UpdateScAndHc();
        _topPanel.gameObject.SetActive(true);

        // The hint text and the input cap use 4 and 12 characters, the same bounds that
        // checkGuildName enforces.
        _desCan.text = string.Format(Localization.instance.Get("IDS_GUILD_NAME_LENGTH"), 4, 12);

        _requireLevel.text = "Lv " + DataManager.Instance.CurGlobalConfig.getConfig("guild_limit_playerlevel").ToString();
        _requireGS.text = DataManager.Instance.CurGlobalConfig.getConfig("guild_limit_gs").ToString();
        _currentLevel.text = "Lv " + PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel.ToString();
        _currentGS.text = PlayerInfoManager.Singleton.AccountProfile._playerGS[PlayerInfoManager.Singleton.AccountProfile._curRole].ToString();

        bool _enable = canCreateGuild();
        _canCreate.SetActive(_enable);
        _cantCreate.SetActive(!_enable);

        if (_enable)
        {
            int _curPrice_SC = (int)DataManager.Instance._globalConfig.getConfig("guild_limit_sc");
            int _curPrice_HC = (int)DataManager.Instance._globalConfig.getConfig("guild_limit_hc");
            // Soft currency takes precedence: if both prices are positive, only the soft price is
            // shown and checked, so SC 500 and HC 20 displays 500 and compares it against
            // CurrentSC.
            if (_curPrice_SC > 0 || _curPrice_HC > 0)
            {
                _costs.SetActive(true);

                if (_curPrice_SC > 0)
                {
                    _costSc.SetActive(true);
                    _costHc.SetActive(false);
                    _costAmount.text = _curPrice_SC.ToString();
                    _enable = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentSC >= _curPrice_SC;
                }
                else
                {
                    _costSc.SetActive(false);
                    _costHc.SetActive(true);
                    _costAmount.text = _curPrice_HC.ToString();
                    _enable = PlayerInfoManager.Singleton.AccountProfile.HardCurrency >= _curPrice_HC;
                }
            }
            else
            {
                _costs.SetActive(false);
            }
        }

        // With client checks off, the button is enabled even when the cost cannot be paid.
        _createBtn.isEnabled = _enable || !CheatManager._clientCheck;

        _uiInput.maxChars = 12;
    }

    void OnClickClose()
    {
        UIManager.Instance.CloseUI("CreateGuild");
        UIManager.Instance.OpenUI("TownHome", null);
		GuildManager.Instance.tryToOpenGuildUI( true );
    }

    /// <summary>
    /// The requirements are checked again here, and the name is trimmed before validation and
    /// before being passed to createGuild.
    /// </summary>
    public void OnClickCreate()
    {
        if (!canCreateGuild())
        {
            return;
        }
        string inputName = _guildName.text.Trim();
        if (checkGuildName(inputName))
        {
            GuildManager.Instance.createGuild(inputName, 50, false, this);
        }
    }

    /// <summary>
    /// Returns true without touching the UI when client checks are off. Otherwise it tests the
    /// current role's GS and the player level against config, turns each failing requirement red
    /// and hides its check mark, and restores the normal colour and check mark for each requirement
    /// that is met.
    /// </summary>
    private bool canCreateGuild()
    {
        if (!CheatManager._clientCheck)
        {
            return true;
        }
        bool enable = true;
        // 接口：需要的等级和GS
        if (PlayerInfoManager.Singleton.AccountProfile._playerGS[PlayerInfoManager.Singleton.AccountProfile._curRole] < (int)DataManager.Instance.CurGlobalConfig.getConfig("guild_limit_gs"))
        {
            // gs
            enable = false;
            _requireGS.color = new Color(1f, 0f, 0f, 1f);
            _gsText.color = new Color(1f, 0f, 0f, 1f);
            _gsCheck.SetActive(false);
        }
        else
        {
            _requireGS.color = REQUIRE_COLOR;
            _gsText.color = REQUIRE_COLOR;
            _gsCheck.SetActive(true);
        }
        if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel < (int)DataManager.Instance.CurGlobalConfig.getConfig("guild_limit_playerlevel"))
        {
            // level
            enable = false;
            _requireLevel.color = new Color(1f, 0f, 0f, 1f);
            _levelText.color = new Color(1f, 0f, 0f, 1f);
            _levelCheck.SetActive(false);
        }
        else
        {
            _requireLevel.color = REQUIRE_COLOR;
            _levelText.color = REQUIRE_COLOR;
            _levelCheck.SetActive(true);
        }

        return enable;
    }

    /// <summary>
    /// OK in the success box closes this screen through OnClickClose, which returns to TownHome and
    /// asks for the guild UI.
    /// </summary>
    private void onClickOK(ID_BUTTON btn)
    {
        // we will refresh guild info anyway.
        GuildManager.Instance.IsGetGuildError = true;
        OnClickClose();
		GuildManager.Instance.tryToOpenGuildUI( true );
    }

    /// <summary>
    /// One message rejects a name that is not all letters and digits, is shorter than 4 or longer
    /// than 12 characters, or contains illegal symbols. A name that passes those tests but contains
    /// bad words gets a separate invalid-name message. Each failure shows a box and returns false.
    /// </summary>
    private bool checkGuildName(string name)
    {
        if (!CheatManager._clientCheck)
        {
            return true;
        }
        int _inputLen = name.Length;
        bool letterDigitOnly = Utils.IsAllNumberOrEnglish(name);

        if (!letterDigitOnly || _inputLen < 4 || _inputLen > 12 || Utils.IsContainIllegalSymbols(name))
        {
            string _message = Localization.instance.Get( "IDS_CONTAIN_SPECIAL_CHARACTERS" );
            _message = string.Format( _message, 4, 12 );
            UIMessageBoxManager.Instance.ShowMessageBox( _message, Localization.instance.Get( "IDS_MESSAGE_TITLE_GLOBAL" ), MB_TYPE.MB_OK, null );
            return false;
        }

        // check bad security text
        if (Utils.IsContainBadWords(name))
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GUILD_NAME_INVALID"),
                Localization.instance.Get("IDS_MESSAGE_TITLE_GLOBAL"),
                MB_TYPE.MB_OK, null);
            return false;
        }
        return true;
    }
}
