/*
 * Runs the rune-combine dialog. It shows the current rune next to the rune it would become and
 * lets the player pay with hard or soft currency. After a one-second effect it sends an upgrade
 * request to the custom game server, then shows a success or failed panel. ShowCombineRune stores
 * the inventory item that every later step reads. The request arguments are kept in fields so
 * DoSendUpgradeRuneRequest can repeat them after ConnectManager registers it. The decoded reply
 * waits in reslutHT and is applied to the inventory by HandleResult only when the dialog closes or
 * the player leaves for the offering screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class UIInventoryCombineRune : MonoBehaviour
{
    public GameObject _combineRunePanel;
    public GameObject _combineRuneSuccessPanel;
    public GameObject _combineRuneFailedPanel;
    public GameObject _combineRuneBG;

    public UILabel _leftAtt;
    public UILabel _leftCount;
    public UISprite _leftBG;
    public UITexture _leftIcon;
    public UILabel _rightAtt;
    public UILabel _rightCount;
    public UISprite _rightBG;
    public UITexture _rightIcon;

    public UIImageButton _hcButton;
    public UILabel _hcNeeded;
    public UILabel _hcTips; //Always Successed

    public UIImageButton _scButton;
    public UILabel _scNeeded;
    public UILabel _scTips; //由不同概率决定提示

    public GameObject _combineEffect;

    public UILabel _successRuneName;
    public UITexture _successRuneIcon;
    public UISprite _successRuneBG;
    public UILabel _successRuneAtt;
    public UIImageButton _successConfirmButton;

    public UILabel _failedTips;
    public UITexture _failedTokenIcon;
    public UIImageButton _failedConfirmButton;
    public UIImageButton _failedMakeOfferingButton; //去做Offering

    private UIInventory _uiInventory;
    public UIInventory UIInventory
    {
        get { return _uiInventory; }
        set { _uiInventory = value; }
    }

    private UIInventoryItem _curInventoryItem;

    private bool _isUpgrading; //use this to prevent callback crush when click confirm button.
    /// <summary>
    /// Server reply waiting to be applied. PrepareHandleResult sets it, and HandleResult consumes
    /// it and sets it back to null, so each reply's reward is parsed at most once.
    /// </summary>
    private System.Collections.Hashtable reslutHT;

    #region Show Panels

    // call by UIInventory
    public void ShowCombineRune(UIInventoryItem inventoryItem)
    {
        // Every other method reads _curInventoryItem, so it must be assigned before
        // InitCombineRunePanel runs.
        _curInventoryItem = inventoryItem;

        _combineRuneBG.SetActive(true);
        _combineRunePanel.SetActive(true);
        _combineRuneSuccessPanel.SetActive(false);
        _combineRuneFailedPanel.SetActive(false);

        InitCombineRunePanel();
    }

    private void InitCombineRunePanel()
    {
        // UIButtonMessage calls the handler on the target by its method name, so renaming
        // OnClickCombineHCButton or OnClickCombineSCButton without changing these strings leaves
        // the buttons doing nothing.
        _hcButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _hcButton.GetComponent<UIButtonMessage>().functionName = "OnClickCombineHCButton";

        _scButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _scButton.GetComponent<UIButtonMessage>().functionName = "OnClickCombineSCButton";

        // Both buttons are re-enabled here because starting a combine disables them while the
        // request is pending.
        _isUpgrading = false; 
        _hcButton.isEnabled = true;
        _scButton.isEnabled = true;

        RuneData rd = _curInventoryItem.ObservedItem.ItemRuneData; //current

        //left
        _leftAtt.text = ItemInventory.GetRuneAttributeString(rd);
        _leftCount.text = "x" + rd._upgradeCount.ToString();
        _leftIcon.mainTexture = UIUtils.LoadTexture(_curInventoryItem.ObservedItem.ItemData);
        // The item widget carries five rarity backgrounds with one of them active. The sprite name
        // of the first active one is copied so the left icon keeps the current rune's frame.
        for (int i = 0; i < 5; ++i)
        {
            UISprite bg = _curInventoryItem._backgrounds[i];
            if (bg.gameObject.activeSelf)
            {
                _leftBG.spriteName = bg.spriteName;   //copy from item_%d_bg
                break;
            }                
        }

        //right
        ItemData newItemData = DataManager.Instance.GetItemData(rd._successItemId); //after combine
        RuneData newRuneData = DataManager.Instance.GetRuneData(rd._successItemId);
        _rightAtt.text = ItemInventory.GetRuneAttributeString(newRuneData);
        _rightCount.text = "x" + rd._successItemCount.ToString();
        _rightIcon.mainTexture = UIUtils.LoadTexture(newItemData);
        _rightBG.spriteName = _curInventoryItem._backgrounds[(int)newItemData._rareLevel].spriteName;

        UpdateCoinsLabel();

        // The tip key is built by appending a band name to this prefix. For example, a rate of
        // 0.55 fails the 1 and 0.7 checks and passes 0.4, giving IDS_COMBINE_CHANCE_MODERATE. Any
        // rate below 0.2, including negative values, gives VERY_LOW.
        string tips = "IDS_COMBINE_CHANCE_";
        if (rd._scSuccessRate >= 1f)                            //100%
        {
            tips += "GUARANTEED";
        }
        else if (rd._scSuccessRate >= 0.7f && rd._scSuccessRate < 1f)                     //70%-99%
        {
            tips += "HIGH";
        }
        else if (rd._scSuccessRate >= 0.4f && rd._scSuccessRate < 0.7f)                   //40%-69%
        {
            tips += "MODERATE";
        }
        else if (rd._scSuccessRate >= 0.2f && rd._scSuccessRate < 0.4f)                   //20%-39%
        {
            tips += "LOW";
        }
        else //< 0.2f
        {
            tips += "VERY_LOW";
        }

        _scTips.text = Localization.instance.Get(tips);

        // Stops an effect that may still be playing from an earlier combine.
        UIInsertRune.EffectStop(_combineEffect);
    }

    private void OnClickClose()
    {

        // The pending server result is applied before hiding, so the inventory list is refreshed
        // with the combine outcome before the parent is told to close this panel.
        HandleResult();
        _combineRuneBG.SetActive(false);
        _combineRunePanel.SetActive(false);
        _combineRuneSuccessPanel.SetActive(false);
        _combineRuneFailedPanel.SetActive(false);
        this.UIInventory.CloseCombineRunePanel();
    }

    private void OnClickCombineHCButton()
    {
        RuneData rd = _curInventoryItem.ObservedItem.ItemRuneData;

        // With enough hard currency the player must confirm before spending. Otherwise the box
        // offers a purchase through HCMessageBoxCallBack, and PluginManager is told that hard
        // currency ran short.
        if (PlayerInfoManager.Singleton._accountProfile.HardCurrency >= rd._costHc)
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_CHECK_WHEN_BUY_IAP"), string.Empty, MB_TYPE.MB_OKCANCEL, new UIMessageBox.OnClickCallback(OnClickCombineHCYes), true);
        }
        else
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_HC_NOT_ENOUGH"), string.Empty, MB_TYPE.MB_OKCANCEL, new UIMessageBox.OnClickCallback(HCMessageBoxCallBack), true);
            PluginManager.Instance.ShowPlayHaven_InsufficientFundsHc();
        }
    }

    /// <summary>
    /// Only OK proceeds. Both buttons are disabled so a second request can't start while the first
    /// is pending.
    /// </summary>
    public void OnClickCombineHCYes(ID_BUTTON buttonID)
    {
        /*To use HC to upgrade*/
        if (buttonID == ID_BUTTON.ID_OK)
        {
            _hcButton.isEnabled = false;
            _scButton.isEnabled = false;
            PreSendUpgradeRuneRequest(_curInventoryItem.ObservedItem._inventoryPos, "hc");
        }
    }

    private void OnClickCombineSCButton()
    {
        RuneData rd = _curInventoryItem.ObservedItem.ItemRuneData;

        // Soft currency is spent without a confirmation box, unlike the hard-currency path.
        if (PlayerInfoManager.Singleton._accountProfile.SoftCurrency >= rd._costSc)
        {
            _scButton.isEnabled = false;
            _hcButton.isEnabled = false;

            PreSendUpgradeRuneRequest(_curInventoryItem.ObservedItem._inventoryPos, "sc");
        }
        else
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_SC_NOT_ENOUGH_TIP"), string.Empty, MB_TYPE.MB_OKCANCEL, new UIMessageBox.OnClickCallback(SCMessageBoxCallBack), true);
        }
    }

    private void HCMessageBoxCallBack(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
            // BuyCallback runs after the purchase flow and refreshes the cost labels.
            this.UIInventory.OnHcButton(BuyCallback);
        }
    }
    private void SCMessageBoxCallBack(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
            this.UIInventory.OnScButton(BuyCallback);
        }
    }

    private void BuyCallback()
    {
        UpdateCoinsLabel();
    }

    /// <summary>
    /// Shows the rune's fixed HC and SC costs taken from its RuneData, not the player's balance.
    /// </summary>
    private void UpdateCoinsLabel()
    {
        RuneData rd = _curInventoryItem.ObservedItem.ItemRuneData; //current
        _hcNeeded.text = rd._costHc.ToString();
        _scNeeded.text = rd._costSc.ToString();
    }

    /// <summary>
    /// Coroutine started by PreSendUpgradeRuneRequest. It plays the effect and sound for one
    /// second, then registers DoSendUpgradeRuneRequest with ConnectManager. The request method is
    /// not called directly here.
    /// </summary>
    private IEnumerator StartCombine()
    {
        SoundManager.Instance.PlaySoundEffect("Evolving");
        UIInsertRune.EffectPlay(_combineEffect);
        yield return new WaitForSeconds(1.0f);

        ConnectManager.Instance.RegisterHandler(DoSendUpgradeRuneRequest,true);
    }

    /// <summary>
    /// Stops the looping combine effect and plays a different closing sound for success and
    /// failure.
    /// </summary>
    private void StopAnimation(bool success)
    {
        UIInsertRune.EffectStop(_combineEffect);
        SoundManager.Instance.StopSoundEffect("Evolving");
        if (success)
        {
            SoundManager.Instance.PlaySoundEffect("Evolve_finish");
        }
        else
        {
            SoundManager.Instance.PlaySoundEffect("gate appear");
        }
    }

    public void ShowSuccessPanel()
    {
        _combineRuneBG.SetActive(true);
        _combineRunePanel.SetActive(false);
        // The panel is set to scale zero before it is activated so the TweenScale below grows it
        // to full size over 0.5 seconds with ease-out.
        _combineRuneSuccessPanel.gameObject.transform.localScale = Vector3.zero;
        _combineRuneSuccessPanel.SetActive(true);
        _combineRuneFailedPanel.SetActive(false);

        InitSuccessPanel();

        TweenScale.Begin(_combineRuneSuccessPanel.gameObject, 0.5f, Vector3.one).method = UITweener.Method.EaseOut;
    }

    private void InitSuccessPanel()
    {
        _successConfirmButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _successConfirmButton.GetComponent<UIButtonMessage>().functionName = "OnClickComfirmButton";

        // The panel describes the rune named by the current rune's _successItemId, the same target
        // shown on the right side of the combine panel.
        RuneData rd = _curInventoryItem.ObservedItem.ItemRuneData;       //current
        ItemData newItemData = DataManager.Instance.GetItemData(rd._successItemId); //after combine
        RuneData newRuneData = DataManager.Instance.GetRuneData(rd._successItemId);

        _successRuneName.text = Localization.instance.Get(newItemData._nameIds); //fixed after combine
        UIUtils.LoadRuneTexture(_successRuneIcon, newItemData); //fixed after combine
        _successRuneBG.spriteName = _curInventoryItem._backgrounds[(int)newItemData._rareLevel].spriteName; //fixed after combine
        _successRuneAtt.text = ItemInventory.GetRuneAttributeString(newRuneData); //fixed after combine

    }

    /// <summary>
    /// The success panel and the failed panel both bind their confirm buttons here by name.
    /// </summary>
    private void OnClickComfirmButton()
    {        
        OnClickClose();
    }

    public void ShowFaildedPanel(System.Collections.Hashtable newToken)
    {
        // Same zero-scale-then-tween entrance as the success panel.
        _combineRuneFailedPanel.gameObject.transform.localScale = Vector3.zero;
        _combineRuneBG.SetActive(true);
        _combineRunePanel.SetActive(false);
        _combineRuneSuccessPanel.SetActive(false);
        _combineRuneFailedPanel.SetActive(true);        

        InitFailedPanel(newToken);

        TweenScale.Begin(_combineRuneFailedPanel.gameObject, 0.5f, Vector3.one).method = UITweener.Method.EaseOut;
    }

    private void InitFailedPanel(System.Collections.Hashtable newToken)
    {
        _failedConfirmButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _failedConfirmButton.GetComponent<UIButtonMessage>().functionName = "OnClickComfirmButton";

        _failedMakeOfferingButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        _failedMakeOfferingButton.GetComponent<UIButtonMessage>().functionName = "OnClickMakeOfferingButton";

        //token_rune
        string itemId = "token_rune";
        _failedTokenIcon.gameObject.SetActive(true);
        _failedTokenIcon.mainTexture = UIUtils.LoadTexture(DataManager.Instance.GetItemData(itemId));

        _failedTips.text = string.Format(Localization.instance.Get("IDS_COMBINE_FAIL_TOKEN"),
           _curInventoryItem.ObservedItem.ItemRuneData._failItemCount.ToString());
    }

    private void OnClickMakeOfferingButton()
    {
        //close panel and open chest, but bypass token_rune_9
        HandleResult();
        _combineRuneBG.SetActive(false);
        _combineRunePanel.SetActive(false);
        _combineRuneSuccessPanel.SetActive(false);
        _combineRuneFailedPanel.SetActive(false);
        this.UIInventory.OnClose();
        UIManager.Instance.OpenUI("Gacha");
        UIGacha uiGacha = UIManager.Instance.transform.FindChild("Camera/UIGacha").GetComponent<UIGacha>();
        uiGacha.EnterRuneChoice("token_rune"); //bypass UIRune9           
    }

    private void PrepareHandleResult(System.Collections.Hashtable pl)
    {
        // Holds the payload until the player leaves a result panel, when HandleResult applies it.
        reslutHT = pl;
    }

    private void HandleResult()
    {
        // The null check makes repeated calls harmless. The scroll list is updated and refreshed
        // only after rewards were parsed.
        if (reslutHT != null)
        {
            GameManager.Instance.ParseCommonReward(reslutHT);
            reslutHT = null;
            this.UIInventory.UpdateScrollList(false);
            this.UIInventory.RefreshScrollList();
        }
    }

    #endregion

    #region Send Receive CGS

    /// <summary>
    /// Stored by PreSendUpgradeRuneRequest so DoSendUpgradeRuneRequest can send the same request
    /// again without arguments.
    /// </summary>
    private int _send_inventoryPos;
    private string _send_costType;

    /// <summary>
    /// costType is "hc" or "sc". The analytics code in OnUpgradeRuneResponse treats any value other
    /// than "hc" as soft currency.
    /// </summary>
    public void PreSendUpgradeRuneRequest(int inventoryPos, string costType)
    {
        _isUpgrading = true;

        _send_inventoryPos = inventoryPos;
        _send_costType = costType;
        this.StartCoroutine(StartCombine());
    }

    //For Re-Run
    public void DoSendUpgradeRuneRequest()
    {
        SendUpgradeRuneRequest(_send_inventoryPos, _send_costType);
    }

    //cgs_rune_socket
    //action:rune_upgrade
    //inventoryPos
    //costType
    public void SendUpgradeRuneRequest(int inventoryPos, string costType)
    {
        // The server identifies the rune by its inventory slot, not by item id. The table is
        // JSON-encoded and sent with the game's CGSID, and the reply goes to
        // OnUpgradeRuneResponse.
        System.Collections.Hashtable ht = new System.Collections.Hashtable();
        ht.Add("messageType", "rune_socket");
        ht.Add("op_type", "rune_upgrade");
        ht.Add("inventoryPos", inventoryPos);
        ht.Add("costType", costType);

        string unencryptedStr = Zenmetor.Utils.EW3Json.jsonEncode(ht);
        Utils.CustomGameServerMessage(unencryptedStr, GameManager.Instance.CGSID, OnUpgradeRuneResponse);
    }

    private void OnUpgradeRuneResponse(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        // On a successful response, ConnectManager is acknowledged with true, the payload is
        // decoded, and the payload is stored for HandleResult before any panel is shown.
        if (cgsmm.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS)
        {
            _isUpgrading = false;
            ConnectManager.Instance.SendACK(DoSendUpgradeRuneRequest, true, string.Empty, string.Empty, string.Empty);
            System.Collections.Hashtable re = (System.Collections.Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString());
            PrepareHandleResult(re);
            GameManager.Instance.HandleTournamentVp(re, true);

            // is_success is compared as the string "1" or "0". Any other value stops the animation
            // as a failure but shows neither panel.
            StopAnimation(re["is_success"].ToString() == "1");
            if (re["is_success"].ToString() == "1")
            {
                ShowSuccessPanel();
                //success kontagent
                RuneData rd = _curInventoryItem.ObservedItem.ItemRuneData;
                ItemData itemData = _curInventoryItem.ObservedItem.ItemData;

                // The from-score string is built from ObservedItem before HandleResult runs, so it
                // describes the item state before combining.
                string fromItemScore = string.Format("{0},{1},{2},{3},{4}",
                                               itemData._kontagentId,
                                               itemData._rareLevel,
                                               _curInventoryItem.ObservedItem._fusionLevel,
                                               _curInventoryItem.ObservedItem._evolutionLevel,
                                               _curInventoryItem.ObservedItem.GetScore());

                // A new transaction id is made for each successful combine and passed to the
                // currency-sink event.
                Guid transactionID = System.Guid.NewGuid();

                int costAmount = 0;
                // The amount reported to analytics comes from the rune data costs, not from the
                // server payload.
                bool isHc = _send_costType == "hc";
                if (isHc)
                {
                    costAmount = rd._costHc;
                    AnalyticManager.Instance.TrackECO("HC_SINK", null, itemData._kontagentId + "_up", costAmount, "upgrade_rune", transactionID.ToString ( ) , "HC", 0, true, fromItemScore);
                }
                else
                {
                    costAmount = rd._costSc;
                    AnalyticManager.Instance.TrackECO("SC_SINK", null, itemData._kontagentId + "_up", costAmount, "upgrade_rune", transactionID.ToString(), "SC", 0, true, fromItemScore);
                }

                // toItemScore uses the target item's id and rarity, but fusion level, evolution
                // level and score still come from ObservedItem. The reported level is the current
                // ItemData._level plus one.
                ItemData itemToLevel = DataManager.Instance.GetItemData(rd._successItemId);
                string toItemScore = string.Format("{0},{1},{2},{3},{4}",
                    itemToLevel._kontagentId,
                    itemToLevel._rareLevel,
                    _curInventoryItem.ObservedItem._fusionLevel,
                    _curInventoryItem.ObservedItem._evolutionLevel,
                    _curInventoryItem.ObservedItem.GetScore());
                AnalyticManager.Instance.TrackLevelUp(_curInventoryItem.ObservedItem.ItemData._kontagentId, "ITEM_RUNE", _curInventoryItem.ObservedItem.ItemData._level + 1, itemToLevel._type.ToString() , toItemScore);                    
            }
            else if (re["is_success"].ToString() == "0")
            {
                // The token table from the payload is handed to the failed panel.
                ShowFaildedPanel((System.Collections.Hashtable)re["token"]);
                RuneData rd = _curInventoryItem.ObservedItem.ItemRuneData;
            }

        }
        else
        {

            /*Temp Fix to make the parent panel UI still there */
            ShowFaildedPanel(null);
            // OnClickClose applies any pending result and tells UIInventory to close this panel,
            // so the failed panel shown just above does not stay on screen.
            OnClickClose();


            // With no CGS error code, ConnectManager is acknowledged with false and code "99999".
            // With a code, it is acknowledged with true, an error box is shown, and inventory
            // attributes are downloaded again.
            string cgsError = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if(string.IsNullOrEmpty(cgsError))
            {
                ConnectManager.Instance.SendACK(DoSendUpgradeRuneRequest,false ,"99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }
            else
            {
                ConnectManager.Instance.SendACK(DoSendUpgradeRuneRequest, true, cgsError, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(cgsError, null);
                GluonManager.Instance.DownloadInventoryAttributes();                   
            }
        }
    }


    #endregion

}
