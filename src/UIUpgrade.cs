/*
 * Drives an item upgrade panel: assigning MyItemInventory calls Refresh, which restarts the
 * tutorial hints and redraws fusion progress, button states, rune socket, rarity styling and
 * attribute lines from the observed item. Refresh sets the UIButtonMessage function names, so
 * button clicks call back into this component, and most of them are forwarded to the owning
 * UIInventory, which must be set through MyUIInventory first. Removing a rune checks hard currency
 * locally, then registers DoRemoveRune with ConnectManager. ResponseRemoveRune acknowledges the
 * reply, redraws this panel and the inventory, and logs the spend. Every frame, Update cycles the
 * alpha of the fusion labels.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UIUpgrade : MonoBehaviour {
    public UILabel _fusionLevelValue;

    public UILabel _fusionLevelTitle;
    public UILabel _currentValue;

    public UISlider _progressBar;

    public GameObject[] _background = new GameObject[5];
    public GameObject _blinkingStar;

    public UILabel _name;

    public UISprite _border;
    public UITexture _icon;

    public GameObject _fusionButton;
    public GameObject _evolutionButton;
    public GameObject _socketButton;

    public GameObject _closeButton;
    public GameObject _bgCloseButton;
    public GameObject _runeButton;

    public GameObject _drillButton;
    public GameObject _removeRuneButton;
    public GameObject[] _removeCostUI;
    public UILabel[] _removeCostLabel;

    public UILabel[] _attributes = new UILabel[5];

    public TweenPosition _menuAnimation;
    public UIDrillHandler _drillHandler;
    public GameObject _removeRuneDiag;
    public Animation _drillAnim;
    public GameObject _socket;
    public GameObject _socketAnimSprite;
    public UITexture _runeIcon;

    /// <summary>
    /// The item being shown; every Refresh reads it, and the evolution tutorial writes its fusion
    /// fields.
    /// </summary>
    ItemInventory _observedItem;

	UIInventory _myUIInventory;

	public ItemInventory MyItemInventory
	{
		get { return _observedItem; }
		set {_observedItem = value; Refresh();}
	}

	public UIInventory MyUIInventory
	{
		get { return _myUIInventory; }
		set {_myUIInventory = value;}
	}

    /// <summary>
    /// Hard-currency price of removing the rune, recomputed by each Refresh and compared with the
    /// player's balance in OnConfirmRemoveRune.
    /// </summary>
    public int removeCost = 0;

    /// <summary>
    /// Needs _observedItem set. The tutorial check runs first because the evolution tutorial can
    /// change the item's fusion level, which the fusion display and buttons below then read.
    /// </summary>
    public void Refresh()
    {
        TryStartTutorial();

		UIFusion.UpdateFusionLevelInfo(_observedItem, _currentValue, _progressBar);
        _fusionLevelTitle.text = Localization.instance.Get("IDS_FUSION_LEVEL");
        _fusionLevelValue.text = _observedItem._fusionLevel + "/" + DataManager.Instance.GetFusionLevelCount(_observedItem);

        UISprite bar =  _progressBar.foreground.GetComponent<UISprite>();
        
        // The bar gets a different sprite only when the fusion level equals the item's fusion
        // level count.
        if (_observedItem._fusionLevel == DataManager.Instance.GetFusionLevelCount(_observedItem))
        {
            bar.spriteName = "fusion_level_bg_blue";
        }
        else
        {
            bar.spriteName = "fusion_level_2";
        }
        
        // Click handlers are rewired on every refresh so each button sends its message to this
        // component.
        _fusionButton.GetComponent<UIButtonMessage>().target = gameObject;
        _fusionButton.GetComponent<UIButtonMessage>().functionName = "OnClickUpgradeFusionButton";
        _fusionButton.GetComponent<UIImageButton>().isEnabled = _observedItem.IsCanFusion();

        _evolutionButton.GetComponent<UIButtonMessage>().target = gameObject;
        _evolutionButton.GetComponent<UIButtonMessage>().functionName = "OnClickUpgradeEvolutionButton";
        // Evolution is offered while the evolution level is below 3; level 3 or above disables the
        // button.
        _evolutionButton.GetComponent<UIImageButton>().isEnabled = _observedItem._evolutionLevel < 3;
        UIButtonMessage upgradeSocketButtonMessage = _socketButton.GetComponent<UIButtonMessage>();
        upgradeSocketButtonMessage.target = gameObject;
        upgradeSocketButtonMessage.functionName = "OnClickUpgradeSocketButton";

        // Puts the sliding menu back at its start position, so a refresh always shows it there
        // until OnClickUpgradeSocketButton plays it again.
        _menuAnimation.gameObject.transform.localPosition = Vector3.zero;

        UIImageButton btn = _socketButton.GetComponent<UIImageButton>();
        btn.isEnabled = _observedItem.IsEquipment() && !_observedItem.IsVanityOrPet();

        btn = _drillButton.GetComponent<UIImageButton>();
        // Drilling is allowed only on an empty socket, and removal only on an occupied one; the
        // cost widgets are shown only for an occupied socket.
        btn.isEnabled = _observedItem._socketState == 0;

        btn = _runeButton.GetComponent<UIImageButton>();
        btn.isEnabled = true;

        btn = _removeRuneButton.GetComponent<UIImageButton>();
        btn.isEnabled = _observedItem._socketState == 2;

        foreach(GameObject go in _removeCostUI)
        {
            go.SetActive(_observedItem._socketState == 2);
        }

        EvolutionData evolData = DataManager.Instance.GetEvolutionData(_observedItem);
        // The base price comes from the item's evolution data and is multiplied by the rune's own
        // factor when the socket is occupied. For example, 5 times 3 gives 15. Otherwise the base
        // price is kept while the cost widgets stay hidden.
        removeCost = evolData._removeHc;

        if (_observedItem._socketState == 2)
        {
            removeCost *= _observedItem.MyRuneData._removeHc;
        }

        foreach (UILabel removeLabel in _removeCostLabel)
        {
            removeLabel.text = Convert.ToInt32(removeCost).ToString();
        }

        _drillHandler.UpdateInfo(_observedItem, evolData);


        _closeButton.GetComponent<UIButtonMessage>().target = gameObject;
        _closeButton.GetComponent<UIButtonMessage>().functionName = "OnClose";

        _name.text = Utils.GetRoleDependentString(_observedItem.ItemData._nameIds);
        _name.color = UIGlobalSettings.Instance._colors[_observedItem.DisplayRareLevel];
        // Only the background indexed by DisplayRareLevel is shown; a value outside 0 to 4 leaves
        // all five hidden.
        for (int i = 0; i < 5; i++)
        {
            _background[i].gameObject.SetActive(i == _observedItem.DisplayRareLevel);
        }
        UIUtils.SetBorder(_border, _observedItem._evolutionLevel, UIUtils.IsSetItem(_observedItem.ItemData));
        UIUtils.LoadRuneTexture(_icon, _observedItem.ItemData);

        // The socket and its animation sprite are both refreshed against the same rune icon, and
        // the drill animation object stays hidden until SocketItem plays it.
        UIUtils.RefreshRune(_observedItem, _socket, _runeIcon);
        UIUtils.RefreshRune(_observedItem, _socketAnimSprite, _runeIcon);
        _drillAnim.gameObject.SetActive(false);

		// The item's comparison lines against itself get the rune's attribute lines appended, then
		// are spread over the attribute labels.
		List<String> attributeTextList = _observedItem.GetCompareAttributeTextWithSelf();
        _observedItem.AddRuneAttributeString(attributeTextList);
		UIUtils.DrawTextChangeLine(_attributes, attributeTextList);
        
        if(_observedItem.IsCanEvolution())
        {
            _blinkingStar.SetActive(true);
            // The star sits at a fixed offset from the border and moves 14 units right per
            // evolution level, so at level 2 its x offset is -13.8 + 28 = 14.2. Resetting the
            // alpha tween restarts its blink.
            _blinkingStar.transform.localPosition = _border.transform.localPosition + new Vector3(-13.8f, 60.5f, 0) + Vector3.right * 14 * _observedItem._evolutionLevel;
            _blinkingStar.GetComponent<TweenAlpha>().Reset();
        }
        else
        {
            _blinkingStar.SetActive(false);
        }
    }

    /// <summary>
    /// Both upgrade clicks clear any tutorial hints before handing the action to the owning
    /// inventory panel.
    /// </summary>
    public void OnClickUpgradeFusionButton()
    {
        TryFinishTutorial_Fusion();

        _myUIInventory.OnClickUpgradeFusionButton();
    }

    public void OnClickUpgradeEvolutionButton()
    {
        TryFinishTutorial_Evolution();

        _myUIInventory.OnClickUpgradeEvolutionButton();
    }

    public void OnClickUpgradeSocketButton()
    {
        // Reset rewinds the tween, so Play(true) runs the menu forward from its start even after
        // an earlier play.
        _menuAnimation.Reset();
        _menuAnimation.Play(true);
    }

    public void OnClickUpgradeDrill()
    {
        _drillHandler.Display();
    }

    public void OnClickUpgradeRemoveRune()
    {
        _removeRuneDiag.SetActive(true);
    }

    public void OnCancelRemoveRune()
    {
        _removeRuneDiag.SetActive(false);
    }

    /// <summary>
    /// The balance check is local. On a shortfall, a yes/no box appears whose yes opens the
    /// currency purchase shortcut, and the confirm dialog stays open. With enough currency, the
    /// request is registered with ConnectManager rather than sent here, and the dialog closes.
    /// </summary>
    public void OnConfirmRemoveRune()
    {
        if (PlayerInfoManager.Singleton.AccountProfile.HardCurrency < removeCost)
        {
			UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_HC_NOT_ENOUGH"), string.Empty, MB_TYPE.MB_YESNO,  new UIMessageBox.OnClickCallback(OnOpenIAPHC), true);	
			PluginManager.Instance.ShowPlayHaven_InsufficientFundsHc();
        }
        else
        {
            ConnectManager.Instance.RegisterHandler(DoRemoveRune);
            _removeRuneDiag.SetActive(false);
        }
    }

	private void OnOpenIAPHC(ID_BUTTON buttonID)
	{
		if(buttonID == ID_BUTTON.ID_YES)
		{
			UIMessageBoxManager.Instance.ShowShortcutIAP(null, true);
		}
	}

    /// <summary>
    /// The request JSON is built by hand, and the item's inventory position is its only variable
    /// part. The same delegate is later passed to SendACK to acknowledge this request.
    /// </summary>
    private void DoRemoveRune()
    {
        string requestJson = "{\"op_type\": \"rune_remove\""
            + ",  \"messageType\": \"rune_socket\""
            + ", \"inventoryPos\": " + _observedItem._inventoryPos
            + ", \"costType\": \"hc\"}";

		Utils.CustomGameServerMessage(requestJson, GameManager.Instance.CGSID, ResponseRemoveRune);
    }

    private void ResponseRemoveRune(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        if( cgsmm.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS ) 
        {
            ItemData runeData = DataManager.Instance.GetItemData(_observedItem._runeItemId);

            Hashtable resultTable = Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload as string) as Hashtable;
            // The decoded reply payload is handed to ParseCommonReward before any redraw below.
            GameManager.Instance.ParseCommonReward(resultTable);

            ConnectManager.Instance.SendACK(DoRemoveRune);

            // Refresh recomputes removeCost from the item's current socket state, so the amount
            // charged is copied first for the analytics record.
            int costHC = removeCost;
            Refresh();

			MyUIInventory.CurrentUIItem.UpdateRuneImage();

            MyUIInventory.UpdateScrollList();
            MyUIInventory.RefreshScrollList();
            MyUIInventory.UpdateAllItemState();
            MyUIInventory.OnShowDetail(MyUIInventory.CurrentUIItem);

            // The preview panel is switched on only while RefreshEquipment runs and is hidden
            // straight after.
            MyUIInventory._previewPanel.SetActive(true);
            MyUIInventory.RefreshEquipment();
            MyUIInventory._previewPanel.SetActive(false);

            // Each spend is logged with a freshly generated GUID as its transaction id.
            Guid transactionId = Guid.NewGuid();
            AnalyticManager.Instance.TrackECO("HC_SINK", null, "remove_rune", costHC, "remove_rune", transactionId.ToString());
        }
        else
        {
            // Without an error code in the payload, the acknowledgement goes out with the flag
            // false and the fixed code 99999, and nothing is shown. With a code, it is passed on
            // and also shown to the player.
            string strCGSError = Utils.GetCGSErrorCode(cgsmm.response.payload);

            if( string.IsNullOrEmpty(strCGSError) )
            {
                ConnectManager.Instance.SendACK(DoRemoveRune, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                ConnectManager.Instance.SendACK(DoRemoveRune, true, strCGSError, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(strCGSError);
            }
        }
    }


    /// <summary>
    /// Plays the socketing effect: hides the static socket, restarts the drill animation from its
    /// start and runs the menu tween forward, then updates the rune image on the inventory's
    /// current item.
    /// </summary>
    public void SocketItem(ItemInventory newItem)
    {
        _socket.SetActive(false);
        _drillAnim.gameObject.SetActive(true);
        _drillAnim.Stop();
        _drillAnim.Play();
        _menuAnimation.Play(true);

        MyUIInventory.CurrentUIItem.UpdateRuneImage();
    }

    /// <summary>
    /// Branches on socket state. An empty socket opens the drill handler's rich panel, and an
    /// occupied one asks for confirmation through OnOpenInsertRune. Any other state goes straight
    /// to the inventory.
    /// </summary>
    public void OnClickUpgradeInsertRune()
    {
        if (_observedItem._socketState == 0)
        {
            _drillHandler.DisplayRichPanel();
        }
        else if (_observedItem._socketState == 2)
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_INSERT_RUNE_WARNING_DESC"), Localization.instance.Get("IDS_MAIL_WARNING"), MB_TYPE.MB_YESNO, new UIMessageBox.OnClickCallback(OnOpenInsertRune), true);
        }
        else
        {
            _myUIInventory.OnClickUpgradeInsertRune();
        }
    }

    public void OnClose()
    {
        _myUIInventory.OnClickUpgradeCloseButton();
    }

    /// <summary>
    /// The fade clock and the two alphas it drives; only FadeEffect changes them.
    /// </summary>
    float _time = 0;
    float _titleAlpha = 0;
    float _currentValueAlpha = 0;

    public void Update()
    {
        FadeEffect();
    }

    /// <summary>
    /// Runs an 8-second loop. The fusion title and level fade in over the first second, hold until
    /// 3 and fade out by 4; the current value then fades in by 5, holds until 7 and fades out by 8.
    /// For example, at _time 3.25 the title alpha is 4 - 3.25 = 0.75 and the value stays hidden.
    /// </summary>
    public void FadeEffect()
    {
        _time += Time.deltaTime;

        // Once past 8, the clock restarts at 0 and drops the overshoot, so the title fade-in
        // begins again.
        if (_time > 8)
        {
            _time = 0;
        }

        if (_time >= 0 && _time < 1)
        {
            _titleAlpha = _time;
            _currentValueAlpha = 0;
        }
        else if (_time >= 1 && _time < 3)
        {
            _titleAlpha = 1;
            _currentValueAlpha = 0;
        }
        else if (_time >= 3 && _time < 4)
        {
            _titleAlpha = 4 - _time;
            _currentValueAlpha = 0;
        }
        else if (_time >= 4 && _time < 5)
        {
            _titleAlpha = 0;
            _currentValueAlpha = _time - 4;
        }
        else if (_time >= 5 && _time < 7)
        {
            _titleAlpha = 0;
            _currentValueAlpha = 1;
        }
        else if (_time >= 7 && _time < 8)
        {
			_titleAlpha = 0;
            _currentValueAlpha = 8 - _time;
        }

        _currentValue.alpha = _currentValueAlpha;
        _fusionLevelTitle.alpha = _titleAlpha;
        _fusionLevelValue.alpha = _titleAlpha;
    }

    private void OnOpenInsertRune(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_YES)
        {
            _myUIInventory.OnClickUpgradeInsertRune();
        }
    }

    // tutorial
    public GameObject _tutorialColliderMask;
    public GameObject[] _tutorialTips = new GameObject[3];
    public GameObject _fusionArrow;
    public GameObject _evolutionArrow;

    /// <summary>
    /// Holds the tutorial step, or InValid when no hint is showing; the TryFinish methods close
    /// hints only while it is set.
    /// </summary>
    int _tutorialStep = TutorialTownManager.InValid;

    public void TryStartTutorial()
    {
        // Hints are cleared first so a refresh never stacks them. When both tutorial states are 1,
        // fusion takes precedence.
        CloseTutorial();
        int fusionState = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_fusion_60);
        int evolutionState = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetTutorialState(TutorialTownManager._town_evolution_70);

        if (fusionState == 1)
        {
            BeginStep1_fusion();
        }
        else if(evolutionState == 1)
        {
            BeginStep1_evolution();
        }
    }

    public void BeginStep1_evolution()
    {
        _tutorialStep = 1;

        _tutorialColliderMask.transform.parent.gameObject.SetActive(true);
        _tutorialColliderMask.SetActive(true);

        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_EVOLUTION_SELECT_EVOLUTION");

        _evolutionArrow.SetActive(true);
        Utils.ChangeColliderZPos(_evolutionArrow.transform.parent.gameObject, true);

		// Sets the observed item's fusion level to its fusion level count and clears its XP.
		// Because Refresh calls this first, the panel then displays that level.
		int newLevel = DataManager.Instance.GetFusionLevelCount(_observedItem);
		_observedItem._fusionXp = 0;
		_observedItem._fusionLevel = newLevel;
    }

    public void BeginStep1_fusion()
    {
        _tutorialStep = 1;

        _tutorialColliderMask.transform.parent.gameObject.SetActive(true);
        _tutorialColliderMask.SetActive(true);

        _tutorialTips[0].SetActive(true);
        _tutorialTips[0].GetComponentInChildren<UILabel>().text = Localization.instance.Get("IDS_TU_TOWN_FUSION_SELECT_FUSION");

        _fusionArrow.SetActive(true);
        Utils.ChangeColliderZPos(_fusionArrow.transform.parent.gameObject, true);
    }

    public void TryFinishTutorial_Fusion()
    {
        if (_tutorialStep != TutorialTownManager.InValid)
        {
            CloseTutorial();
        }
    }

    public void TryFinishTutorial_Evolution()
    {
        if (_tutorialStep != TutorialTownManager.InValid)
        {
            CloseTutorial();
        }
    }

    /// <summary>
    /// Undoes both Begin steps: marks the step InValid, hides the tips, the mask and its parent,
    /// and both arrows, and restores the collider depth of both arrow parents.
    /// </summary>
    public void CloseTutorial()
    {
        _tutorialStep = TutorialTownManager.InValid;
        foreach (GameObject tips in _tutorialTips)
        {
            tips.SetActive(false);
        }

        _tutorialColliderMask.SetActive(false);
        _tutorialColliderMask.transform.parent.gameObject.SetActive(false);
        _fusionArrow.SetActive(false);
        _evolutionArrow.SetActive(false);
        Utils.ChangeColliderZPos(_fusionArrow.transform.parent.gameObject, false);
        Utils.ChangeColliderZPos(_evolutionArrow.transform.parent.gameObject, false);
    }
}
