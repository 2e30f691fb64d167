/*
 * Drives an energy refill popup. Each frame it reads a shared energy counter to enable the buy
 * buttons and show prices. The click handlers close the popup, check premium currency and ask for
 * confirmation. On OK the amount is stored and a send delegate is registered with ConnectManager,
 * which later calls DoBuyEnergy; OnBuyEnergy then acknowledges the reply and applies rewards.
 * _energyType must be set before Start runs, since it selects the counter and is sent with the
 * purchase.
 */
using UnityEngine;
using System.Collections;
using Zenmetor.Utils;

public class BuyEnergyText : MonoBehaviour {

    public UILabel _buyAllButtonTip;
    public UILabel _buyOneButtonTip;
    public UILabel _buyAllTokenTip;
    public UIImageButton _buyAllButton;
    public UIImageButton _buyOneButton;
    /// <summary>
    /// Static, so it is shared by every popup; it is read in Start to pick the counter and again in
    /// DoBuyEnergy when the request is built.
    /// </summary>
    public static string _energyType;

    bool isUpdateEnable;
    /// <summary>
    /// This is the same object EnergyManager keeps in its list, so in-place updates there show up
    /// in the labels on the next frame.
    /// </summary>
    EnergyManager.EnergyCounter _energy;
    /// <summary>
    /// Holds the amount between confirmation and the later DoBuyEnergy call, which takes no
    /// arguments.
    /// </summary>
    int _curBuyEnergyValue;

    private class Logger : LoggerSingleton<BuyEnergyText.Logger>
    {
        public Logger ()
        {
            SetLoggerName ("BuyEnergyText");
        }
    }

    void Start () 
    {
        isUpdateEnable=true;
        _energy = EnergyManager.Instance.GetEnergyCounter (_energyType);
    }
	
	void Update () 
    {
        if (isUpdateEnable)
        {
            // Example: max_point 10, energy_value 7 and one_price 5 give diff 3, so buy-all shows
            // x15, buy-one shows x5 and the token tip shows x3; at or above max both buttons are
            // disabled.
            bool energy_full= _energy.max_point <= _energy.energy_value;
            _buyAllButton.isEnabled = !energy_full;
            _buyOneButton.isEnabled = !energy_full;
            int diff = _energy.max_point - _energy.energy_value;
            _buyAllButtonTip.text = "x" + (diff * (_energy.one_price));
            _buyOneButtonTip.text = "x" + (_energy.one_price);
            _buyAllTokenTip.text = "x" + diff;
        }
	}

    void OnClickBuyAll()
    {
        int need_buy = _energy.max_point - _energy.energy_value;
        // The popup is closed before the currency check, so it goes away even when the player
        // cannot pay.
        OnClose ();
        if (CheckHC (need_buy))
        {
            UIMessageBoxManager.Instance.ShowMessageBox (Localization.instance.Get ("IDS_CHECK_WHEN_BUY_IAP"), string.Empty, MB_TYPE.MB_OKCANCEL,
                 OnClickedEnergyFull,
                 true);
        }
    }

    void OnClickBuyOne()
    {
        OnClose ();
        if (CheckHC (1))
        {
            UIMessageBoxManager.Instance.ShowMessageBox (Localization.instance.Get ("IDS_CHECK_WHEN_BUY_IAP"), string.Empty, MB_TYPE.MB_OKCANCEL,
                OnClickedEnergyOne,
                true);
        }
    }

    void OnClose()
    {
        isUpdateEnable = false;
        NGUITools.Destroy (gameObject);
    }

	void OnClickedEnergyFull(ID_BUTTON buttonID)
	{
		switch (buttonID)
		{
		case ID_BUTTON.ID_OK: {
			BuyEnergyFull ();
			break;
		}			
		case ID_BUTTON.ID_CANCEL:
			break;
		}
	}

	void OnClickedEnergyOne(ID_BUTTON buttonID)
	{
		switch (buttonID)
		{
		case ID_BUTTON.ID_OK: {
			BuyEnergyOne ();
			break;
		}			
		case ID_BUTTON.ID_CANCEL:
			break;
		}
	}

    bool CheckHC(int energyPoint)
    {
        // Total cost is points times unit price, so 3 points at 5 each need at least 15 hard
        // currency; otherwise the not-enough-money popup is shown.
        int energy = energyPoint * _energy.one_price;

        if (PlayerInfoManager.Singleton.AccountProfile.HardCurrency >= energy)
        {
            return true;
        }

        GluonCGSManager.Instance.popupNotEnoughMoney(true, string.Empty);
        return false;
    }

    void BuyEnergyOne()
    {
        _curBuyEnergyValue = 1;
        ConnectManager.Instance.RegisterHandler(new ConnectManager.sourceAPIDelegate(DoBuyEnergy),true);
    }

    void BuyEnergyFull()
    {
        _curBuyEnergyValue = _energy.max_point - _energy.energy_value;
        ConnectManager.Instance.RegisterHandler(new ConnectManager.sourceAPIDelegate(DoBuyEnergy),true);
    }

    void DoBuyEnergy()
    {
        string message= "{" +
          "\"op_type\": \"buy_energy_value\"," +
          "  \"messageType\": \"energy\"," +
          " \"value\": " + _curBuyEnergyValue + "," +
          " \"type\": \"" + _energyType + "\"" +
            "}";

        Utils.CustomGameServerMessage(message, GameManager.Instance.CGSID, OnBuyEnergy);
    }

    void OnBuyEnergy(zenmetor.Telbeto.CustomGameServerMessageMessage cgsmm)
    {
        if (cgsmm.succeeded)
        {
            // The ack passes the same delegate that was registered for the send.
            ConnectManager.Instance.SendACK(new ConnectManager.sourceAPIDelegate(DoBuyEnergy), true, "", "", "");

            Hashtable ret = Zenmetor.Utils.EW3Json.jsonDecode((cgsmm.response.payload as string)) as Hashtable;
            GameManager.Instance.ParseCommonReward(ret);
            EnergyManager.Instance.UpdateEnergyStorage();

            // A fresh GUID serves as the transaction id for the currency-sink analytics event.
            System.Guid txnId = System.Guid.NewGuid ();
            AnalyticManager.Instance.TrackECO ("HC_SINK", null, "energy", GameManager.Instance.HCDiff, "energy", txnId.ToString(), "HC", 0, true);

        } else {

            // With no server error code the ack is sent as failed with code 99999; with one, it is
            // sent as handled and the matching error box is shown.
            string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload);
            if (string.IsNullOrEmpty(errorCode)) {
                ConnectManager.Instance.SendACK (new ConnectManager.sourceAPIDelegate (DoBuyEnergy), false, "99999", cgsmm.response.errorType.ToString (), cgsmm.response.description);
            } else {
                ConnectManager.Instance.SendACK (new ConnectManager.sourceAPIDelegate (DoBuyEnergy), true, errorCode, cgsmm.response.errorType.ToString (), cgsmm.response.description);
                UIMessageBoxManager.Instance.ShowCGSErrorMessageBox (errorCode, null);
            }
        }
    }
}
