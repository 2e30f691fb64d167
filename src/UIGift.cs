/*
 * Shows two gift bundles. Start routes the close and gift buttons' NGUI messages to this object
 * and prefixes each web texture name with its bundle's configured prefix. A gift click checks that
 * the inventory has room and asks for confirmation. On OK, BuyGift checks hard currency and then
 * soft currency against the bundle's prices before sending the store request, and a shortfall
 * offers a shortcut to in-app purchase instead. Closing the panel also refreshes the town home
 * screen.
 */
using UnityEngine;
using AJavaTools;

public class UIGift : MonoBehaviour {

	public GameObject _closeButton;
    public GameObject _giftButton1;
    public GameObject _giftButton2;
    public WebTexture wb1;
    public WebTexture wb2;

    public UILabel _giftTime;

  	void Start () {
		// UIButtonMessage sends functionName to target, so these strings must match the handler
		// method names below.
		_closeButton.GetComponent<UIButtonMessage>().target = gameObject;
		_closeButton.GetComponent<UIButtonMessage>().functionName = "OnClose";

        _giftButton1.GetComponent<UIButtonMessage>().target = gameObject;
        _giftButton1.GetComponent<UIButtonMessage>().functionName = "OnGift1";

        _giftButton2.GetComponent<UIButtonMessage>().target = gameObject;
        _giftButton2.GetComponent<UIButtonMessage>().functionName = "OnGift2";

        string prefix = DataManager.Instance.GetGiftData("gift1")._textureNamePrefix;
        // An empty prefix leaves the name unchanged; for example, prefix "p_" and name "x" give
        // "p_x". Start runs once per component, so the prefix is added only once.
        if (string.IsNullOrEmpty(prefix) == false)
        {
            wb1.targetWebTextureName = prefix + wb1.targetWebTextureName;
        }
        prefix = DataManager.Instance.GetGiftData("gift2")._textureNamePrefix;
        if (string.IsNullOrEmpty(prefix) == false)
        {
            wb2.targetWebTextureName = prefix + wb2.targetWebTextureName;
        }
	}

    void OnInitialize()
    {
    }

    void OnGift1()
    {
        // With 200 or more inventory items the purchase is blocked before the confirmation box,
        // and error message "148" is shown.
        if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory.Count >= 200)
        {
            UIMessageBoxManager.Instance.ShowCGSErrorMessageBox("148", null);
            return;
        }
        string content = Localization.instance.Get("IDS_BUY_GIFT_CONFIRM");
        UIMessageBoxManager.Instance.ShowMessageBox(content, string.Empty, MB_TYPE.MB_OKCANCEL, CallBackGift1, true);
    }

    public void CallBackGift1(ID_BUTTON buttonID)
    {
        // Only OK leads to BuyGift; Cancel does nothing.
        if (buttonID == ID_BUTTON.ID_OK)
        {
            BuyGift("gift1");
            double restGiftSecond = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftRemainingTime.TotalSeconds;
            GiftData data = DataManager.Instance.GetGiftData("gift1");
        }
    }

    public void CallBackGift2(ID_BUTTON buttonID)
    {
        if (buttonID == ID_BUTTON.ID_OK)
        {
            BuyGift("gift2");
            double restGiftSecond = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._giftRemainingTime.TotalSeconds;
            GiftData data = DataManager.Instance.GetGiftData("gift2");
        }
    }

    void OnGift2()
    {
        if (PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory.Count >= 200)
        {
            UIMessageBoxManager.Instance.ShowCGSErrorMessageBox("148", null);
            return;
        }
        string content = Localization.instance.Get("IDS_BUY_GIFT_CONFIRM");
        UIMessageBoxManager.Instance.ShowMessageBox(content, string.Empty, MB_TYPE.MB_OKCANCEL, CallBackGift2, true);
    }

    public void BuyGift(string storeId)
    {
        GiftData data = DataManager.Instance.GetGiftData(storeId);
        // Hard currency is checked first, so if both currencies are short only the hard-currency
        // message appears. A balance equal to the price passes; for example, 50 against a price of
        // 50 is enough.
        if (PlayerInfoManager.Singleton.AccountProfile.HardCurrency < data._priceHc)
        {
            UIMessageBoxManager.Instance.ShowMessageBoxMoneyNotEnough(true, OnMessageboxCallback);
            return;
        }
        else if (PlayerInfoManager.Singleton.AccountProfile.SoftCurrency < data._priceSc)
        {
            UIMessageBoxManager.Instance.ShowMessageBoxMoneyNotEnough(false, OnMessageboxCallback);
            return;
        }
        // The buy request is sent only after both currency checks pass.
        UIStoreItem.PreSendBuyRequest(storeId, null);
    }
    
    void OnClose()
    {
        UIManager.Instance.CloseUI("UIGift");
		// Looks up the sibling TownHome screen and refreshes it only if it has a UITownHome
		// component.
		UITownHome firstScreen = transform.parent.FindChild("TownHome").GetComponent<UITownHome>();
		if (firstScreen != null)
			firstScreen.SetNewBgAndNewNumber();
    }

    void OnMessageboxCallback(ID_BUTTON buttonId)
    {
        // OK on the not-enough-money box opens the in-app purchase shortcut; any other button just
        // closes the box.
        if (buttonId == ID_BUTTON.ID_OK)
        {
            UIMessageBoxManager.Instance.ShowShortcutIAP(null, true);
        }
    }
}
