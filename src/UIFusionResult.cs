/*
 * Shows the outcome of a fusion: the item's frame, rune socket, icon, attribute lines and fusion
 * level. OpenScreen stores the original item and the fused result, then Refresh compares them. If
 * the fusion level went up, the attributes are shown against the new totals. Both close buttons
 * route to OnClose, which returns control to the inventory UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFusionResult : MonoBehaviour {
	public GameObject[] _background = new GameObject[5];
	public GameObject _socket;
	public UITexture _runeIcon;
	public UILabel _fusionLevelValue;
    public UILabel _fusionLevelTitle;
	public GameObject _closeButton;
	public GameObject _bgCloseButton;

	public UISprite _border;
	public UILabel[] _attributes = new UILabel[5];
	public UITexture _icon;

	ItemInventory _observedItem;
	UIInventory _myUIInventory;
	ItemInventory _newItemInventory;

	public ItemInventory MyItemInventory { 
		get {return _observedItem ;}
		set { _observedItem = value ;}
	}

	public UIInventory MyUIInventory {
		get { return _myUIInventory;}
		set { _myUIInventory = value;}
	}

	/// <summary>
	/// Must run before Refresh, which dereferences both stored items and the inventory.
	/// </summary>
	public void OpenScreen(UIInventory uiInventory, ItemInventory itemInventory, ItemInventory newItemInventory) {
        _myUIInventory = uiInventory;
		_observedItem = itemInventory;
		_newItemInventory = newItemInventory;
		Refresh ();
	}

	public void Refresh() {
		string levelStr = Localization.instance.Get ("IDS_FUSION_LEVEL") + _observedItem._fusionLevel.ToString ();

		UIUtils.SetBorder (_border, _observedItem._evolutionLevel, UIUtils.IsSetItem(_observedItem.ItemData));

		List<string> attTexts = null;
		// Example: old level 3, new level 4 gives the level-3 text plus the new level formatted by
		// GetRightStringWithoutBracket, with attributes compared to the new totals. Without a
		// gain, only the current attributes are listed.
		if (_newItemInventory._fusionLevel > _observedItem._fusionLevel) { 
			EquipAttList newAtts = _newItemInventory.GetEquipAttListTotalValue ();
			attTexts = _observedItem.GetAttributesTextInFusionResult (newAtts);
			levelStr += ItemInventory.GetRightStringWithoutBracket(_newItemInventory._fusionLevel.ToString ());
		} else {
			attTexts = _observedItem.GetAttributesTextInFusionResult ();
		}

		_fusionLevelValue.text = levelStr;

		// Rewired on every refresh, so both buttons always send OnClose to this object.
		_closeButton.GetComponent<UIButtonMessage> ().target = gameObject;
		_closeButton.GetComponent<UIButtonMessage> ().functionName = "OnClose";

		_bgCloseButton.GetComponent<UIButtonMessage>().target = gameObject;
		_bgCloseButton.GetComponent<UIButtonMessage>().functionName = "OnClose";

		UIUtils.RefreshRune (_observedItem, _socket, _runeIcon);

		// Activates only the background whose index equals the display rare level, so that level
		// is expected in 0 to 4.
		for (int i = 0; i < 5; i++) {
			_background [i].gameObject.SetActive (i == _observedItem.DisplayRareLevel);
		}

		// Frees the previous icon texture before loading the new one.
		UIUtils.UnloadTexture (_icon);
		UIUtils.LoadTexture (_icon, _observedItem.ItemData);

		UIUtils.DrawText (_attributes, attTexts);
	}

	public void OnClose() {
		_myUIInventory.OnClickFusionResultCloseButton ();
        // After closing, asks for an app rating at the fusion point when the game's rate-app flag
        // is on.
        if (GameManager._showRateApp)
        {
            GameManager.Instance.ShowRateApp(GameManager.RateAppPoint.AT_FUSION);
        }
	}
}
