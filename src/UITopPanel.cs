/*
 * Runs the top bar: it shows soft currency, hard currency and gear score, hides the tournament
 * point button, and routes button taps to the purchase shortcut, the offer wall and the gear score
 * help. Awake binds each button that is present to a handler on this object. The static Refresh
 * methods take their widgets as arguments so they can update labels outside this component, and
 * UpdateScAndHc runs all three. While the shared static _refrashValues is true, every panel
 * refreshes on every frame.
 */
using UnityEngine;

public class UITopPanel : MonoBehaviour 
{
    public static bool _refrashValues = false;

	public UILabel _title;
	public GameObject _freeButton;
	public GameObject _scButton;
	public GameObject _hcButton;
    public GameObject _gsButton;
    public UILabel _scValue;
    public UILabel _hcValue;
    public UILabel _gsValue;
    public Transform _scIcon;
	public Transform _hcIcon;
    public Transform _vpIcon;
    public UILabel _vpValue;
    public GameObject _vpButton;
	// Use this for initialization
	void Awake () 
	{
        if (_freeButton != null)
        {
            // UIButtonMessage finds the handler by this name string, so renaming a handler method
            // needs the matching string changed here. A missing button is skipped.
            _freeButton.GetComponent<UIButtonMessage>().target = this.gameObject;
            _freeButton.GetComponent<UIButtonMessage>().functionName = "OnFreeButton";
        }

        if(_scButton != null)
        {
		    _scButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		    _scButton.GetComponent<UIButtonMessage>().functionName = "OnScButton";
        }
		
        if(_hcButton != null)
        {
		    _hcButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		    _hcButton.GetComponent<UIButtonMessage>().functionName = "OnHcButton";
        }

        if (_vpButton != null)
        {
			_vpButton.GetComponent<UIButtonMessage>().target = this.gameObject;
			_vpButton.GetComponent<UIButtonMessage>().functionName = "OnVpButton";
		}

        if (_gsButton != null)
        {
            _gsButton.GetComponent<UIButtonMessage>().target = this.gameObject;
            _gsButton.GetComponent<UIButtonMessage>().functionName = "OnGSButton";
        }
    }

    public static void RefreshGS(UILabel _gsValue)
    { 
        if (_gsValue != null)
        {
            int currentGS = PlayerInfoManager.Singleton.AccountProfile.GetCurrentGS();
            _gsValue.text = Utils.GetSplitNumberString(currentGS);
        }
    }

	public static void RefreshTournamentVp(GameObject _vpButton, Transform _vpIcon, UILabel _vpValue)
	{
        if (_vpButton != null)
        {
            _vpButton.SetActive(false);
        }
	}

    public static void RefreshScAndHc(Transform _scIcon, Transform _hcIcon, UILabel _scValue, UILabel _hcValue)
	{
		AccountProfile accountProfile = PlayerInfoManager.Singleton.AccountProfile;
        // Balances above EW_CONST.MAX_CURRENCY_VALUE_FOR_DISPLAY show as that maximum, so the
        // label never shows more. The stored balance itself is not changed.
        int softValue = accountProfile.SoftCurrency > EW_CONST.MAX_CURRENCY_VALUE_FOR_DISPLAY ? EW_CONST.MAX_CURRENCY_VALUE_FOR_DISPLAY : accountProfile.SoftCurrency;
        int hardCurrency = accountProfile.HardCurrency > EW_CONST.MAX_CURRENCY_VALUE_FOR_DISPLAY ? EW_CONST.MAX_CURRENCY_VALUE_FOR_DISPLAY : accountProfile.HardCurrency;
		_scValue.text = Utils.GetSplitNumberString(softValue);
        _hcValue.text = Utils.GetSplitNumberString(hardCurrency);
	}

	public void UpdateScAndHc()
	{
        RefreshScAndHc(_scIcon, _hcIcon, _scValue, _hcValue);
		RefreshTournamentVp(_vpButton, _vpIcon, _vpValue);
        RefreshGS(_gsValue);
	}

    public void UpdateScAndHc(int mode)
    {
        AccountProfile accountProfile = PlayerInfoManager.Singleton.AccountProfile;
        // Unlike the parameterless overload, this shows raw balances without the display cap and
        // skips gear score. Mode 0 also moves each icon to the left of its label.
        _scValue.text = Utils.GetSplitNumberString(accountProfile.SoftCurrency);
        _hcValue.text = Utils.GetSplitNumberString(accountProfile.HardCurrency);
        if (mode == 0)
        {
            UIUtils.IconLeftOfLabel(_scIcon, _scValue);
            UIUtils.IconLeftOfLabel(_hcIcon, _hcValue);
        }
    }

	public static void OpenTournament(TournamentTypes tt = TournamentTypes.Normal)
	{
		// The type is stored before the screen opens, so it is already in place when UITournament
		// opens.
		UITournament._type = tt;
		UIManager.Instance.OpenUI("UITournament", null);
	}

	// Event button call back
	public void OnVpButton()
	{
	}

	public void OnScButton()
	{
        LiveOpsWebViewNative.VisibleWebView(false);
		// Hides the web view and opens the purchase shortcut with false, where OnHcButton passes
		// true. When the event screen is open, it is swapped for TownHome and the web view UI is
		// deactivated.
		UIMessageBoxManager.Instance.ShowShortcutIAP(null, false);
        if (UIManager.Instance.IsUIOpened("UIEventScreen"))
        {
            UIManager.Instance.CloseUI("UIEventScreen");
            UIManager.Instance.OpenUI("TownHome", null);
            LiveOpsWebViewNative.DeactivateUI();
        }
	}

	public void OnFreeButton()
	{
        TapjoyManager.OpenOfferwall();
	}

	public void OnHcButton()
	{
        LiveOpsWebViewNative.VisibleWebView(false);
        UIMessageBoxManager.Instance.ShowShortcutIAP(null, true);
        if (UIManager.Instance.IsUIOpened("UIEventScreen"))
        {
            UIManager.Instance.CloseUI("UIEventScreen");
            UIManager.Instance.OpenUI("TownHome", null);
            LiveOpsWebViewNative.DeactivateUI();
        }
	}

    public void OnGSButton()
    {
        UIMessageBoxManager.Instance.ShowMessageBox(
            Localization.instance.Get("IDS_GEAR_SCORE_DESC"),
            Localization.instance.Get("IDS_GEAR_SCORE"), MB_TYPE.MB_OK, null, true);
    }

    // Update is called once per frame
    void Update()
    {
        if(_refrashValues)
        {
            UpdateScAndHc();
        }
	}
}
