/*
 * Drives the pre-level screen for the level named in WorldMapController.LevelName. On each opening
 * it loads background art, potion prices and owned counts, the difficulty shields, and the
 * gear-score advice, then asks EnergyManager for the level's energy cost asynchronously while a
 * waiting box is shown. Update keeps the energy counter and start-button state current every frame
 * until the screen closes, and the close paths clear that state. Potion buys go through
 * UIStoreItem and come back in BuyResult, which refreshes counts and sends analytics. Town
 * tutorial steps are chosen when the screen opens and completed when the level starts.
 */
using UnityEngine;
using System;

public class UIEnterLevel : MonoBehaviour
{
    public GameObject _sellButton1;
    public GameObject _sellButton2;
    public GameObject _sellButton3;
	public GameObject _sellButton4;
    /// <summary>
    /// Store id of the HP potion, read from UIStore on each opening; it decides which of the two HP
    /// buttons a purchase updates.
    /// </summary>
    private string _potionHpId = string.Empty;
    public GameObject _backButton;
    public GameObject _startButton;
	/// <summary>
	/// Start button used when the level has an energy cost; only one of the two start buttons is
	/// shown once the energy info arrives.
	/// </summary>
	public GameObject _startButtonWithEnergy;
	public UILabel _energyNeeded;
	public Transform _energyCounterParent;
	/// <summary>
	/// Asset path of the energy counter prefab, instantiated on demand under _energyCounterParent.
	/// </summary>
	public string _counterPath = "Assets/UI/EnergyCounter.prefab"; // as the screen's prefab set it

	/// <summary>
	/// Created once on first need and then reused on later openings, only toggled active.
	/// </summary>
	private GameObject _energyCounter;
	private UIImageButton _buyButton;
	private UILabel _energyCnt;
	private UILabel _energyTimer;
	/// <summary>
	/// Live counter for the selected difficulty's energy type; while non-null, Update redraws it
	/// every frame.
	/// </summary>
	private EnergyManager.EnergyCounter _energyCounterInfo;
	private EnergyManager.LevelEnergyInfo _levelEnergyInfo;
	
	public UIButtonMessage _backgroundButton;
    public UILabel _name;
    public GameObject description;
    public UILabel _labelDescription;

    public GameObject lockHint;
    /// <summary>
    /// Three shields indexed by difficulty (0, 1, 2); the loops here assume at least three entries.
    /// </summary>
    public GameObject[] shields = new GameObject[3]; // one a difficulty, as the screen's prefab set them
    public Transform shieldHolder;

    /// <summary>
    /// Result art indexed by the integer value of LEVEL_RANK.
    /// </summary>
    public Texture[] _resultTextures = new Texture[5]; // one a LEVEL_RANK, as the screen's prefab set them

    public UITexture _texture;

	public UITexture _texture1;
	
	public UITexture _texture2;
	
    public UILabel _hcDisplay;

    public GameObject gearScore;
    public UILabel textGSCurrent;
    public UILabel textGSRecommended;
    public UILabel textGSRequired;
    public UISprite imageStartButtonBack;

    private string _levelName;
    /// <summary>
    /// Difficulty the player has currently highlighted, as opposed to _difficultyLevel, which is
    /// the profile's value and limits how many shields are shown.
    /// </summary>
    private int _selectedDifficultyLevel;

    private int _gearScore;
    private int _difficultyLevel;
    private EW_LEVEL_STATE _levelState;
    private bool _isStarting = false;
    /// <summary>
    /// Set only after a buy request is actually sent, so BuyResult knows which button and item to
    /// refresh.
    /// </summary>
    string _buyStoreId = string.Empty;

    private GameObject _waitingScreen;
	
    private GameObject _buyObject;
    /// <summary>
    /// Item the player lacked currency for, kept so the message box callback can choose the
    /// matching shortcut purchase.
    /// </summary>
    string _tryBuyStoreId = string.Empty;

	void Awake()
	{
		_backButton.GetComponent<UIButtonMessage>().target = gameObject;
		_backButton.GetComponent<UIButtonMessage>().functionName = "OnClose"; 

		_startButton.GetComponent<UIButtonMessage>().target = gameObject;
		_startButton.GetComponent<UIButtonMessage>().functionName = "OnStart";
		
		// Buttons 1 and 4 both route to OnSell1; only one of them is active, depending on whether
		// the HP potion costs hard or soft currency.
		_sellButton1.GetComponent<UIButtonMessage>().target = gameObject;
		_sellButton1.GetComponent<UIButtonMessage>().functionName = "OnSell1";
		
		_sellButton2.GetComponent<UIButtonMessage>().target = gameObject;
		_sellButton2.GetComponent<UIButtonMessage>().functionName = "OnSell2";
		
		_sellButton3.GetComponent<UIButtonMessage>().target = gameObject;
		_sellButton3.GetComponent<UIButtonMessage>().functionName = "OnSell3";
		
		_sellButton4.GetComponent<UIButtonMessage>().target = gameObject;
		_sellButton4.GetComponent<UIButtonMessage>().functionName = "OnSell1";
		
		LoadTextureIcon(_sellButton1,"Assets/UI/bundle/Shop/RedBottle.png");
		LoadTextureIcon(_sellButton2,"Assets/UI/bundle/Shop/BlueBottle.png");
		LoadTextureIcon(_sellButton3,"Assets/UI/bundle/Shop/resurrection.png");
		
		_backgroundButton.target = gameObject;
		_backgroundButton.functionName = string.Empty;
	}
	
	
	/// <summary>
	/// Puts an icon on a sell button's child named "Texture"; does nothing if that child or its
	/// UITexture is missing.
	/// </summary>
	public void LoadTextureIcon(GameObject sellObj, string path)
	{
		Transform tex = sellObj.transform.FindChild("Texture");
		if (tex != null)
		{
			UITexture uiTexture = tex.gameObject.GetComponent<UITexture>();
			if (uiTexture != null)
			{
				UIUtils.LoadTexture(uiTexture, path);
			}
		}
	}	

    /// <summary>
    /// Resets per-opening state and fills every part of the screen for the current level.
    /// Energy-related UI stays hidden until OnGetEnergyInfo answers.
    /// </summary>
    void OnInitialize()
    {
        UIStoreItem._canBuyFlag = true;

        // Runs before the level data is read; it only depends on the profile's tutorial states.
        TryStartTutorial();

        _levelName = WorldMapController.LevelName;
        _isStarting = false;
        LevelData levelData = LevelManager.Singleton.LevelsConfig.GetLevelData(_levelName);

        Texture2D texture = Zenmetor.AssetBundles.AssetBundles.Load(levelData._levelLoadingBGTexture) as Texture2D;
		// The two extra layers are found by adding a suffix before the dot, e.g. "bg.png" gives
		// "bg_1.png" and "bg_2.png".
		Texture2D texture1 = Zenmetor.AssetBundles.AssetBundles.Load(levelData._levelLoadingBGTexture.Replace(".", "_1.")) as Texture2D;
		Texture2D texture2 = Zenmetor.AssetBundles.AssetBundles.Load(levelData._levelLoadingBGTexture.Replace(".", "_2.")) as Texture2D;
		// If any of the three layers is missing, all three are swapped for the default set, so the
		// layers never mix two backgrounds.
		if ( texture == null ||  texture1 == null ||  texture2 == null)
        {
            texture =  Zenmetor.AssetBundles.AssetBundles.Load(GameSettings.Instance.DefaultLoadingTexture) as Texture2D; 
            texture1 = Zenmetor.AssetBundles.AssetBundles.Load(GameSettings.Instance.DefaultLoadingTexture.Replace(".", "_1.")) as Texture2D;
            texture2 = Zenmetor.AssetBundles.AssetBundles.Load(GameSettings.Instance.DefaultLoadingTexture.Replace(".", "_2.")) as Texture2D;
        }
		
		_texture.mainTexture = texture;
		_texture1.mainTexture = texture1;
		_texture2.mainTexture = texture2;

		// True means the HP potion is priced in hard currency: button 1 shows a hard-currency
		// price, otherwise button 4 shows the soft-currency price.
		bool hcHp = UIStore.IsHCPotionHp();
		_sellButton1.SetActive(hcHp);
		_sellButton4.SetActive(!hcHp);
		
		_potionHpId = UIStore.GetHpStoreId();
		
		if(hcHp)
			ChangePriceCount(_sellButton1, _potionHpId);
		else
			ChangePriceCount(_sellButton4, _potionHpId ,false);
		
        ChangePriceCount(_sellButton2, "potion_mp_1");
        ChangePriceCount(_sellButton3, "potion_revive_1");

        _difficultyLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._difficultyLevel;
        _selectedDifficultyLevel = WorldMapController.DifficultyLevel;
        // State at the profile difficulty; SetupShields may replace a LOCKED value using local
        // unlock rules.
        _levelState = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetLevelState(_levelName, _difficultyLevel);

        SetupShields();
        _hcDisplay.text = Utils.GetSplitNumberString(PlayerInfoManager.Singleton.AccountProfile.HardCurrency).ToString();

        // Keeps the hard-currency label in sync while the screen is open.
        PlayerInfoManager.Singleton.AccountProfile._OnHardCurrencyChanged -= OnHardCurrencyChanged;
        PlayerInfoManager.Singleton.AccountProfile._OnHardCurrencyChanged += OnHardCurrencyChanged;

		if (_energyCounter != null)
		{
			_energyCounter.SetActive(false);
		}
		// Both start buttons stay hidden until the energy answer arrives, so the level cannot be
		// started before its cost is known.
		_startButton.SetActive(false);
		_startButtonWithEnergy.SetActive(false);
		string text = Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_WAIT");
		// Waiting box that OnGetEnergyInfo closes once the energy info arrives.
		_waitingScreen = UIMessageBoxManager.Instance.ShowMessageBox(text, text, MB_TYPE.MB_WAITING);
		EnergyManager.Instance.GetLevelEnergyInfo(_levelName, OnGetEnergyInfo);
		
		TowerManager.Instance.UpdateEnergyPoint();
    }
	
	/// <summary>
	/// Callback from EnergyManager. A null info means the level needs no energy, so the plain start
	/// button is shown; otherwise the cost for the selected difficulty is shown and the energy
	/// start button is enabled only if enough energy is held.
	/// </summary>
	private void OnGetEnergyInfo(EnergyManager.LevelEnergyInfo info)
	{
		_levelEnergyInfo = info;
		
		_startButton.SetActive(info == null);
		_startButtonWithEnergy.SetActive(info != null);
		if (info != null)
		{
			// energyCost and energyType are both indexed by difficulty, e.g. energyCost[1] is the
			// normal-difficulty cost when index 1 is selected.
			int energy = info.energyCost[_selectedDifficultyLevel];
			_energyNeeded.text = "X"+energy;
			GetEnergyCounter(info.energyType[_selectedDifficultyLevel]);

			// Relies on GetEnergyCounter having set _energyCounterInfo just above.
			_startButtonWithEnergy.GetComponent<UIImageButton>().isEnabled = _energyCounterInfo == null || _energyCounterInfo.energy_value >= energy;
		}
		
		if (_waitingScreen != null)
		{
			UIMessageBoxManager.Instance.CloseMessageBox(_waitingScreen);
			_waitingScreen = null;
		}
	}
	
	/// <summary>
	/// Builds the counter prefab on first use and wires its buy button to OnBuyEnergy. It then
	/// looks up the counter for this energy type and hides the whole widget when none exists.
	/// </summary>
	private void GetEnergyCounter(string energyType)
	{
		if (_energyCounter == null)
		{
			GameObject energyCounter = Zenmetor.AssetBundles.AssetBundles.Load(_counterPath) as GameObject;
			_energyCounter = Instantiate(energyCounter) as GameObject;
			_energyCounter.transform.parent = _energyCounterParent;
			_energyCounter.transform.localPosition = Vector3.zero;
			_energyCounter.transform.localRotation = Quaternion.identity;
			_energyCounter.transform.localScale = Vector3.one;
			
			_buyButton = _energyCounter.GetComponentInChildren<UIImageButton>();
			
			UIButtonMessage msg = _energyCounter.GetComponentInChildren<UIButtonMessage>();
			msg.target = gameObject;
			msg.functionName = "OnBuyEnergy";
			
			// Expects children named "Count" and "Timer" in the prefab.
			_energyCnt = _energyCounter.transform.Find("Count").GetComponent<UILabel>();
			_energyTimer = _energyCounter.transform.Find("Timer").GetComponent<UILabel>();
		}
		
		_energyCounterInfo = EnergyManager.Instance.GetEnergyCounter(energyType);
		_energyCounter.SetActive(_energyCounterInfo != null);
		if (_energyCounterInfo != null)
		{
			UpdateEnergyCounterUI(_energyCounterInfo);
		}
	}
	
    /// <summary>
    /// Shows the current energy and either a "full" text or a countdown to the next point; buying
    /// is disabled while full.
    /// </summary>
    private void UpdateEnergyCounterUI(EnergyManager.EnergyCounter info)
    {
        bool isFull = info.energy_value >= info.max_point;
		_buyButton.isEnabled = !isFull;

		_energyCnt.text = info.energy_value.ToString();
		if (isFull)
		{
			_energyTimer.text = Localization.instance.Get("IDS_FULL");
		}
		else
		{
			// Seconds left until the next point, clamped at zero and truncated. Example:
			// next_point 300, timer 125.4 gives 174, shown as min 2, sec 54, "02:54".
			int t = (int)Mathf.Max(0f, info.next_point - info.timer);
			int min = t / 60;
			int sec = t - min*60;
			_energyTimer.text = string.Format("{0:D2}:{1:D2}", min, sec);
		}
    }
	
	public void OnBuyEnergy()
	{
		// Opens the tower energy purchase only when the current energy, truncated to int, differs
		// from the maximum.
		if (TowerManager.Instance.MaxEnergyPoint != (int)TowerManager.Instance.EnergyPoint)
		{
			UIMessageBoxManager.Instance.ShowTowerBuyEnergy();
		}
	}
	
	/// <summary>
	/// Energy refills over time, so the counter text and the start button's enabled state are
	/// recomputed every frame while a counter is active.
	/// </summary>
	void Update()
	{
		if (_energyCounterInfo != null)
		{
			UpdateEnergyCounterUI(_energyCounterInfo);

			_startButtonWithEnergy.GetComponent<UIImageButton>().isEnabled = _energyCounterInfo.energy_value >= _levelEnergyInfo.energyCost[_selectedDifficultyLevel];
		}
	}
	
    void OnHardCurrencyChanged(int currency)
    {
        _hcDisplay.text = Utils.GetSplitNumberString(currency).ToString();
    }

    /// <summary>
    /// Levels with a required gear score show the plain name, since the gear-score panel carries
    /// the advice. Other levels use the IDS_LEVEL_SUGGEST format with the name and suggested level.
    /// </summary>
    string GetLevelText(LevelData levelData)
    {
        if (levelData._requiredGS > 0) {
            return Localization.instance.Get (levelData._levelNameIDS);
        } else {
            string text = Localization.instance.Get ("IDS_LEVEL_SUGGEST");
            return string.Format (text, Localization.instance.Get (levelData._levelNameIDS), levelData._suggestLevel.ToString ());
        }
    }

    /// <summary>
    /// Lays out one shield per difficulty up to _difficultyLevel, centred around x = 0 with 240
    /// units between them. It shows each shield's best-result rank and lock icon, then picks the
    /// starting highlighted difficulty.
    /// </summary>
    void SetupShields()
    {
        float startX = 0;
        float distance = 240;
        // Example: level 1 gives startX -120, so the two shields sit at -120 and 120; level 2
        // gives -240, so the shields sit at -240, 0 and 240.
        if (_difficultyLevel == 1)
        {
            startX = -distance / 2;
        }
        else if (_difficultyLevel == 2)
        {
            startX = -distance;
        }

        LevelData levelData = LevelManager.Singleton.LevelsConfig.GetLevelData(_levelName);
        string preLevel = levelData == null ? string.Empty : levelData._preLevel;

        for (int i = 0; i < 3; i++)
        {
            if (i <= _difficultyLevel)
            {
                GameObject shield = shields[i];
                shield.SetActive(true);
                shield.transform.parent = shieldHolder;
                // Vector3.down times -80 moves the shield 80 units up.
                shield.transform.localPosition = Vector3.right * (startX + i * distance) + Vector3.down * -80;
                EW_LEVEL_STATE state = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetLevelState(WorldMapController.LevelName, i);
                UITexture bgScore = shield.transform.FindChild("Score").GetComponent<UITexture>();
                // Only states at or above E are cleared results, so only they have a rank texture.
                if (state >= EW_LEVEL_STATE.E)
                {
                    LEVEL_RANK rank = BattleSummary.ChangeToLeveRank(state);
                    bgScore.mainTexture = _resultTextures[(int)rank];
                    bgScore.gameObject.SetActive(true);
                }
                else
                {
                    bgScore.gameObject.SetActive(false);
                }
            }
            else
            {
                shields[i].SetActive(false);
            }
            // Lock icons are set for all three shields, hidden ones included, using the level's
            // prerequisite level.
            shields[i].transform.FindChild("Lock").gameObject.SetActive(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetLevelState(_levelName, i, preLevel) == EW_LEVEL_STATE.LOCKED);;
        }
        // A profile LOCKED state is rechecked against the local unlock rules, which may turn it
        // into NEW_UNLOCK.
        if (_levelState == EW_LEVEL_STATE.LOCKED)
            _levelState = GetLocalLevelState();
        // If the level is still locked at the chosen difficulty, one difficulty lower is
        // highlighted, e.g. 2 becomes 1; difficulty 0 stays 0.
        SetDifficultyLevel(((_levelState == EW_LEVEL_STATE.LOCKED) && (_selectedDifficultyLevel > 0)) ? _selectedDifficultyLevel - 1 : _selectedDifficultyLevel);
        lockHint.SetActive(false);
    }

    /// <summary>
    /// Treats the level as unlocked when the prerequisite level has been cleared (state E or
    /// better) and the player level has reached _unlockLevel. A prerequisite name shorter than two
    /// characters counts as none and is treated as already cleared.
    /// </summary>
    EW_LEVEL_STATE GetLocalLevelState()
    {
        PlayerProfile profile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;
		LevelData levelData = LevelManager.Singleton.LevelsConfig.GetLevelData(WorldMapController.LevelName);
		int requiredLevel = levelData._unlockLevel;
		string preLevel = levelData._preLevel;
        EW_LEVEL_STATE preState = EW_LEVEL_STATE.E;
        if (preLevel != null && preLevel.Length > 1)
            preState = profile.GetLevelState(preLevel);
        if ((preState >= EW_LEVEL_STATE.E) && (profile.CurrentLevel >= requiredLevel))
            return EW_LEVEL_STATE.NEW_UNLOCK;
        return EW_LEVEL_STATE.LOCKED;
    }

    /// <summary>
    /// Clicking the shield that is already highlighted starts the level; clicking any other shield
    /// only highlights it. The same pattern holds for the next two handlers.
    /// </summary>
    void OnShieldClick0()
    {
        if (_selectedDifficultyLevel == EW_CONST.DIFFICULTY_LEVEL_NORMAL)
            OnStart();
        else
            SetDifficultyLevel(0);
    }

    void OnShieldClick1()
    {
        if (_selectedDifficultyLevel == EW_CONST.DIFFICULTY_LEVEL_HARD)
            OnStart();
        else
            SetDifficultyLevel(1);
    }

    void OnShieldClick2()
    {
        if (_selectedDifficultyLevel == EW_CONST.DIFFICULTY_LEVEL_LEGENDARY)
            OnStart();
        else
            SetDifficultyLevel(2);
    }

    /// <summary>
    /// Resets and replays the fade tween so the hint reappears on every locked click.
    /// </summary>
    void ShowLockHint()
    {
        lockHint.SetActive(true);
        TweenAlpha tween = lockHint.GetComponent<TweenAlpha>();
        tween.Reset();
        tween.enabled = true;
    }

    /// <summary>
    /// Highlights one shield at full scale with its "Warp1" glow and shrinks the others to 0.8,
    /// then refreshes the name and gear-score panel for that difficulty.
    /// </summary>
    void SetDifficultyLevel(int level)
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject hl = shields[i].transform.FindChild("Warp1").gameObject;
            if (i == level)
            {
                hl.SetActive(true);
                shields[i].transform.localScale = Vector3.one;
            }
            else
            {
                shields[i].transform.localScale = new Vector3(0.8f, 0.8f, 1);
                hl.SetActive(false);
            }
        }
        _selectedDifficultyLevel = level;
        // The cost, counter and start button follow the selected difficulty.
        if (_levelEnergyInfo != null)
            OnGetEnergyInfo(_levelEnergyInfo);
        UpdateLevelInfo(level);
    }

    void UpdateLevelInfo(int level)
    {
    	// Each difficulty has its own level config, so requirements are read per difficulty.
    	LevelConfig levelConfig = LevelManager.Singleton.LoadLevelConfigData(level);
        LevelData levelData = levelConfig.GetLevelData(_levelName);
        _name.text = GetLevelText(levelData);

        if (levelData._requiredGS > 0) {
            gearScore.SetActive(true);
            int currGS = PlayerInfoManager.Singleton.AccountProfile.GetCurrentGS();
            // Red below the required score, yellow below the suggested one, green otherwise.
            // Example: required 500, suggested 800, current 650 gives yellow.
            imageStartButtonBack.spriteName = currGS < levelData._requiredGS ? "button_red" : currGS < levelData._suggestLevel ? "button_yellow" : "button_green";
            textGSCurrent.text = currGS.ToString ();
            textGSRecommended.text = levelData._suggestLevel.ToString ();
            textGSRequired.text = levelData._requiredGS.ToString ();   
        } else {
            imageStartButtonBack.spriteName = "button_green";
            gearScore.SetActive(false);
        }
    }

    void ChangePriceCount(GameObject go, string storeId)
    {
        ChangePriceCount(go, storeId, true);
    }

    /// <summary>
    /// isHC selects which price field of the store entry is shown; the owned count is refreshed as
    /// well.
    /// </summary>
    void ChangePriceCount(GameObject go, string storeId, bool isHC)
    {
        StoreData data = StoreDataManager.Instance.GetStoreData(storeId);
        go.transform.FindChild("PriceCount").gameObject.GetComponent<UILabel>().text = isHC ? data._normalInfo._hardCurrency.ToString() : data._normalInfo._softCurrency.ToString();

        RefreshItemCount(go, storeId);
    }

    void RefreshItemCount(GameObject go, string storeId)
    {
        StoreData data = StoreDataManager.Instance.GetStoreData(storeId);
        // Owned count comes from the inventory by the store entry's item id, not by the store id.
        int count = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory.GetItemCount(data._normalInfo._itemID);
        go.transform.FindChild("ownCount").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("IDS_OWN") + count.ToString();
    }

    void OnClose()
    {
		// Returns to the town unless the world map is still open beneath this screen.
		if(!UIManager.Instance.IsUIOpened("WorldMapHome"))
		{
			UIManager.Instance.OpenUI("TownHome", null);
		}
        UIManager.Instance.CloseUI("EnterLevel");
		
		// Clearing these stops Update from touching the energy widgets after the screen closes.
		_energyCounterInfo = null;
		_levelEnergyInfo = null;
    }

    /// <summary>
    /// A locked difficulty only shows the hint. When the level has a gear-score requirement and the
    /// player is below the suggested or required score, a confirmation dialog decides the next
    /// step; otherwise the level starts at once.
    /// </summary>
    void OnStart()
    {
        // Guards against a second start while the level is already loading, e.g. from a double
        // tap.
        if (_isStarting)
            return;
        if(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetLevelState(_levelName, _selectedDifficultyLevel) == EW_LEVEL_STATE.LOCKED)
        {
            ShowLockHint();
        } else {
            int currGS = PlayerInfoManager.Singleton.AccountProfile.GetCurrentGS();            
            LevelConfig levelConfig = LevelManager.Singleton.LoadLevelConfigData(_selectedDifficultyLevel);
            LevelData levelData = levelConfig.GetLevelData(_levelName);
            if (levelData._requiredGS > 0 && (currGS < levelData._suggestLevel || currGS < levelData._requiredGS)) {
                UIManager.Instance.OpenUI("UIMessageRequiredGS", null);
                UIMessageRequiredGS requiredGS = UIManager.Instance.GetUI("UIMessageRequiredGS").GetComponent<UIMessageRequiredGS>();
                // Tells the dialog whether the player is below the hard requirement or only below
                // the suggestion.
                requiredGS.SetData(levelData._requiredGS > currGS); 
                requiredGS.onStart = StartLevel;
                requiredGS.onGear = GoToGear;
                requiredGS.onUpgrade = GoToUpgrade;
            } else {
                StartLevel ();
            }
        }

    }

    /// <summary>
    /// Sets single-player, non-endless mode and clears battle counters before loading the selected
    /// difficulty, then completes any active tutorial step.
    /// </summary>
    void StartLevel ()
    {
        _isStarting = true;

        EndlessLevel._isEndlessLevel = false;
        LevelManager.Singleton.ClearBattleCounter();
        GameManager.Instance.CurrGameMode = GameManager.EW_GAME_MODE.SINGLE;

        LevelManager.Singleton.LoadLevelWithRandomConfig(WorldMapController.LevelName, _selectedDifficultyLevel, true, null);
		
		TryFinishTutorial();
    }
    /// <summary>
    /// Leaves this screen for the gacha screen, clearing energy state just as OnClose does.
    /// </summary>
    void GoToGear ()
    {
        UIManager.Instance.CloseUI ("TownHome");
        UIManager.Instance.CloseUI("EnterLevel");
		
		_energyCounterInfo = null;
		_levelEnergyInfo = null;
		
        UIManager.Instance.OpenUI("Gacha", null);
    }

    void GoToUpgrade ()
    {
        //To Inventory
        UIManager.Instance.CloseUI ("TownHome");
        UIManager.Instance.CloseUI("EnterLevel");
		
		_energyCounterInfo = null;
		_levelEnergyInfo = null;
		
        UIManager.Instance.OpenUI("Inventory", null);
    }

    /// <summary>
    /// The HP potion's active button depends on its currency type, so the flag is read again at
    /// click time.
    /// </summary>
    void OnSell1()
    {
		bool hcHp = UIStore.IsHCPotionHp();	
		if(hcHp)
			OnSell(_potionHpId, _sellButton1);
		else
        	OnSell(_potionHpId, _sellButton4);
    }

    void OnSell2()
    {
        OnSell("potion_mp_1", _sellButton2);
    }

    void OnSell3()
    {
        OnSell("potion_revive_1", _sellButton3);
    }

    /// <summary>
    /// When the player can afford the item, a buy request is sent and BuyResult is called back.
    /// Otherwise a message box offers a top-up, using the soft- or hard-currency text.
    /// </summary>
    void OnSell(string storeId, GameObject go)
    {
        StoreData data = StoreDataManager.Instance.GetStoreData(storeId);

        // curCost is passed to the affordability check and read afterwards; a positive
        // soft-currency amount there selects the soft-currency message.
        Cost curCost = new Cost();
        if (UIStoreItem.HaveEnoughScAndHc(data, curCost, 1)) // enough
        {
            // Button and id are stored only when the request actually went out, since BuyResult
            // reads them.
            if (UIStoreItem.PreSendBuyRequest(storeId, BuyResult))
            {
                _buyObject = go;
                _buyStoreId = storeId;
            }
        }
        else// show msg box and ask user iap
        {
            string txt = "IDS_HC_NOT_ENOUGH";
            if (curCost._softCurrency > 0)// not enough soft currency
            {
                txt = "IDS_SC_NOT_ENOUGH";
            }
            else
            {
                PluginManager.Instance.ShowPlayHaven_InsufficientFundsHc();
            }
            _tryBuyStoreId = storeId;
            string text = Localization.instance.Get(txt);
            UIMessageBoxManager.Instance.ShowMessageBox(text, string.Empty, MB_TYPE.MB_OKCANCEL, OnMessageboxCallback);
        }
    }

    /// <summary>
    /// Refreshes the owned count, plays the "xN" effect on the bought button, and sends two
    /// analytics events that share one transaction id.
    /// </summary>
    void BuyResult()
    {        
        RefreshItemCount(_buyObject, _buyStoreId);

        StoreData data = StoreDataManager.Instance.GetStoreData(_buyStoreId);
        BuyEffect ef = _buyObject.GetComponentInChildren<BuyEffect>();
        if(ef != null)
        {
            string text = "x" + data._normalInfo._count.ToString();
            ef.DoAniamtion(text);
        }
		
        ItemData itemData = DataManager.Instance.GetItemData(data._normalInfo._itemID);
        if(itemData != null)
        {
            Guid transactionId = Guid.NewGuid();
            AnalyticManager.Instance.TrackECO("HC_SINK", null, itemData._kontagentId, GameManager.Instance.HCDiff, itemData._type.ToString(), transactionId.ToString(), "HC", 0, true);
			
            // Reason string of the item id, its rare level and three zero fields.
            string tempReason = string.Format("{0},{1},{2},{3},{4}", itemData._kontagentId, itemData._rareLevel, 0, 0, 0);
            AnalyticManager.Instance.TrackECO("ITEM_SOURCE", null, itemData._kontagentId, data._normalInfo._count, itemData._type.ToString(), transactionId.ToString(), string.Empty, 0, false, tempReason);
		}
    }

    /// <summary>
    /// On OK, opens the shortcut purchase. For the HP potion it passes the potion's own currency
    /// flag; every other item passes true.
    /// </summary>
    void OnMessageboxCallback(ID_BUTTON buttonId)
    {
        if (buttonId == ID_BUTTON.ID_OK)
        {
            if (_potionHpId == _tryBuyStoreId)
            {
                bool hcHp = UIStore.IsHCPotionHp();
                UIMessageBoxManager.Instance.ShowShortcutIAP(null, hcHp);
            }
            else
            {
                UIMessageBoxManager.Instance.ShowShortcutIAP(null, true);
            }
        }
    }
	
	////////////////////////////////////    NEW 2.0 TUTORIAL IN TOWN   ////////////////////////////////////////
    public void TryStartTutorial()
    {
        // Clears any earlier step first, so at most one step is active.
        CloseTutorial();
        
        // Steps are checked in a fixed order and the first tutorial still at TUTORIAL_BEGIN wins.
        int state = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_map_30);
        if(state == (int)TutorialState.TUTORIAL_BEGIN)
        {
            BeginStep1();
            return;
        }
        
        state = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_quest_41);
        if(state == (int)TutorialState.TUTORIAL_BEGIN)
        {
            BeginStep2();
            return;
        }

        state = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_quest_51);
        if (state == (int)TutorialState.TUTORIAL_BEGIN)
        {
            BeginStep3();
            return;
        }

        state = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_quest_61);
        if (state == (int)TutorialState.TUTORIAL_BEGIN)
        {
            BeginStep4();
            return;
        }
        
    }

    /// <summary>
    /// Steps 1 and 2 show the collider mask and the start arrow. Steps 3 and 4 hide the mask and
    /// show only the arrow.
    /// </summary>
    public void BeginStep1()
    {       
        _tutorialStep = 1;
        _tutorialColliderMask.transform.parent.gameObject.SetActive(true);
        _tutorialColliderMask.SetActive(true);
        _startArrow.SetActive(true);
        
        // Moves the arrow's parent colliders in depth so the start button can be tapped through
        // the tutorial overlay; CloseTutorial moves them back.
        Utils.ChangeColliderZPos(_startArrow.transform.parent.gameObject, true, -2.0f, -30.0f);
    }
	
	
	public void BeginStep2()
    {
        _tutorialStep = 2;
		_tutorialColliderMask.transform.parent.gameObject.SetActive(true);
        _tutorialColliderMask.SetActive(true);		
        _startArrow.SetActive(true);
		
        Utils.ChangeColliderZPos(_startArrow.transform.parent.gameObject, true, -2.0f, -30.0f);
    }

    public void BeginStep3()
    {
        _tutorialStep = 3;
        _tutorialColliderMask.transform.parent.gameObject.SetActive(false);
        _tutorialColliderMask.SetActive(false);
        _startArrow.SetActive(true);

        Utils.ChangeColliderZPos(_startArrow.transform.parent.gameObject, true, -2.0f, -30.0f);
    }

    public void BeginStep4()
    {
        _tutorialStep = 4;
        _tutorialColliderMask.transform.parent.gameObject.SetActive(false);
        _tutorialColliderMask.SetActive(false);
        _startArrow.SetActive(true);

        Utils.ChangeColliderZPos(_startArrow.transform.parent.gameObject, true, -2.0f, -30.0f);
    }
	
    /// <summary>
    /// Marks the tutorial of the active step as finished, then hides every tutorial element; with
    /// step 0 it only hides them.
    /// </summary>
    public void TryFinishTutorial()
    {
        if(_tutorialStep == 1) 
        {
            TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_map_30);
        }
        else if(_tutorialStep == 2)
        {
            TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_quest_41);
        }
        else if(_tutorialStep == 3)
        {
            TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_quest_51);
        }
        else if(_tutorialStep == 4)
        {
            TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_quest_61);
        }
        
        CloseTutorial();
    }

    /// <summary>
    /// Resets the step to 0 and hides the tips, mask and arrow, restoring the collider depth.
    /// </summary>
    public void CloseTutorial()
    {
        _tutorialStep = 0;
        foreach(GameObject go in _tutorialTips)
        {
            go.SetActive(false);
        }
        _tutorialColliderMask.SetActive(false);        
		_startArrow.SetActive(false);
        Utils.ChangeColliderZPos(_startArrow.transform.parent.gameObject, false, -2.0f, -30.0f);
        _tutorialColliderMask.transform.parent.gameObject.SetActive(false);
    }
	
	public GameObject _tutorialColliderMask;
    public GameObject _startArrow;
    public GameObject[] _tutorialTips = new GameObject[1]; //arrow & tip_map
    /// <summary>
    /// 0 means no tutorial step is active; 1 to 4 match the four town tutorials checked in
    /// TryStartTutorial.
    /// </summary>
    private int _tutorialStep = 0;
}
