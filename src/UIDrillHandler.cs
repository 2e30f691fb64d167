/*
 * Runs the socket-drilling dialog for one item. UpdateInfo must run first because it stores the
 * item and decides whether the drill is paid with drill tokens or premium currency. A click then
 * either drills at once or asks for confirmation or a top-up. DoDrill passes DoDrillItem to the
 * connection manager, which sends a JSON drill request carrying the item's inventory slot.
 * ResponseDrill acknowledges the result, refreshes the parent upgrade UI and inventory lists, and
 * records a currency-sink event when premium currency was spent.
 */
using UnityEngine;
using System.Collections;

public class UIDrillHandler : MonoBehaviour {
	public UIUpgrade _parentUI;
	public UILabel[] _drillCnt;
	public UITexture[] _drillTokenIcon;
	public UISprite[] _dirllHcIcon;
	public GameObject _drillPanel;
	public GameObject _richDrillPanel;

	public UISprite _baseItemBG;
	public UISprite _baseItemBorder;
	public UITexture _baseItemIcon;
	public GameObject _baseBlinkingStar;
	public UISprite _drillItemBG;
	public UISprite _drillItemBorder;
	public UITexture _drillItemIcon;
	public UISprite _resultItemBG;
	public UISprite _resultItemBorder;
	public UITexture _resultItemIcon;
	public UISprite _resultSocket;
	public GameObject _resultBlinkingStar;

	bool _isDrillByToken;
	ItemInventory _item;

	/// <summary>
	/// Shows the plain drill panel and hides the detailed one.
	/// </summary>
	public void Display() {
		_drillPanel.SetActive (true);
		_richDrillPanel.SetActive (false);
	}

	/// <summary>
	/// Shows the detailed panel with three icons: the base item, the drill token and the resulting
	/// item. The result reuses the base item's texture, background and border.
	/// </summary>
	public void DisplayRichPanel() {
		_drillPanel.SetActive (false);
		_richDrillPanel.SetActive (true);

		var ed = DataManager.Instance.GetEvolutionData (_item);

		var itemData = DataManager.Instance.GetItemData (ed._drillItemId);
		// The token's background is the parent's background sprite at index equal to the token's
		// rare level.
		_drillItemBG.spriteName = _parentUI.MyUIInventory.CurrentUIItem._backgrounds [itemData._rareLevel].spriteName;
		_drillItemIcon.mainTexture = UIUtils.LoadTexture (itemData);

		_baseItemIcon.mainTexture = UIUtils.LoadTexture (_item.ItemData);
		_resultItemIcon.mainTexture = _baseItemIcon.mainTexture;

		UIUtils.SetBorder (_baseItemBorder, _item._evolutionLevel, UIUtils.IsSetItem(_item.ItemData));
		UIUtils.SetBorder (_resultItemBorder, _item._evolutionLevel, UIUtils.IsSetItem(_item.ItemData));
		// Copies the first active of the selected item's five background sprites, so base and
		// result show the same rarity frame.
		for (int i = 0; i < 5; i++) {
			UISprite bg = _parentUI.MyUIInventory.CurrentUIItem._backgrounds [i];
			if (bg.gameObject.activeSelf) {
				_baseItemBG.spriteName = bg.spriteName;
				_resultItemBG.spriteName = bg.spriteName;
				break;
			}
		}

		// The blinking star marks the next evolution slot. At evolution level 2 it sits 41.5 above
		// the border and at x offset -9.5 + 20.2 = 10.7.
		if (_item.IsCanEvolution()) {
			_baseBlinkingStar.transform.localPosition = _baseItemBorder.transform.localPosition + new Vector3(-9.5f, 41.5f, 0f) + Vector3.right * 
				10.1f * (float)_item._evolutionLevel;
			_baseBlinkingStar.GetComponent<TweenAlpha> ().Reset ();
			_baseBlinkingStar.SetActive (true);
			_resultBlinkingStar.transform.localPosition = _resultItemBorder.transform.localPosition + new Vector3(-9.5f, 41.5f, 0f) + Vector3.right * 
				10.1f * (float)_item._evolutionLevel;
			_resultBlinkingStar.GetComponent<TweenAlpha> ().Reset ();
			_resultBlinkingStar.SetActive (true);
		} else {
			_baseBlinkingStar.SetActive (false);
			_resultBlinkingStar.SetActive (false);
		}

		UIUtils.RefreshRune (_item, _resultSocket.gameObject);
		_resultSocket.gameObject.SetActive (true);
	}

	/// <summary>
	/// A null evolution record is looked up from the item. The method stores the item and sets the
	/// payment mode that every later click relies on.
	/// </summary>
	public void UpdateInfo (ItemInventory item, EvolutionData ed) {
		if (ed == null) {
			ed = DataManager.Instance.GetEvolutionData (item);	
		}
		_item = item;

		PlayerInventory pi = PlayerInfoManager.Singleton._accountProfile.CurPlayerProfile._playerInventory;
		ItemData drillItem = DataManager.Instance.GetItemData (ed._drillItemId);
		int itemCnt = 0;
		// If the drill item is unknown, the held count stays 0, which forces premium currency
		// unless the required count is zero.
		if (drillItem != null) {
			itemCnt = pi.GetItemCount (drillItem);
		}
		// Tokens are used whenever enough are held. For example, holding 3 with 2 required pays 2
		// tokens, while holding 1 pays ed._drillHc currency instead.
		_isDrillByToken = itemCnt >= ed._drillItemCount;
		int cost = _isDrillByToken ? ed._drillItemCount : ed._drillHc;
		foreach (UILabel it in _drillCnt) {
			it.text = cost.ToString();
			// Cost labels appear only for an undrilled item (socket state 0).
			it.gameObject.SetActive (item._socketState == 0);
		}

		Texture tt = UIUtils.LoadTexture (drillItem);
		foreach (UITexture it in _drillTokenIcon) {
			it.mainTexture = tt;
			it.gameObject.SetActive (item._socketState == 0);
		}

		// This loop sets the token icons' final visibility: they show only for an undrilled item
		// paid with tokens.
		foreach (UITexture it in _drillTokenIcon) {
			it.gameObject.SetActive (item._socketState == 0 && _isDrillByToken);
		}

		foreach (UISprite it in _dirllHcIcon) {
			it.gameObject.SetActive (item._socketState == 0 && !_isDrillByToken);
		}
	}

	/// <summary>
	/// Token drills proceed at once. Currency drills first check the balance, which leads to a
	/// top-up prompt, then ask for confirmation only when needShowCheckBox is set (the detailed
	/// panel), and otherwise drill directly.
	/// </summary>
	void DoClickDrill(bool needShowCheckBox) {
		if (_isDrillByToken) {
			DoDrill ();
		} else {
			EvolutionData ed = DataManager.Instance.GetEvolutionData(_item);

			if (PlayerInfoManager.Singleton.AccountProfile.HardCurrency < ed._drillHc) {
				UIMessageBoxManager.Instance.ShowMessageBox(
					Localization.instance.Get ("IDS_HC_NOT_ENOUGH"), 
					string.Empty, 
					MB_TYPE.MB_YESNO, 
					OnOpenIAPHC, true);
				// Alongside the prompt, triggers the plugin manager's insufficient-currency
				// placement.
				PluginManager.Instance.ShowPlayHaven_InsufficientFundsHc ();
			} else if (needShowCheckBox) {
				UIMessageBoxManager.Instance.ShowMessageBox(
					Localization.instance.Get ("IDS_CHECK_WHEN_BUY_IAP"),
					string.Empty,
					MB_TYPE.MB_OKCANCEL,
					OnClickDrillHCYes, true);
			} else {
				DoDrill();
			}
		} 
	}

	public void OnClickDrill() {
		DoClickDrill (false);
	}

	/// <summary>
	/// Hands DoDrillItem to the connection manager and closes both panels straight away, without
	/// waiting for the server.
	/// </summary>
	void DoDrill() {
		ConnectManager.Instance.RegisterHandler (DoDrillItem, true);
		CloseAll ();
	}

	public void OnClickDrillHCYes(ID_BUTTON buttonID) {
		if (buttonID == ID_BUTTON.ID_OK) {
			DoDrill ();	
		} 
	}

	public void OnClickCancelDrill() {
		CloseAll ();
	}

	public void OnClickRichDrill() {
		DoClickDrill (true);
	}

	public void OnClickRichCancelDrill() {
		CloseAll ();
	}

	void CloseAll() {
		_drillPanel.SetActive (false);
		_richDrillPanel.SetActive (false);
	}

	void DoDrillItem() {
		// The server identifies the item only by its inventory slot, so _item must still refer to
		// the same slot when this runs.
		string sendBuf = "{\"op_type\": \"drill\",  \"messageType\": \"rune_socket\", \"inventoryPos\": " + _item._inventoryPos + "}";
		Utils.CustomGameServerMessage (sendBuf, GameManager.Instance.CGSID, ResponseDrill);
	}

	void ResponseDrill(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm) {
		// On success: applies rewards from the decoded payload, acknowledges DoDrillItem, then
		// refreshes the upgrade UI, socket display and inventory lists.
		if (cgsmm.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS) {	
			var resp = Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload as string) as System.Collections.Hashtable;
			GameManager.Instance.ParseCommonReward (resp);
			ConnectManager.Instance.SendACK (DoDrillItem, true);

			_parentUI.Refresh ();
			_parentUI.SocketItem (_item);
			_parentUI.MyUIInventory.UpdateScrollList (false);
			_parentUI.MyUIInventory.RefreshScrollList ();
			_parentUI.MyUIInventory.UpdateAllItemState ();

			EvolutionData ed = DataManager.Instance.GetEvolutionData (_item);
			// Only premium-currency drills are tracked, with the amount re-read from evolution
			// data and a new GUID as the transaction id.
			if (!_isDrillByToken) {
				var guid = System.Guid.NewGuid ();
				AnalyticManager.Instance.TrackECO ("HC_SINK", null, "drill_socket", ed._drillHc, "drill_socket",  guid.ToString (), "HC");
			}
		} else {
			string errorcode = Utils.GetCGSErrorCode (cgsmm.response.payload);
			// With no error code, the acknowledgement is sent as false with code "99999". With a
			// code, it is sent as true and the error message box is shown.
			if (string.IsNullOrEmpty (errorcode)) {
				ConnectManager.Instance.SendACK (DoDrillItem, false, "99999", cgsmm.response.errorType.ToString (), cgsmm.response.description);
			} else {
				ConnectManager.Instance.SendACK (DoDrillItem, true, errorcode, cgsmm.response.errorType.ToString (), cgsmm.response.description);
				UIMessageBoxManager.Instance.ShowCGSErrorMessageBox (errorcode, null);
			}
		}
	}

	void OnOpenIAPHC(ID_BUTTON buttonID) {
		// Only a Yes answer opens the currency purchase shortcut.
		if (buttonID == ID_BUTTON.ID_YES) {
			UIMessageBoxManager.Instance.ShowShortcutIAP ();
		}
	}
}
