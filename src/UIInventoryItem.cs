/*
 * Drives one inventory tile by mirroring an ItemInventory's state onto NGUI widgets: rarity
 * background, border, equipped, new and usable marks, stack count, score against the item worn in
 * the same slot, evolution hint and rune. It also shows or hides the tutorial arrow on the tile.
 * Assigning ObservedItem runs the tutorial check and then a full refresh that loads the texture.
 * The IsUsed, FusionSelected and Selected setters repaint the tile through RefreshIcon. A tap goes
 * through OnSelectItem, which advances the tutorial, hands the tile to the owning UIInventory and
 * clears the new mark. UIInventory must be set before ObservedItem, because every refresh reads
 * its fusion mode.
 */
using System;
using UnityEngine;

public class UIInventoryItem : MonoBehaviour
{
	/// <summary>
	/// Only one of these five is shown: the one at index DisplayRareLevel. RefreshIcon always loops
	/// over five entries, so the array must hold five.
	/// </summary>
	public UISprite[] _backgrounds = new UISprite[5];

    public GameObject _tutorialArrow;
	public UITexture _icon;
	public UILabel _currentValue;
	public UILabel _countValue;
	public GameObject _cannotUseIcon;
	public GameObject _equipedIcon;
	public GameObject _newIcon;
	public GameObject _selectedIcon;
	public GameObject _usedIcon;
	public GameObject _evolveIndicator;
	public GameObject _hightLight;
	public UISprite _border;
	public GameObject _runeBorder;
	public UITexture _runeIcon;

	private UIInventory _uiInventory;
	private bool _isUsed;

	private bool _fusionSelected = false;

	private bool _selected = false;
	/// <summary>
	/// Shared by all tiles and holds the last tile whose Selected was set. Setting another tile's
	/// Selected first switches off this tile's highlight, which keeps one highlighted tile at a
	/// time.
	/// </summary>
	private static UIInventoryItem _currentSelectedItem = null;

	public UIInventory UIInventory
	{
		get
		{
			return this._uiInventory;
		}
		set
		{
			this._uiInventory = value;
		}
	}

	public bool IsUsed
	{
		get
		{
			return this._isUsed;
		}
		set
		{
			this._isUsed = value;
            this.RefreshIcon();
		}
	}

	public bool FusionSelected
	{
		set
		{
			this._fusionSelected = value;
			this.RefreshIcon();
		}
		get
		{
			return this._fusionSelected;
		}
	}

	public bool Selected
	{
		get
		{
			return this._selected;
		}
		set
		{
			if (_currentSelectedItem != null)
			{
				_currentSelectedItem._hightLight.SetActive(false);
			}
			this._selected = value;
			this._hightLight.SetActive(this._selected);
			_currentSelectedItem = this;
			this.RefreshIcon();
		}
	}

	private void Awake()
	{
		// Caches the indicator's layout position before any refresh moves it. RefreshIcon offsets
		// from this cached value, so repeated refreshes do not add up.
		_defaultStarPos = _evolveIndicator.transform.localPosition;
	}

	public void RefreshIcon()
	{
		this.RefreshIcon(false);
	}

    public void RefreshTutorial()
    {
        this.TryStartTutorial();
    }

	public void RefreshIcon(bool load)
	{
        // In fusion selection mode the used overlay follows IsUsed alone. Otherwise it is shown on
        // every tile except one that is fusion-selected and not used.
        if (_uiInventory.CanSelectFusionItems)
        {
            _usedIcon.SetActive(_isUsed);
        }
        else
        {
            if (_isUsed)
            {
                _usedIcon.SetActive(_isUsed);
            }
            else if (_fusionSelected)
            {
                _usedIcon.SetActive(false);
            }
            else
            {
                _usedIcon.SetActive(true);
            }
        }

        UIUtils.SetBorder(_border, _observedItem._evolutionLevel, _observedItem.ItemData._type, UIUtils.IsSetItem(_observedItem.ItemData));
        

        _equipedIcon.SetActive(_observedItem.IsEquiped());
		_selectedIcon.SetActive(_fusionSelected);
		_newIcon.SetActive(_observedItem._isNew);
        _cannotUseIcon.SetActive(!_observedItem.IsCanUse());
        ItemData itemData = _observedItem.ItemData;
        // Stackable items show their amount, e.g. "x5" for an amount of 5; other items show no
        // count.
        if (PlayerInventory.IsCanDuplicate(itemData))
        {
            _countValue.text = "x" + _observedItem._amount;
        }
        else
        {
            _countValue.text = string.Empty;
        }
        for (int i = 0; i < 5; i ++)
        {
            _backgrounds[i].gameObject.SetActive(i == _observedItem.DisplayRareLevel);
        }
		// A load refresh also fetches the icon texture and leaves the score empty when nothing is
		// worn in that slot. The plain refresh passes the worn item straight to GetCompareScore.
		if (load)
		{
			UIUtils.LoadTexture(_icon, _observedItem.ItemData);
            ItemInventory currentSameSlotItem = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetCurrentEqupedItem(itemData._part);
            if (currentSameSlotItem == null)
            {
                _currentValue.text = string.Empty;
            }
            else
            {
                _currentValue.text = _observedItem.GetCompareScore(currentSameSlotItem);
            }
        }
		else
		{
            ItemInventory currentSameSlotItem = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetCurrentEqupedItem(itemData._part);
            _currentValue.text = _observedItem.GetCompareScore(currentSameSlotItem);
		}

		if (_observedItem.IsCanEvolution())
		{
			// Moves the indicator 10 units right per evolution level from the cached spot, so
			// level 3 sits 30 units right. Resetting the TweenAlpha restarts its fade.
			_evolveIndicator.transform.localPosition = _defaultStarPos + _observedItem._evolutionLevel * Vector3.right * 10;
			_evolveIndicator.SetActive(true);
			_evolveIndicator.GetComponent<TweenAlpha>().Reset();
		}
		else
		{
			_evolveIndicator.SetActive(false);
		}

        UpdateRuneImage();
	}

    public void UpdateRuneImage()
    {
        UIUtils.RefreshRune(_observedItem, _runeBorder, _runeIcon, null);
    }

    public ItemInventory ObservedItem
    {
        get
        {
            return _observedItem;
        }
        set
        {
            _observedItem = value;
            InitUIItem();
        }
    }

    /// <summary>
    /// Keeps a texture loaded only while the icon is visible in the inventory panel and unloads it
    /// otherwise, so off-screen tiles hold no icon texture.
    /// </summary>
    public void UpdateImage()
    {
        if (_icon != null)
        {
            if (_uiInventory.Panel.IsVisible(_icon))
            {
                UIUtils.LoadTexture(_icon, _observedItem.ItemData);
            }
            else
            {
                UIUtils.UnloadTexture(_icon);
            }
        }
    }

    private Vector3 _defaultStarPos;
    private ItemInventory _observedItem;

    void InitUIItem()
    {
        RefreshTutorial();
        RefreshIcon(true);
    }

    void OnSelectItem()
    {
        // Only clearing a new mark sets SaveFlag, so tapping an already seen item again requests
        // no save.
        if (_observedItem._isNew)
        {
            PlayerInfoManager.Singleton.SaveFlag = true;
        }
        // The tutorial advances before UIInventory handles the selection. RefreshIcon runs after
        // _isNew is cleared, so the new badge disappears.
        TryFinishTutorial();
        _uiInventory.OnSelectItem(this);
        _observedItem._isNew = false;
        RefreshIcon();
    }

    public void TryStartTutorial()
    {
        // The arrow is always hidden first, so a tile shows it only when a branch below matches.
        // The branches are checked in order and the first match wins.
        CloseTutorial();
        int step1 = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_equip_10);
        int step2 = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_fusion_60);
        int step3 = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_evolution_70);

        if (step1 == 1 && UIInventory._tutorialStep == 1 && _observedItem.ItemData._id.Contains(TutorialTownManager._equipItem))
        {
            BeginStep1();
        }
        else if (step2 == 1 && UIInventory._tutorialStep == 1 && _observedItem.IsEquiped() && _observedItem.ItemData._part == PART.weapon)
        {
            BeginFusion1();
        }
        else if (step3 == 1 && UIInventory._tutorialStep == 1 && _observedItem.IsEquiped() && _observedItem.ItemData._part == PART.weapon)
        {
            BeginStep1();
        }
        else if (step2 == 1 && UIInventory.MyUIFusion._tutorialStep == 5 && _observedItem._itemDataId == TutorialTownManager._fusionItem_1)
        {
            BeginFusion6();
        }
        else if (step2 == 1 && UIInventory.MyUIFusion._tutorialStep == 7 && _observedItem._itemDataId == TutorialTownManager._fusionItem_2)
        {
            BeginFusion8();
        }
        else if (step2 == 1 && UIInventory.MyUIFusion._tutorialStep == 9 && _observedItem._itemDataId == TutorialTownManager._fusionItem_3)
        {
            BeginFusion10();
        }
    }

    public void BeginFusion1()
    {
        BeginStep1();
    }

    public void BeginFusion6()
    {
        UIInventory.MyUIFusion._tutorialStep = 6;
        UIInventory.BeginfusionItem1();
        BeginStep1();
    }

    public void BeginFusion7()
    {
        UIInventory.MyUIFusion._tutorialStep = 7;
        UIInventory.RefreshScrollListTutorial();
    }

    public void BeginFusion8()
    {
        UIInventory.MyUIFusion._tutorialStep = 8;
        UIInventory.BeginfusionItem2();
        BeginStep1();
    }

    public void BeginFusion9()
    {
        UIInventory.MyUIFusion._tutorialStep = 9;
        UIInventory.RefreshScrollListTutorial();
    }

    public void BeginFusion10()
    {
        UIInventory.MyUIFusion._tutorialStep = 10;
        UIInventory.BeginfusionItem3();
        BeginStep1();
    }

    public void BeginFusion11()
    {
        UIInventory.MyUIFusion._tutorialStep = 11;
        UIInventory.BeginfusionReady();
    }

    public void TryFinishTutorial()
    {
        int step1 = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_equip_10);
        int step2 = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_fusion_60);
        int step3 = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_evolution_70);

        // The states are read before the arrow is closed. Only the first tutorial whose state is 1
        // is advanced, checked in the order equip, fusion, evolution.
        CloseTutorial();
        if (step1 == 1)
        {
            UIInventory.BeginStep2();
        }
        else if (step2 == 1)
        {
            if (UIInventory.MyUIFusion._tutorialStep == 6)
            {
                BeginFusion7();
            }
            else if (UIInventory.MyUIFusion._tutorialStep == 8)
            {
                BeginFusion9();
            }
            else if (UIInventory.MyUIFusion._tutorialStep == 10)
            {
                BeginFusion11();
            }
            else
            {
                // Any other fusion step, such as the first tap on the equipped weapon, moves the
                // inventory to its second fusion step.
                UIInventory.Beginfusion2();
            }
        }
        else if (step3 == 1)
        {
            UIInventory.BeginStep2_evolution();
        }
    }

    public void BeginStep1()
    {
        _tutorialArrow.SetActive(true);
        // Shows the arrow and shifts colliders under the arrow's parent with true, -2 and -50.
        // CloseTutorial repeats the same call with false and the same values.
        Utils.ChangeColliderZPos(_tutorialArrow.transform.parent.gameObject, true, -2f, -50f);
    }

    public void CloseTutorial()
    {
        _tutorialArrow.SetActive(false);
        Utils.ChangeColliderZPos(_tutorialArrow.transform.parent.gameObject, false, -2f, -50f);
    }
}
