/*
 * Runs the inventory popup that combines a medallion into its upgrade item, paid with hard or soft
 * currency. ShowCombineMedallion stores the item and fills the left side (current medallion) and
 * the right side (upgrade result). A currency click passes a fund check and then
 * PreSendUpgradeMedallionRequest, whose coroutine plays an effect and then registers
 * DoSendUpgradeMedallionRequest with ConnectManager, which sends the server request.
 * OnUpgradeMedallionResponse stores the payload in reslutHT and shows the success or failed panel.
 * The payload is applied to the profile only when a close path calls HandleResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using zenmetor.Telbeto;

public class UIInventoryCombineMedallion : MonoBehaviour {

	/// <summary>
	/// The background stays active while any one of the three panels is shown, and each show or
	/// close method sets all four together.
	/// </summary>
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
	public UILabel _hcTips;

	public UIImageButton _scButton;
	public UILabel _scNeeded;
	public UILabel _scTips;

	public GameObject _combineEffect;

	public UILabel _successRuneName;
	public UITexture _successRuneIcon;
	public UISprite _successRuneBG;
	public UILabel _successRuneAtt;
	public UIImageButton _successConfirmButton;

	public UILabel _failedTips;
	public UITexture _failedTokenIcon;
	public UIImageButton _failedConfirmButton;
	public UIImageButton _failedMakeOfferingButton;

	/// <summary>
	/// Must be assigned by the owning inventory before any click, because close, purchase and
	/// result handling all call through it.
	/// </summary>
	private UIInventory _uiInventory;
	public UIInventory UIInventory{
		get{
			return _uiInventory;
		}
		set{
			_uiInventory = value;
		}
	}
	/// <summary>
	/// Set only by ShowCombineMedallion, and every other method reads medallion and item data from
	/// it.
	/// </summary>
	private UIInventoryItem _curInventoryItem;

	public void ShowCombineMedallion(UIInventoryItem inventoryItem){
		_curInventoryItem = inventoryItem;
		_combineRuneBG.SetActive(true);
		_combineRunePanel.SetActive(true);
		_combineRuneSuccessPanel.SetActive(false);
		_combineRuneFailedPanel.SetActive(false);
		InitCombineMedallionPanel();
	}

	private void InitCombineMedallionPanel(){
		// UIButtonMessage dispatches by method name string, so these names must match the private
		// handlers below exactly, or clicks silently do nothing.
		_hcButton.GetComponent<UIButtonMessage>().target = gameObject;
		_hcButton.GetComponent<UIButtonMessage>().functionName = "OnClickCombineHCButton";
		_scButton.GetComponent<UIButtonMessage>().target = gameObject;
		_scButton.GetComponent<UIButtonMessage>().functionName = "OnClickCombineSCButton";
		
		// Both buttons are disabled when a combine starts, so reopening the panel must enable them
		// again.
		_hcButton.isEnabled = true;
		_scButton.isEnabled = true;
		
		MedallionData leftMedallionData = _curInventoryItem.ObservedItem.ItemMedallionData;
		_leftAtt.text = ItemInventory.GetMedallionAttributeString(leftMedallionData);
		_leftCount.text = "x" + leftMedallionData._upgradeCount.ToString();
		
		_leftIcon.mainTexture = UIUtils.LoadTexture(_curInventoryItem.ObservedItem.ItemData);
		
		// Copies the first active of the item's first five background sprites as the left frame;
		// if none is active, _leftBG keeps its previous sprite.
		for(int i = 0; i < 5; i++){
			UISprite bg = _curInventoryItem._backgrounds[i];
			if(bg.gameObject.activeSelf){
				_leftBG.spriteName = bg.spriteName;
				break;
			}
		}

		// The right side shows the success item, with its item and medallion data looked up by the
		// same _successItemId.
		ItemData rightItemData = DataManager.Instance.GetItemData(leftMedallionData._successItemId);
		MedallionData rightMedallionData = DataManager.Instance.GetMedallionData(leftMedallionData._successItemId);
		
		_rightAtt.text = ItemInventory.GetMedallionAttributeString(rightMedallionData);
		_rightCount.text = "x" + leftMedallionData._successItemCount.ToString();
		
		_rightIcon.mainTexture = UIUtils.LoadTexture(rightItemData);

		// Indexes the backgrounds array by the rare level, so the array order must follow the
		// rarity values.
		_rightBG.spriteName = _curInventoryItem._backgrounds[(int)rightItemData._rareLevel].spriteName;

		UpdateCoinsLabel();

		// Picks a chance label from the soft currency success rate only; for example 0.5 fails the
		// 1 and 0.7 checks, passes 0.4 and gives IDS_COMBINE_CHANCE_MODERATE, while 0.1 gives
		// VERY_LOW.
		string tag = "IDS_COMBINE_CHANCE_";

		if(leftMedallionData._scSuccessRate >= 1){
			tag += "GUARANTEED";
		}else if(leftMedallionData._scSuccessRate >= 0.7f){
			tag += "HIGH";
		}else if(leftMedallionData._scSuccessRate >= 0.4f){
			tag += "MODERATE";
		}else if(leftMedallionData._scSuccessRate >= 0.2f){
			tag += "LOW";
		}else{
			tag += "VERY_LOW";
		}

		_scTips.text = Localization.instance.Get(tag);

		// Stops any effect left running from an earlier combine before the panel is used again.
		UIInsertRune.EffectStop(_combineEffect);
	}

	private void OnClickClose(){
		// Pending server results are applied before the panels close, so the inventory list
		// refreshes with the new equipment.
		HandleResult();
		_combineRuneBG.SetActive(false);
		_combineRunePanel.SetActive(false);
		_combineRuneSuccessPanel.SetActive(false);
		_combineRuneFailedPanel.SetActive(false);
		UIInventory.CloseCombineMedallionPanel();
	}
	
	private void OnClickCombineHCButton(){
		MedallionData leftMedallionData = _curInventoryItem.ObservedItem.ItemMedallionData;
		// Hard currency asks for confirmation before spending; when funds are short it offers the
		// store and triggers the insufficient-funds placement instead.
		bool fundEnough = PlayerInfoManager.Singleton._accountProfile.HardCurrency >= leftMedallionData._costHc;
		//is fund enough
		if(fundEnough){
			UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_CHECK_WHEN_BUY_IAP"), string.Empty, MB_TYPE.MB_OKCANCEL, OnClickCombineHCYes, true);
		}else{
			UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_HC_NOT_ENOUGH"),string.Empty,MB_TYPE.MB_OKCANCEL,HCMessageBoxCallBack, true);
			PluginManager.Instance.ShowPlayHaven_InsufficientFundsHc();
		}
	}

	public void OnClickCombineHCYes(ID_BUTTON buttonID){
		// Only OK starts the combine, and both buttons are disabled first so a second click cannot
		// send another request.
		if(buttonID  == ID_BUTTON.ID_OK){
			_hcButton.isEnabled = false;
			_scButton.isEnabled = false;
			
			PreSendUpgradeMedallionRequest(_curInventoryItem.ObservedItem._inventoryPos, "hc");
		}
	}

	private void OnClickCombineSCButton(){
		MedallionData leftMedallionData = _curInventoryItem.ObservedItem.ItemMedallionData;
		// Soft currency spends at once with no confirmation dialog.
		bool fundEnough = PlayerInfoManager.Singleton._accountProfile.SoftCurrency >= leftMedallionData._costSc;
		//is fund enough
		if(fundEnough){
			_scButton.isEnabled = false;
			_hcButton.isEnabled = false;
			
			PreSendUpgradeMedallionRequest(_curInventoryItem.ObservedItem._inventoryPos, "sc");
		}else{
			UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_SC_NOT_ENOUGH_TIP"),string.Empty,MB_TYPE.MB_OKCANCEL,SCMessageBoxCallBack, true);
		}
	}

	private void HCMessageBoxCallBack(ID_BUTTON buttonID){
		if(buttonID  == ID_BUTTON.ID_OK){
			// Opens the store with BuyCallback, so the cost labels are rewritten after a purchase
			// finishes.
			UIInventory.OnHcButton(new UIStoreGold.OnIAPFinish(BuyCallback));
		}
	}
	
	private void SCMessageBoxCallBack(ID_BUTTON buttonID){
		if(buttonID  == ID_BUTTON.ID_OK){
			UIInventory.OnScButton(new UIStoreGold.OnIAPFinish(BuyCallback));
		}
	}
	
	private void BuyCallback(){
		UpdateCoinsLabel();
	}

	/// <summary>
	/// Shows the medallion's costs in each currency, not the player's balances.
	/// </summary>
	private void UpdateCoinsLabel(){
		MedallionData leftMedallionData = _curInventoryItem.ObservedItem.ItemMedallionData;
		_hcNeeded.text = leftMedallionData._costHc.ToString();
		_scNeeded.text = leftMedallionData._costSc.ToString();
	}
	
	private IEnumerator StartCombine(){
		SoundManager.Instance.PlaySoundEffect("Evolving");
		UIInsertRune.EffectPlay(_combineEffect);
		// The request is not sent until the one-second effect delay has passed, and it goes
		// through ConnectManager's handler rather than a direct call.
		yield return new WaitForSeconds(1);

        ConnectManager.Instance.RegisterHandler(DoSendUpgradeMedallionRequest, true);
	}
	

	/// <summary>
	/// The outcome only picks the closing sound: a success plays Evolve_finish, anything else plays
	/// gate appear.
	/// </summary>
	private void StopAnimation(bool success){
		UIInsertRune.EffectStop(_combineEffect);
		SoundManager.Instance.StopSoundEffect("Evolving");
		if(success){
			SoundManager.Instance.PlaySoundEffect("Evolve_finish");
		}else{
			SoundManager.Instance.PlaySoundEffect("gate appear");
		}


	}

	public void ShowSuccessPanel(){
		_combineRuneBG.SetActive(true);
		_combineRunePanel.SetActive(false);
		// Scale is set to zero before activation so the tween grows the panel to full size over
		// half a second with ease-out.
		_combineRuneSuccessPanel.gameObject.transform.localScale = Vector3.zero;
		_combineRuneSuccessPanel.SetActive(true);
		_combineRuneFailedPanel.SetActive(false);
		InitSuccessPanel();
		TweenScale item = TweenScale.Begin(_combineRuneSuccessPanel.gameObject, 0.5f, Vector3.one);
		item.method = UITweener.Method.EaseOut;
	}

	private void InitSuccessPanel(){
		_successConfirmButton.GetComponent<UIButtonMessage>().target = gameObject;
		_successConfirmButton.GetComponent<UIButtonMessage>().functionName = "OnClickComfirmButton";
		
		MedallionData leftMedallionData = _curInventoryItem.ObservedItem.ItemMedallionData;
		// Uses the same success item lookup as the right side of the combine panel.
		ItemData itemData = DataManager.Instance.GetItemData(leftMedallionData._successItemId);
		MedallionData rightMedallionData = DataManager.Instance.GetMedallionData(leftMedallionData._successItemId);

        _successRuneName.text = Localization.instance.Get(itemData._nameIds);
        UIUtils.LoadRuneTexture(_successRuneIcon, itemData);
		_successRuneBG.spriteName = _curInventoryItem._backgrounds[(int)itemData._rareLevel].spriteName;
		_successRuneAtt.text = ItemInventory.GetMedallionAttributeString(rightMedallionData);
	}

	private void OnClickComfirmButton(){
		OnClickClose();
	}

	public void ShowFaildedPanel(System.Collections.Hashtable newToken){
		// Same zero-scale pop-in as the success panel.
		_combineRuneFailedPanel.gameObject.transform.localScale = Vector3.zero;
		_combineRuneBG.SetActive(true);
		_combineRunePanel.SetActive(false);
		_combineRuneSuccessPanel.SetActive(false);
		_combineRuneFailedPanel.SetActive(true);
		InitFailedPanel(newToken);
		TweenScale item = TweenScale.Begin(_combineRuneFailedPanel.gameObject, 0.5f, Vector3.one);
		item.method = UITweener.Method.EaseOut;
	}

	private void InitFailedPanel(System.Collections.Hashtable newToken){

		_failedConfirmButton.GetComponent<UIButtonMessage>().target = gameObject;
		_failedConfirmButton.GetComponent<UIButtonMessage>().functionName = "OnClickComfirmButton";

		_failedMakeOfferingButton.GetComponent<UIButtonMessage>().target = gameObject;
		_failedMakeOfferingButton.GetComponent<UIButtonMessage>().functionName = "OnClickMakeOfferingButton";

		// The token icon comes from the item data keyed token_rune, and the tip fills the
		// localized string with the medallion's _failItemCount.
		string tokenName = "token_rune";
		
		_failedTokenIcon.gameObject.SetActive(true);
		_failedTokenIcon.mainTexture = UIUtils.LoadTexture(DataManager.Instance.GetItemData(tokenName));
		
		_failedTips.text = string.Format(Localization.instance.Get("IDS_COMBINE_FAIL_TOKEN"), _curInventoryItem.ObservedItem.ItemMedallionData._failItemCount.ToString());
	}
	
	private void OnClickMakeOfferingButton(){
		// Applies the pending result, closes the inventory, opens Gacha and enters its rune choice
		// with the same token id shown on the failed panel.
		HandleResult();
		_combineRuneBG.SetActive(false);
		_combineRunePanel.SetActive(false);
		_combineRuneSuccessPanel.SetActive(false);
		_combineRuneFailedPanel.SetActive(false);
		UIInventory.OnClose();
		UIManager.Instance.OpenUI("Gacha", null);
		UIGacha gacha = UIManager.Instance.transform.FindChild("Camera/UIGacha").GetComponent<UIGacha>();
		gacha.EnterRuneChoice("token_rune");
	}

	/// <summary>
	/// Decoded server payload waiting to be applied; null means there is nothing pending.
	/// </summary>
	private System.Collections.Hashtable reslutHT;

	//Result Data
	private void PrepareHandleResult(System.Collections.Hashtable pl){
		reslutHT = pl;
	}
	
	private void HandleResult(){
		if(reslutHT != null){
			System.Collections.ArrayList equipments = reslutHT["equipment"] as System.Collections.ArrayList;
			// Replaces the current player's equipment info with the server's equipment list before
			// the common rewards are parsed.
			AccountProfile.FillListInt(PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._equipmentInfos, equipments);
			GameManager.Instance.ParseCommonReward(reslutHT);
			// Cleared before the refresh so a later close path cannot apply the same result twice.
			reslutHT = null;
			UIInventory.UpdateScrollList(false);
			UIInventory.RefreshScrollList();
		}
	}

    /// <summary>
    /// Request arguments are kept here because the handler registered with ConnectManager takes no
    /// parameters.
    /// </summary>
    private int _send_inventoryPos;
    private string _send_costType;

    public void PreSendUpgradeMedallionRequest(int inventoryPos, string costType){
        _send_inventoryPos = inventoryPos;
        _send_costType = costType;
        StartCoroutine(StartCombine());
    }
    public void DoSendUpgradeMedallionRequest(){
        SendUpgradeMedallionRequest(_send_inventoryPos, _send_costType);
    }

	public void SendUpgradeMedallionRequest(int inventoryPos, string costType){

		// Builds the server command, for example inventoryPos 3 with costType sc, encodes it to
		// JSON and sends it with OnUpgradeMedallionResponse as the callback.
		System.Collections.Hashtable inData = new System.Collections.Hashtable();
		inData.Add("messageType", "medallion");
		inData.Add("op_type", "medallion_upgrade");
		inData.Add("inventoryPos", inventoryPos);
		inData.Add("costType", costType);
		
		string strSendHC = Zenmetor.Utils.EW3Json.jsonEncode(inData);
		Utils.CustomGameServerMessage(strSendHC, GameManager.Instance.CGSID, OnUpgradeMedallionResponse);
	}
	
	
	private void OnUpgradeMedallionResponse(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm){
        if (cgsmm.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS){
            // On success the request is acknowledged to ConnectManager with the same delegate that
            // was registered, before the payload is handled.
            ConnectManager.Instance.SendACK(DoSendUpgradeMedallionRequest, true, string.Empty, string.Empty, string.Empty);

            System.Collections.Hashtable ht = (System.Collections.Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString());
            // The payload is only stored here and applied later by a close or offering click.
            PrepareHandleResult(ht);
            GameManager.Instance.HandleTournamentVp(ht, true);

            // is_success is read as a string; 1 means success, 0 means failure, and any other
            // value stops the animation without showing either panel.
            StopAnimation(ht["is_success"].ToString() == "1");

            if (ht["is_success"].ToString() == "1"){

                //combine success
                ShowSuccessPanel();
                MedallionData leftMedallionData = _curInventoryItem.ObservedItem.ItemMedallionData;
                ItemData itemData = _curInventoryItem.ObservedItem.ItemData;
		        string telemetry = string.Format("{0},{1},{2},{3},{4}", itemData._kontagentId,itemData._rareLevel, _curInventoryItem.ObservedItem._fusionLevel,
                                                _curInventoryItem.ObservedItem._evolutionLevel,_curInventoryItem.ObservedItem.GetScore());
		        Guid newGuid = Guid.NewGuid();
		        int amt = 0;
		        // The spent amount and sink type follow the stored cost type; any value other than
		        // hc is tracked as a soft currency sink.
		        if(_send_costType == "hc"){
			        amt = leftMedallionData._costHc;
			        AnalyticManager.Instance.TrackECO("HC_SINK", null, itemData._kontagentId+"_up", amt, "upgrade_medallion", newGuid.ToString(), "HC", 0, true, telemetry);
		        }else{
			        amt = leftMedallionData._costSc;
			        AnalyticManager.Instance.TrackECO("SC_SINK", null, itemData._kontagentId+"_up", amt, "upgrade_medallion", newGuid.ToString(), "SC", 0, true, telemetry);
		        }
		
		        ItemData itemdata = DataManager.Instance.GetItemData(leftMedallionData._successItemId);

		        string itemTelemetry = string.Format("{0},{1},{2},{3},{4}",itemdata._kontagentId,itemdata._rareLevel, _curInventoryItem.ObservedItem._fusionLevel,
                                            _curInventoryItem.ObservedItem._evolutionLevel, _curInventoryItem.ObservedItem.GetScore());
		        // The level-up event reports the original item's level plus one, with the type and
		        // telemetry taken from the success item.
		        AnalyticManager.Instance.TrackLevelUp(itemData._kontagentId, "ITEM_MEDALLION", _curInventoryItem.ObservedItem.ItemData._level+1, itemdata._type.ToString(), itemTelemetry);
            }else if (ht["is_success"].ToString() == "0"){

                //combine failed
                ShowFaildedPanel((System.Collections.Hashtable)ht["token"]);
            }


        }else{
            // On a server error the failed panel is shown and then closed at once, and
            // OnClickClose also applies any pending result.
            ShowFaildedPanel(null);
            OnClickClose(); // Automatically close.

            string cgsError = Utils.GetCGSErrorCode(cgsmm.response.payload);
            // Without a game server error code the request is acknowledged as failed with code
            // 99999; with a code it is acknowledged, the error box is shown and the inventory
            // attributes are downloaded again.
            if(string.IsNullOrEmpty(cgsError)){
                ConnectManager.Instance.SendACK(DoSendUpgradeMedallionRequest, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
            }else{
                ConnectManager.Instance.SendACK(DoSendUpgradeMedallionRequest, true, cgsError, cgsmm.response.errorType.ToString(), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(cgsError,null);
                GluonManager.Instance.DownloadInventoryAttributes();
            }
        }
	}
}
