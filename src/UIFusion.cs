/*
 * Runs the screen where up to six material items are fused into one target item to raise its
 * fusion level. EnterFusion stores the target and resets the screen. Chosen materials arrive
 * through FusionReady, which works out the XP and soft-currency cost and previews the levels
 * gained. The fusion button sends a server request. A successful reply calls RealDoFusion, whose
 * HandleFusion coroutine plays the effects, animates the XP, applies the server's level and XP,
 * and resets. A separate tutorial request and _tutorialStep drive the tutorial's tips and arrows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.Utils;

public class UIFusion : MonoBehaviour {

	/// <summary>
	/// Index 0 is spawned on every material slot when fusion starts, index 1 on the target at
	/// start, and index 2 on the target at the end.
	/// </summary>
	public GameObject[] _particlePrefabs = new GameObject[3];
	/// <summary>
	/// Full-screen overlay that SetMaskAll fades in, fades out or hides.
	/// </summary>
	public GameObject   _blackMaskAll;
	/// <summary>
	/// Loops over these assume exactly six assigned slots. Awake wires each one to OnClickAddButton
	/// and reads its Texture, Icon and RareBg children.
	/// </summary>
	public GameObject[]	_addButtons = new GameObject[6];
	public UITexture	_currentTexture;
	public UISprite		_currentRareBg;
	public GameObject	_fusionButton;
	public GameObject   _inventoryButton;
	public UILabel		_fusionInfomation;
	public UILabel		_fusionInfomation2;
	public Transform 	_rotateAnchor;
	public GameObject	_blackMask;

	/// <summary>
	/// Filled in Awake from the children of _addButtons, with the same index per slot.
	/// </summary>
	private UITexture[]	_fusionTexture = new UITexture[6];
	private GameObject[]	_addIcons = new GameObject[6];
	private UISprite[]		_rareIcons = new UISprite[6];

	/// <summary>
	/// FusionAnimation spins _rotateAnchor for _rotateTime seconds at _rotateSpeed degrees per
	/// second, so the defaults turn it about 15 degrees.
	/// </summary>
	public float		_rotateTime = 3.0f;
	public float		_rotateSpeed = 5.0f;
	private float		_rotTimer = 0.0f;
	/// <summary>
	/// Set by UpdateFusionInfo, replaced by the server's xp_sum, then counted down to zero by
	/// AddXpAnimation.
	/// </summary>
	private int			_totalXp = 0;
	private int			_totalSc = 0;
	/// <summary>
	/// Predicted number of levels the current selection would add. A nonzero value adds an "up"
	/// suffix and previews the boosted attributes.
	/// </summary>
	private int			_levelUp = 0;
	
	/// <summary>
	/// Set by a successful tutorial response; makes HandleFusion and OnClickBackButton leave the
	/// screen once the animation ends.
	/// </summary>
	private bool 				isFinishTutorial = false;
    private UIInventoryItem _currentItem;
    private UIInventory _uiInventory;

    /// <summary>
    /// Selected materials in slot order. UpdateTexture indexes six slots by position, so more than
    /// six items would overrun the arrays.
    /// </summary>
    private List<UIInventoryItem> _fusionItems = new List<UIInventoryItem>();

	public int LevelUp
	{
		get {return _levelUp;}
	}
	
	public UIInventoryItem CurrentItem
	{
		get {return _currentItem;}
	}
	
	public UIInventory UIInventory
	{
		get { return _uiInventory; }
		set { _uiInventory = value; }
	}

	/// <summary>
	/// hideMask takes priority over activeMask. With activeMask the overlay fades from transparent
	/// to 0.8 alpha over one second; without it, it fades from 0.8 back to transparent. Any
	/// existing tween is first set to the start colour so the fade starts from that value.
	/// </summary>
	public void SetMaskAll(bool activeMask, bool hideMask)
	{
		if(hideMask)
		{
			_blackMaskAll.gameObject.SetActive(false);			
		}
		else
		{
			_blackMaskAll.gameObject.SetActive(true);
			if(activeMask)
			{
				TweenColor tweenColor = _blackMaskAll.GetComponent<TweenColor>();
				if(tweenColor != null)
				{
					tweenColor.color = new Color(0, 0, 0, 0);
				}
				TweenColor.Begin(_blackMaskAll, 1.0f, new Color(0, 0, 0, 0.8f));				
			}
			else
			{
				TweenColor tweenColor = _blackMaskAll.GetComponent<TweenColor>();
				if(tweenColor != null)
				{
					tweenColor.color = new Color(0, 0, 0, 0.8f);
				}
				TweenColor.Begin(_blackMaskAll, 1.0f, new Color(0, 0, 0, 0));
			}			
		}
	}

    /// <summary>
    /// UIButtonMessage calls the named method on this GameObject, so the strings must match the
    /// public method names here. A slot without its expected children fails here with a null
    /// reference.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < 6; ++i)
        {
				_addButtons[i].GetComponent<UIButtonMessage>().target 			= this.gameObject;
				_addButtons[i].GetComponent<UIButtonMessage>().functionName = "OnClickAddButton";
				_fusionTexture[i] = _addButtons[i].transform.FindChild("Texture").gameObject.GetComponent<UITexture>();
				_addIcons[i] = _addButtons[i].transform.FindChild("Icon").gameObject;
				_rareIcons[i] = _addButtons[i].transform.FindChild("RareBg").gameObject.GetComponent<UISprite>();
        }

			_fusionButton.GetComponent<UIButtonMessage>().target 		= this.gameObject;
			_fusionButton.GetComponent<UIButtonMessage>().functionName = "OnClickFusionButton";
			_inventoryButton.GetComponent<UIButtonMessage>().target 		= this.gameObject;
			_inventoryButton.GetComponent<UIButtonMessage>().functionName = "OnClickBackButton";
    }

    /// <summary>
    /// Toggles all six slot buttons together and flashes the plus icons while they are enabled.
    /// </summary>
    void ChangeAddButtonState(bool enable)
    {
        foreach (var elem in _addButtons) elem.GetComponent<UIImageButton>().isEnabled = enable;
        for (int i = 0; i < 6; ++i)
            _addIcons[i].GetComponent<UIAlphaFlash>().Flash(enable);          
    }

    /// <summary>
    /// Even when enable is true, the button stays off when the target cannot be fused further. This
    /// reads _currentItem, so EnterFusion must come first.
    /// </summary>
    void ChangeFusionButtonState(bool enable)
    {
			if (!_currentItem.ObservedItem.IsCanFusion())
				enable = false;
        UIInventory.ChangeButtonState(_fusionButton, enable);
    }
    void ChangeBackButtonState(bool enable)
    {
        UIInventory.ChangeButtonState(_inventoryButton, enable);
        UIInventory.ChangeTopButton(enable);
    }

    /// <summary>
    /// Ignored while the inventory is animating out. After a finished tutorial it also sends OnBack
    /// to the inventory and clears the flag, so that happens once.
    /// </summary>
    public void OnClickBackButton()
    {
        if (UIInventory._isMovingOut) return;
        UIInventory.OnEnterPreviewFromFusionOrInsertRune();
	if (isFinishTutorial)
	{
		UIInventory.SendMessage("OnBack");
		isFinishTutorial = false;
	}
    }
	
	/// <summary>
	/// BeginStep5 only acts at tutorial step 4. The inventory then opens its item picker in FUSION
	/// mode.
	/// </summary>
	public void OnClickAddButton()
	{
		SoundManager.Instance.PlaySoundEffect("button_normal");
		BeginStep5();
			_uiInventory.OnEnterFusionOrInsertRuneSelect(UIInventory.STATE.FUSION);
	}

    /// <summary>
    /// _isFusing blocks a second tap while a normal request waits for its reply. TryFinishTutorial
    /// runs right after the request is sent, not after the response.
    /// </summary>
    public void OnClickFusionButton()
    {
        if (_isFusing) return;
        DoFusion();
        TryFinishTutorial();
    }
    
    /// <summary>
    /// Must be called before anything that reads _currentItem, since almost every refresh
    /// dereferences it.
    /// </summary>
    public void EnterFusion(UIInventoryItem uIInventoryItem)
    {
        _currentItem = uIInventoryItem;
        ResetFusion();
        TryStartTutorial();
    }

    /// <summary>
    /// Unload followed by load refreshes the target's texture and rarity colour.
    /// </summary>
    void UnloadCurrentItem()
    {
		UIUtils.UnloadTexture(_currentTexture);
		_currentRareBg.gameObject.SetActive(false);
    }

    void LoadCurrentItem()
    {
		UIUtils.LoadTexture(_currentTexture, _currentItem.ObservedItem.ItemData);
		_currentRareBg.gameObject.SetActive(true);
		ChangeRareBackground(_currentRareBg, _currentItem.ObservedItem.DisplayRareLevel);
    }
	
	public void ChangeRareBackground(UISprite icon, int rareLevel)
	{
		icon.color = _uiInventory.GetRareColor(rareLevel);
	}

    /// <summary>
    /// Slots below _fusionItems.Count show their rarity background; the rest hide it. For example,
    /// two items light slots 0 and 1.
    /// </summary>
    public void UpdateAddButton()
    {
        UpdateTexture(_fusionTexture, _addIcons, _fusionItems);
        for (int i = 0; i < 6; ++i)
        {
			if (i < _fusionItems.Count)
			{
				_rareIcons[i].gameObject.SetActive(true);
				ChangeRareBackground(_rareIcons[i], _fusionItems[i].ObservedItem.DisplayRareLevel);
			}
			else
			{
				 _rareIcons[i].gameObject.SetActive(false);
			}
		}
    }

    /// <summary>
    /// With the list cleared, UpdateFusionInfo yields 0 XP and 0 SC. Add and back buttons are
    /// enabled and the fusion button disabled.
    /// </summary>
    void ResetFusion()
    {
        _fusionItems.Clear();
		HandleProgressFlash(false);
		_blackMask.SetActive(false);
		SetMaskAll(false, true);
		
        UnloadCurrentItem();
        LoadCurrentItem();
        UpdateAddButton();
		// Cleared before UpdateCurrentItemInfo so the level text carries no "up" suffix.
		_levelUp = 0;
        UpdateCurrentItemInfo(_currentItem);
		UpdateFusionInfo(_currentItem.ObservedItem, ref _totalXp, ref _totalSc, _fusionItems, _fusionInfomation, _fusionInfomation2, null);
		
        ChangeAddButtonState(true);
        ChangeFusionButtonState(false);
        ChangeBackButtonState(true);
    }
    
	/// <summary>
	/// Shows "xp/need XP" and the matching fill. For example, 30 of 120 shows "30/120 XP" at 0.25.
	/// At max level it shows the localized max text with a full bar.
	/// </summary>
	public static void UpdateFusionLevelInfo(ItemInventory itemInventory, UILabel progressText, UISlider progressBar)
	{
		FusionData fusionData = DataManager.Instance.GetFusionData(itemInventory);
		if(itemInventory.IsCanFusion())
		{
			progressText.text = itemInventory._fusionXp.ToString() + "/" + fusionData._needXp.ToString() + " XP";
			progressBar.sliderValue = (1.0f * itemInventory._fusionXp) / fusionData._needXp;
		}
		else
		{
			progressText.text = Localization.instance.Get("IDS_MAX");
			progressBar.sliderValue = 1.0f;	
		}
	}
	
	public UILabel 	_itemName;
	public UILabel 	_fusionLevel;
	public UILabel 	_fusionProgressValue;
	public UISlider 	_fusionProgressBar;
	public UIAlphaFlash	_progressBarFlash;
	/// <summary>
	/// Seven labels for current attributes and five for the max-level column; UIUtils.DrawText
	/// fills them from text lists.
	/// </summary>
	public UILabel[] 	_attributes = new UILabel[7];
	public UILabel[] _attributes_max = new UILabel[5];
	public UILabel 	_fusionLevel_max;
	
	/// <summary>
	/// Copy of the target taken in RealDoFusion before AddXpAnimation changes the real item. It is
	/// passed to the result screen as the "before" state.
	/// </summary>
	private ItemInventory _oldItemInventory;

   /// <summary>
   /// Rebuilds the item panel: name, "level/max" with an up suffix while _levelUp is positive, and
   /// the progress bar. The bar uses the blue foreground sprite once the level equals the max.
   /// Attributes are previewed _levelUp levels ahead, next to the max-level column.
   /// </summary>
   private void UpdateCurrentItemInfo(UIInventoryItem uIInventoryItem)
   {
		ItemData itemData = uIInventoryItem.ObservedItem.ItemData;
		_itemName.text = Utils.GetRoleDependentString(itemData._nameIds);

		string fusionLevelString = Localization.instance.Get("IDS_FUSION_LEVEL") + uIInventoryItem.ObservedItem._fusionLevel.ToString() +
									   "/" +
									   DataManager.Instance.GetFusionLevelCount(uIInventoryItem.ObservedItem);
		if(_levelUp > 0)
		{
			fusionLevelString += ItemInventory.GetUpString(_levelUp.ToString());
		}
		_fusionLevel.text = fusionLevelString;
		
		UpdateFusionLevelInfo(uIInventoryItem.ObservedItem, _fusionProgressValue, _fusionProgressBar);
		
		UISprite barForground = _fusionProgressBar.foreground.GetComponent<UISprite>();
		// Compares against the level count from DataManager, so the blue bar marks the last fusion
		// level.
		if(uIInventoryItem.ObservedItem._fusionLevel == DataManager.Instance.GetFusionLevelCount(uIInventoryItem.ObservedItem))
		{
			barForground.spriteName = "fusion_level_bg_blue";
		}
		else
		{
			barForground.spriteName = "fusion_level_2";
		}

		List<string> attributesText = uIInventoryItem.ObservedItem.GetAttributesTextInFusion(_levelUp);
		UIUtils.DrawText(_attributes, attributesText);
		
		_fusionLevel_max.text = Localization.instance.Get("IDS_FUSION_LEVEL") + " " + DataManager.Instance.GetFusionLevelCount(uIInventoryItem.ObservedItem).ToString();
		List<string> attributesText_max = uIInventoryItem.ObservedItem.GetAttributesTextInFusion_MaxLevel();
		UIUtils.DrawText(_attributes_max, attributesText_max);
	}

    public void FusionCancel()
    {
        ResetFusion();
        UpdateCurrentItemInfo(_currentItem);
    }

    /// <summary>
    /// Replaces the selection with newItems. For a non-empty list it recomputes the totals and
    /// predicts _levelUp before the panel refresh uses it. It then enables fusion (subject to
    /// IsCanFusion), flashes the projected progress, and advances the tutorial if it is at step 11.
    /// </summary>
    public void FusionReady(List<UIInventoryItem> newItems)
    {
        _fusionItems.Clear();
        if (newItems.Count > 0)
        {
            _fusionItems.AddRange(newItems);
			UpdateFusionInfo(_currentItem.ObservedItem, ref _totalXp, ref _totalSc, _fusionItems, _fusionInfomation, _fusionInfomation2, null);
			_levelUp = GetLevelUp(CurrentItem.ObservedItem, _totalXp);
            UpdateCurrentItemInfo(_currentItem);
            UpdateAddButton();
            ChangeFusionButtonState(true);
			HandleProgressFlash(true);
			BeginStep12();
        }
        else
            ChangeFusionButtonState(false);
    }

	/// <summary>
	/// Sizes the flash bar to the projected fill, capped at 1. For example, 30 current XP plus 60
	/// added over a need of 120 gives 0.75, a width of 162.
	/// </summary>
	public void HandleProgressFlash(bool active)
	{
		_progressBarFlash.gameObject.SetActive(active);
		if(active)
		{
			FusionData fusionData = DataManager.Instance.GetFusionData(_currentItem.ObservedItem);
			float progress = (_currentItem.ObservedItem._fusionXp + _totalXp) * 1.0f / fusionData._needXp;
			if(progress > 1)
			{
				progress = 1;
			}
			Vector3 scale = new Vector3(PROGRESS_FOREGROUND_BAR_WIDTH * progress, PROGRESS_FOREGROUND_BAR_HEIGHT, 0);
			_progressBarFlash.transform.localScale = scale;
			_progressBarFlash.Flash(active);
		}
	}
	
	/// <summary>
	/// Unloads all six textures, then loads one per item in order. The plus icon shows only on
	/// empty slots, i &gt;= Count.
	/// </summary>
	public static void UpdateTexture(UITexture[] textureList, GameObject[] iconList, List<UIInventoryItem> itemList)
    {
		for(int i = 0; i < 6; ++i)
		{
			UIUtils.UnloadTexture(textureList[i]);
		}
        int idx = 0;
        foreach (var elem in itemList)
        {
            ItemInventory item = elem.ObservedItem;
            UIUtils.LoadTexture(textureList[idx], item.ItemData);
            ++idx;
        }
		for(int i = 0; i < 6; ++i)
		{
	        iconList[i].SetActive(i >= itemList.Count);
    	}
    }

    /// <summary>
    /// Server's copy of the fused target, parsed from the response's items, with the last entry
    /// kept. HandleFusion reads it only after several yielded frames, so it is set by then even
    /// though parsing follows RealDoFusion.
    /// </summary>
    ItemInventory _fusionItemInventory;

#region Feed the monster

    #region UI Effects
		/// <summary>
		/// One effect per material slot; _particleOnFusionItem[0] is the start effect on the target
		/// and [1] the end effect.
		/// </summary>
		private GameObject[]	_particleObjs = new GameObject[6];
		private GameObject[] 		_particleOnFusionItem = new GameObject[2];
		/// <summary>
		/// Tutorial tip panels. Steps use entries 0 and 1; CloseTutorial hides every entry.
		/// </summary>
		public GameObject[] _tutorialTips = new GameObject[3];
		
    /// <summary>
    /// Tutorial state 1 sends the tutorial request, with no materials and no currency check.
    /// Otherwise it sends the materials' inventory positions when soft currency covers _totalSc. If
    /// not, it shows a message box whose OK opens the soft-currency screen.
    /// </summary>
    private void DoFusion()
    {
		isFinishTutorial = false;

		if(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_fusion_60)==1)
		{
			PreSendFusionRequest_tutorial(_currentItem.ObservedItem._inventoryPos);
		}
		else if (PlayerInfoManager.Singleton.AccountProfile.SoftCurrency >= _totalSc)
        {
            ArrayList fusionList = new ArrayList();
            foreach (var elem in _fusionItems)
                fusionList.Add(elem.ObservedItem._inventoryPos);
			PreSendFusionRequest(fusionList, _currentItem.ObservedItem._inventoryPos);
        }
        else
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_SC_NOT_ENOUGH_TIP"), string.Empty, MB_TYPE.MB_OKCANCEL, FusionCallBack, true);
    }
	
	
    /// <summary>
    /// Runs only after a successful server response. The snapshot must come before HandleFusion
    /// starts, because AddXpAnimation changes the live item.
    /// </summary>
    public void RealDoFusion()
    {
		_oldItemInventory = new ItemInventory();
		_oldItemInventory.CopyDataFrom(CurrentItem.ObservedItem);
		UIInventory.UpdateScAndHc();
		StartCoroutine(HandleFusion());        
		SoundManager.Instance.PlaySoundEffect("fusion_start");
    }
	
	private void FusionCallBack(ID_BUTTON buttonID)
	{
		if (buttonID == ID_BUTTON.ID_OK)
			_uiInventory.OnScButton(null);
	}
	
    /// <summary>
    /// Spawns the slot effect on all six slots, however many materials are selected.
    /// </summary>
    private void FusionBeginParticles()
    {
        for (int i = 0; i < 6; ++i)
            CreateParticle(ref _particleObjs[i], _particlePrefabs[0], _fusionTexture[i].transform);
        CreateParticle(ref _particleOnFusionItem[0], _particlePrefabs[1], _currentTexture.gameObject.transform);
    }

    /// <summary>
    /// Stops emission on the start effects rather than destroying them, spawns the end burst, then
    /// waits 1.5 seconds before destroying everything.
    /// </summary>
    private IEnumerator FusionEndParticles()
    {
        for (int i = 0; i < 6; ++i )
            if (_particleObjs[i] != null)             StopParticle(_particleObjs[i]);
        StopParticle(_particleOnFusionItem[0]);
        CreateParticle(ref _particleOnFusionItem[1], _particlePrefabs[2], _currentTexture.gameObject.transform);
        yield return StartCoroutine(DelayDestroyParticle(1.5f));
    }
    
    /// <summary>
    /// The ref parameter stores the new instance in the caller's array slot. Resetting local
    /// position and scale after parenting centres the effect on the widget at unit scale.
    /// </summary>
    private void CreateParticle(ref GameObject particle, GameObject prefab, Transform parent)
    {
        particle = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        particle.transform.parent = parent;
        particle.transform.localPosition = Vector3.zero;
        particle.transform.localScale = Vector3.one;
    }

    private void StopParticle(GameObject obj)
    {
        ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>();
        foreach (var elem in particles)
            elem.Stop();
    }
    
    /// <summary>
    /// Detaches before Destroy, which removes the object from the widget hierarchy at once rather
    /// than at the end of the frame. Nulling the slots lets the next fusion's null checks skip
    /// them.
    /// </summary>
    private IEnumerator DelayDestroyParticle(float time)
    {
        yield return new WaitForSeconds(time);
        for (int i = 0; i < 6; ++i )
            if (_particleObjs[i] != null)
            {
                _particleObjs[i].transform.parent = null;
                Destroy(_particleObjs[i]);
                _particleObjs[i] = null;
            }           
        
        for (int i = 0; i < 2; ++i )
            if (_particleOnFusionItem[i] != null)
            {
                _particleOnFusionItem[i].transform.parent = null;
                Destroy(_particleOnFusionItem[i]);
                _particleOnFusionItem[i] = null;
            }                
    }
    #endregion
    #region Fusion
    /// <summary>
    /// Locks the buttons, spins, clears the materials, plays the end effects, then animates XP. It
    /// then writes the server's level and XP onto the item, replacing the animated values. A
    /// level-up opens the result screen with the old snapshot and updates quests. Last, it consumes
    /// the materials in the inventory and resets.
    /// </summary>
    IEnumerator HandleFusion()
    {
        ChangeAddButtonState(false);
        ChangeFusionButtonState(false);
        ChangeBackButtonState(false);

        FusionBeginParticles();	
		HandleProgressFlash(false);
		_blackMask.SetActive(true);

        yield return StartCoroutine(FusionAnimation());
        _fusionItems.Clear();
        UpdateAddButton();
        yield return StartCoroutine(FusionEndParticles());
		_blackMask.SetActive(false);

		yield return StartCoroutine(AddXpAnimation());
				
		//handle level up and attribute grow
		if(_currentItem.ObservedItem._fusionLevel != _fusionItemInventory._fusionLevel ||
			_currentItem.ObservedItem._fusionXp != _fusionItemInventory._fusionXp)
		{
			_currentItem.ObservedItem._fusionLevel = _fusionItemInventory._fusionLevel;
			_currentItem.ObservedItem._fusionXp = _fusionItemInventory._fusionXp;
		}
		GameManager._showRateApp = true;
		if(_levelUp>0)
		{
			// Cleared before the refresh so the level text loses its up suffix.
			_levelUp = 0;
			UpdateCurrentItemInfo(_currentItem);
			_uiInventory.OpenFusionResultScreen(_oldItemInventory,  _currentItem.ObservedItem);
			QuestManager.instance.UpdateQuests(QuestTargetType.fusion_up, _currentItem.ObservedItem._fusionLevel.ToString(), 1);
		}
		else
		{
			UpdateCurrentItemInfo(_currentItem);
			if (GameManager._showRateApp)
				GameManager.Instance.ShowRateApp(GameManager.RateAppPoint.AT_FUSION);
		}

        // Runs after all animation, so the materials stay in the inventory until the effects
        // finish.
        UIInventory.UseFusionOrInsertRuneItems();
        ResetFusion();

	if (isFinishTutorial)
	{
		// Calls this object's own OnClickBackButton by name, which in turn sends OnBack to the
		// inventory while the flag is set.
		SendMessage("OnClickBackButton");
	}
    }

    /// <summary>
    /// Turns the anchor by _rotateSpeed times the frame time each frame. Once the elapsed time
    /// passes _rotateTime it snaps back to zero rotation and ends.
    /// </summary>
    IEnumerator FusionAnimation()
    {
        _rotTimer = 0;
        while (true)
        {
            Vector3 rot = _rotateAnchor.localRotation.eulerAngles;
            rot.z -= _rotateSpeed * Time.deltaTime;
            _rotateAnchor.localRotation = Quaternion.Euler(rot);
            _rotTimer += Time.deltaTime;
            if (_rotTimer > _rotateTime)
            {
                _rotateAnchor.localRotation = Quaternion.Euler(Vector3.zero);
                yield break;
            }
            yield return null;
        }
    }
	
	/// <summary>
	/// Simulates the XP gain on a copy so the target is untouched. Each step is capped by the room
	/// left in the current level. Filling a level moves to the next level's need, and at max level
	/// the XP is clamped and the rest discarded. For example, 80/100 plus 150 XP: 20 fills the
	/// level, and the remaining 130 goes into a need of 200, returning 1.
	/// </summary>
	public int GetLevelUp(ItemInventory target, int totalAddXp)
	{
		ItemInventory ii = new ItemInventory();
		ii._fusionLevel = target._fusionLevel;
		ii._fusionXp = target._fusionXp;
		ii._evolutionLevel = target._evolutionLevel;
		ii._itemDataId = target._itemDataId;
		ii.ForceUpdateItemData();
		
		int levelUp = 0;
		FusionData fusionData = DataManager.Instance.GetFusionData(ii);
		// The first step can take a full level's worth; later steps take the new level's need.
		int detal = fusionData._needXp;
		int addXpdetal = detal;
		while(totalAddXp > 0)
		{
			addXpdetal = detal;
			if(totalAddXp - addXpdetal < 0)
			{
				addXpdetal = totalAddXp;
			}
			if(ii._fusionXp + addXpdetal > fusionData._needXp)
			{
				addXpdetal = fusionData._needXp - ii._fusionXp;
			}
			totalAddXp -= addXpdetal;
			ii._fusionXp += addXpdetal;
			if(ii._fusionXp >= fusionData._needXp)
			{
				if(ii.IsCanFusion())
				{
					ii._fusionXp -= fusionData._needXp;
					ii._fusionLevel += 1;
					fusionData = DataManager.Instance.GetFusionData(ii);
					detal = fusionData._needXp;
					levelUp++;
				}
				else
				{
					ii._fusionXp = fusionData._needXp;
					break;
				}
			}
		}
		return levelUp;
	}
	
	/// <summary>
	/// Full pixel size of the progress foreground; HandleProgressFlash scales the width by the
	/// projected fill.
	/// </summary>
	private const float PROGRESS_FOREGROUND_BAR_WIDTH = 216.0f;
	private const float PROGRESS_FOREGROUND_BAR_HEIGHT = 24.0f;

    /// <summary>
    /// Follows the same stepping as GetLevelUp but on the live item and spread over frames. Each
    /// frame adds a tenth of the current need, so a need of 120 adds 12 per frame, about ten frames
    /// per level. It stops early at max level.
    /// </summary>
    IEnumerator AddXpAnimation()
    {
		ItemInventory itemInvenory = _currentItem.ObservedItem;

		FusionData fusionData = DataManager.Instance.GetFusionData(itemInvenory);

		int detal = fusionData._needXp / 10;
		int addXpdetal = detal;

        while (_totalXp > 0)
        {
			addXpdetal = detal;
			if(_totalXp - addXpdetal < 0)
			{
				addXpdetal = _totalXp;
			}
			
			if(itemInvenory._fusionXp + addXpdetal > fusionData._needXp)
			{
				addXpdetal = fusionData._needXp - itemInvenory._fusionXp;
			}
			_totalXp -= addXpdetal;
			itemInvenory._fusionXp += addXpdetal;

			if(itemInvenory._fusionXp >= fusionData._needXp)
			{
				if(itemInvenory.IsCanFusion())
				{
					itemInvenory._fusionXp -= fusionData._needXp;
					itemInvenory._fusionLevel += 1;
					fusionData = DataManager.Instance.GetFusionData(itemInvenory);
					detal = fusionData._needXp / 10;
				}
				else
				{
					itemInvenory._fusionXp = fusionData._needXp;
					break;
				}
			}
            UpdateCurrentItemInfo(_currentItem);
            yield return null;
        }
    }
    /// <summary>
    /// XP is the sum of each material's _outputXp. SC is XP times the target's _needSc times the
    /// factor for the target's part, truncated toward zero. For example, three materials of 50 XP
    /// give 150, and with _needSc 2 and factor 1.5 the cost is 450. selectedInfo is optional and
    /// shows "count/6".
    /// </summary>
    public static void UpdateFusionInfo(ItemInventory fusionItem, ref int totalXp, ref int totalSc, List<UIInventoryItem> itemList, UILabel fusionInfo, UILabel fusionInfo2, UILabel selectedInfo)
    {
        totalXp = 0;
		totalSc = 0;
        foreach (var elem in itemList)
        {
            ItemInventory item = elem.ObservedItem;
            FusionData fusionData = DataManager.Instance.GetFusionData(item);
            totalXp += fusionData._outputXp;
        }

        FusionData targetFusionData = DataManager.Instance.GetFusionData(fusionItem);
		float factor = DataManager.Instance._upgradeConfigData.GetFusionFactor(fusionItem.ItemData._part);
        totalSc += (int)(totalXp * targetFusionData._needSc*factor);
        fusionInfo.text = totalXp.ToString();
        fusionInfo2.text = totalSc.ToString();
        if (selectedInfo != null)
            selectedInfo.text = Localization.instance.Get("IDS_SELECTED") + " " + itemList.Count.ToString() + "/6";
    }

    /// <summary>
    /// Set when a normal request is queued and cleared at the start of OnFusionResponse on both
    /// success and failure. The tutorial path does not touch it.
    /// </summary>
    bool _isFusing = false;
    int _send_fusionPos;
    ArrayList _send_fusionLis;
    /// <summary>
    /// Arguments are kept in fields because the registered handler takes none. The same handler
    /// method is later passed to SendACK for this request.
    /// </summary>
    public void PreSendFusionRequest(ArrayList fusionList, int fusionPos)
    {
        _isFusing = true;
        _send_fusionLis = fusionList;
        _send_fusionPos = fusionPos;
        ConnectManager.Instance.RegisterHandler(DoSendFusionRequest, true);
    }

    public void DoSendFusionRequest()
    {
        SendFusionRequest(_send_fusionLis, _send_fusionPos);
    }

    /// <summary>
    /// The material positions come from _send_fusionLis rather than posList; through
    /// DoSendFusionRequest these are the same list.
    /// </summary>
    public void SendFusionRequest(ArrayList posList, int fusionPos)
    {
        Hashtable fusionInfo = new Hashtable();

        fusionInfo.Add("messageType", "fusion");
        fusionInfo.Add("op_type", "do_fusion");
        fusionInfo.Add("FusionItemPos", fusionPos);
        fusionInfo.Add("MaterialItemPosList", _send_fusionLis);
		if (TournamentManager.Instance.IsInTournament(TournamentTypes.Normal, ActionTypes.FUSION))
			fusionInfo.Add("vp_action", "FUSION");

        string payload = EW3Json.jsonEncode(fusionInfo);
        Utils.CustomGameServerMessage(payload, GameManager.Instance.CGSID, OnFusionResponse);
    }	
	/////////////////////////////////////////////////////////////////////////////////		
	//tutorial///////////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////////////////////	
    public void PreSendFusionRequest_tutorial(int fusionPos)
    {
        _send_fusionPos = fusionPos;
        ConnectManager.Instance.RegisterHandler(DoSendFusionRequest_tutorial, true);
    }

    public void DoSendFusionRequest_tutorial()
    {
        SendFusionRequest_tutorial(_send_fusionPos);
    }

    /// <summary>
    /// The tutorial request sends only the target position, with op_type do_tutorial and no
    /// material list.
    /// </summary>
    public void SendFusionRequest_tutorial(int fusionPos)
    {
        Hashtable fusionInfo = new Hashtable();

        fusionInfo.Add("messageType", "fusion");
        fusionInfo.Add("op_type", "do_tutorial");
        fusionInfo.Add("FusionItemPos", fusionPos);

        string payload = EW3Json.jsonEncode(fusionInfo);
        Utils.CustomGameServerMessage(payload, GameManager.Instance.CGSID, OnFusionResponse_tutorial);
    }
	
	/// <summary>
	/// On success it acks, starts the fusion animation and stores the returned item. It then marks
	/// the tutorial done and sets isFinishTutorial so the screen closes afterwards. With a known
	/// error code it shows the error and still marks the tutorial finished. Without one it only
	/// acks with the 99999 code and false.
	/// </summary>
	private void OnFusionResponse_tutorial(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
	{
        if (cgsmm.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS)
        {
            ConnectManager.Instance.SendACK(DoSendFusionRequest_tutorial);
            RealDoFusion();
            
            Hashtable result = (Hashtable)EW3Json.jsonDecode(cgsmm.response.payload.ToString());
			
			// add items
			if(result["items"] != null)
			{
				 ArrayList items = (ArrayList)result["items"];
				 if (items != null)
				 {
					 foreach (Hashtable oneItem in items)
					 {

						_fusionItemInventory = new ItemInventory();
						_fusionItemInventory.LoadFromJson(oneItem);
					 }
				 }
			}		
			TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_fusion_60);
			TutorialTownManager.Instance.SaveAfterCompleteTutorial();
			isFinishTutorial = true;
        }
        else
        {
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (string.IsNullOrEmpty(errorCode))
                ConnectManager.Instance.SendACK(DoSendFusionRequest_tutorial, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            else
            {
                ConnectManager.Instance.SendACK(DoSendFusionRequest_tutorial, true, errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode);
				TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_fusion_60);
				TutorialTownManager.Instance.SaveAfterCompleteTutorial();
            }
        }		
	}
			
    /// <summary>
    /// The casts through double assume the JSON decoder returns numbers as doubles.
    /// </summary>
    private void OnFusionResponse(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        _isFusing = false;
        if (cgsmm.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS)
        {
            ConnectManager.Instance.SendACK(DoSendFusionRequest);
            RealDoFusion();
            
            AccountProfile account = PlayerInfoManager.Singleton.AccountProfile;
            Hashtable result = (Hashtable)EW3Json.jsonDecode(cgsmm.response.payload.ToString());
			
            PlayerInfoManager.Singleton.AccountProfile._playerGS[PlayerInfoManager.Singleton.AccountProfile._curRole] = (int)(double)result["gs"];
			
			//get xp
			if(result["xp_sum"] != null)
			{
                // The server's total replaces the locally computed one, so AddXpAnimation adds the
                // XP the server applied.
                int newTotalXp = (int)(double)result["xp_sum"];
                if(newTotalXp != _totalXp)
				_totalXp = newTotalXp;
			}
			
			//change hc
			if(result["hc_current"] != null)
			{
				account.HardCurrency = (int)(double)result["hc_current"];
				UIInventory._refreshHcAndSc = true;
			}
						
			//change sc
			if(result["sc_current"] != null)
			{
                int newSc = (int)(double)result["sc_current"];
				
             	// Amount spent, old balance minus new. For example, 1000 down to 550 logs a sink
             	// of 450.
             	int deltaValue = account.SoftCurrency - newSc; 
				
				System.Guid transaction_id = System.Guid.NewGuid();	
				ItemData item = _currentItem.ObservedItem.ItemData;
				string otherValues = string.Format("{0},{1},{2},{3},{4}", 
													item._kontagentId,                                                                             
						                            item._rareLevel,                                                                                 
						                               _currentItem.ObservedItem._fusionLevel,
						                               _currentItem.ObservedItem._evolutionLevel,
						                               _currentItem.ObservedItem.GetScore() );
				AnalyticManager.Instance.TrackECO("SC_SINK", null, _currentItem.ObservedItem.ItemData._kontagentId+"_up", deltaValue, _currentItem.ObservedItem.ItemData._type.ToString(), transaction_id.ToString(), "SC", 0, true, otherValues);
				
				//kt,item sink
				foreach(var elem in _fusionItems)
				{
					ItemInventory itemInventory = elem.ObservedItem;
					otherValues = string.Format("{0},{1},{2},{3},{4}", 
													itemInventory.ItemData._kontagentId,                                                                             
						                            itemInventory.ItemData._rareLevel,                                                                                 
						                               itemInventory._fusionLevel,
						                               itemInventory._evolutionLevel,
						                               itemInventory.GetScore() );										
					AnalyticManager.Instance.TrackECO("ITEM_SINK", "FUSE", elem.ObservedItem.ItemData._kontagentId, (int)elem.ObservedItem._amount, elem.ObservedItem.ItemData._type.ToString(), transaction_id.ToString(), string.Empty, 0, false, otherValues);	
				}

                account.SoftCurrency = newSc;
				UIInventory._refreshHcAndSc = true;
                UIInventory.refreshGS = true;	
                SoundManager.Instance.PlaySoundEffect("money_loot");
			}
			
			//tournament
			GameManager.Instance.HandleTournamentVp(result, true);

			
			// add items
			if(result["items"] != null)
			{
				 ArrayList items = (ArrayList)result["items"];
				 if (items != null)
				 {
					 foreach (Hashtable oneItem in items)
					 {
						_fusionItemInventory = new ItemInventory();
						_fusionItemInventory.LoadFromJson(oneItem);
					 }
				 }
			}
		
			
			//save tutorial state
			TutorialTownManager.Instance.SaveAfterCompleteTutorial();
			
			// Depends on items being present in the response; otherwise _fusionItemInventory keeps
			// an earlier value or is null.
			ItemData itemData = _fusionItemInventory.ItemData;
			string otherValues2 = string.Format("{0},{1},{2},{3},{4}", 
													itemData._kontagentId,                                                                             
						                            itemData._rareLevel,                                                                                 
						                               _fusionItemInventory._fusionLevel,
						                               _fusionItemInventory._evolutionLevel,
						                               _fusionItemInventory.GetScore() );	
			AnalyticManager.Instance.TrackLevelUp(_fusionItemInventory.ItemData._kontagentId, "ITEM_FUSION", _fusionItemInventory._fusionLevel, itemData._type.ToString(), otherValues2);
        }
        else
        {
            // With an error code it shows the error and downloads the inventory attributes again.
            // Without one it only acks with the 99999 code and false.
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (string.IsNullOrEmpty(errorCode))
                ConnectManager.Instance.SendACK(DoSendFusionRequest, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            else
            {
                ConnectManager.Instance.SendACK(DoSendFusionRequest, true, errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
				UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode);
                GluonManager.Instance.DownloadInventoryAttributes();
            }
        }
    }		
		
	/// <summary>
	/// Always clears leftover tips first, then starts step 4 only while the fusion tutorial state
	/// is 1.
	/// </summary>
	public void TryStartTutorial()
	{
		CloseTutorial();
		
		if(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_fusion_60)==1)
		{
			BeginStep4();
		}
	}

	/// <summary>
	/// Shows the collider mask, the first tip and the arrow on the add slots. It calls
	/// ChangeColliderZPos with true on the arrow's parent; CloseTutorial makes the matching false
	/// call.
	/// </summary>
	public void BeginStep4()
	{
		_tutorialStep=4;

		
		_tutorialColliderMask.transform.parent.gameObject.SetActive(true);
		_tutorialColliderMask.SetActive(true);
		
		_tutorialTips[0].SetActive(true);
		_tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_FUSION_ADD_ITEMS");
		
		_addArrow.SetActive(true);
										
		Utils.ChangeColliderZPos(_addArrow.transform.parent.gameObject,true, Utils._tutorial_arrowLayerBegin, Utils._tutorial_arrowLayerStep);
	}
	
	/// <summary>
	/// Advances only from step 4, so taps outside the tutorial do nothing here.
	/// </summary>
	public void BeginStep5()
	{
		if(_tutorialStep==4)
		{
			CloseTutorial();
			_tutorialStep=5;
			_uiInventory.RefreshScrollListTutorial();
		}
	}

	/// <summary>
	/// Advances only from step 11. It swaps the add hint for the fusion hint and moves the arrow
	/// from the add slots to the fusion button.
	/// </summary>
	public void BeginStep12()
	{
		if(_tutorialStep==11)
		{
			_tutorialStep=12;

			_tutorialColliderMask.transform.parent.gameObject.SetActive(true);
			_tutorialColliderMask.SetActive(true);
			
			_tutorialTips[0].SetActive(false);
			
			_tutorialTips[1].SetActive(true);
			_tutorialTips[1].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_FUSION_ACTION");
			
			_addArrow.SetActive(false);	
			Utils.ChangeColliderZPos(_addArrow.transform.parent.gameObject,false, Utils._tutorial_arrowLayerBegin, Utils._tutorial_arrowLayerStep);
			
			_fusionArrow.SetActive(true);			
			Utils.ChangeColliderZPos(_fusionArrow.transform.parent.gameObject,true, Utils._tutorial_arrowLayerBegin, Utils._tutorial_arrowLayerStep);

		}
	}
	
	/// <summary>
	/// Asks the tutorial manager to finish the fusion tutorial, then hides any tips still shown.
	/// </summary>
	public void TryFinishTutorial()
	{
		TutorialTownManager.Instance.TryFinishTutorialTown(TutorialTownManager._town_fusion_60);

		if(_tutorialStep!=0)
		{		
			CloseTutorial();
		}
	}
	
	public GameObject 		_tutorialColliderMask;
	public GameObject 		_backArrow;
	public GameObject 		_fusionArrow;
	public GameObject 		_addArrow;

	/// <summary>
	/// 0 means no tutorial is shown. The shown code sets 4, 5 and 12 and expects 11 before
	/// FusionReady advances to 12.
	/// </summary>
	public int 				_tutorialStep;
	
	/// <summary>
	/// Resets the step, hides every tip, the mask and all three arrows, and makes the false
	/// ChangeColliderZPos call for each arrow's parent.
	/// </summary>
	public void CloseTutorial()
	{
		_tutorialStep=0;
		
		foreach(GameObject clip in _tutorialTips)
		{
			clip.SetActive(false);	 
		}
			
			
		_tutorialColliderMask.SetActive(false);	
				
		
		_backArrow.SetActive(false);	
		_fusionArrow.SetActive(false);	
		_addArrow.SetActive(false);	
		
		Utils.ChangeColliderZPos(_backArrow.transform.parent.gameObject,false, Utils._tutorial_arrowLayerBegin, Utils._tutorial_arrowLayerStep);
		Utils.ChangeColliderZPos(_addArrow.transform.parent.gameObject,false, Utils._tutorial_arrowLayerBegin, Utils._tutorial_arrowLayerStep);
		Utils.ChangeColliderZPos(_fusionArrow.transform.parent.gameObject,false, Utils._tutorial_arrowLayerBegin, Utils._tutorial_arrowLayerStep);
		
		_tutorialColliderMask.transform.parent.gameObject.SetActive(false);
	}	
		
#endregion
#endregion
}
