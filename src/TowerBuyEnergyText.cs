/*
 * Runs the buy-energy panel that sells tower energy for hard currency. While enabled, Update
 * refreshes the price labels every frame and disables both buttons at full energy. A click closes
 * the panel, checks that the player can pay, asks for confirmation, and on OK buys through
 * TowerManager. For event panels, closing leaves the panel open and refreshing.
 */
using UnityEngine;

public class TowerBuyEnergyText : MonoBehaviour
{
    public UILabel _buyAllButtonTip;
    public UILabel _buyOneButtonTip;
    public UILabel _buyAllTokenTip;
    public UIImageButton _buyAllButton;
    public UIImageButton _buyOneButton;
    private bool isUpdateEnable;
    /// <summary>
    /// When true, OnClose neither stops the per-frame refresh nor closes the panel.
    /// </summary>
    public bool isEvent;

    void Start()
    {
        isUpdateEnable = true;
    }
    // Update is called once per frame
    void Update()
    {
        if( isUpdateEnable ) {
            bool isFull = TowerManager.Instance.MaxEnergyPoint == (int)TowerManager.Instance.EnergyPoint;
            _buyAllButton.isEnabled = !isFull;
            _buyOneButton.isEnabled = !isFull;

            // Missing points after truncating EnergyPoint: max 10 and energy 7.6 give 3, so at a
            // price of 5 the buy-all label reads x15 and the token label reads x3.
            int higerQualityItemCompismentValue = TowerManager.Instance.MaxEnergyPoint - (int)TowerManager.Instance.EnergyPoint;
            _buyAllButtonTip.text = "x" + higerQualityItemCompismentValue * TowerManager.Instance.GetEnergyPrice();
            _buyOneButtonTip.text = "x" + TowerManager.Instance.GetEnergyPrice();
            _buyAllTokenTip.text = "x" + higerQualityItemCompismentValue;
        }
    }

    private void OnClickBuyAll()
    {
        // The buy-all cost covers every missing point; OnClose runs before the check, so the panel
        // closes even when currency is short.
        int energyPoint = TowerManager.Instance.MaxEnergyPoint - (int)TowerManager.Instance.EnergyPoint;

        OnClose();
        if( CheckHC( energyPoint ) ) {
            UIMessageBoxManager.Instance.ShowMessageBox( Localization.instance.Get( "IDS_CHECK_WHEN_BUY_IAP" ),
                                                         string.Empty,
                                                         MB_TYPE.MB_OKCANCEL,
                                                         OnClickedTowerEnergyFull,
                                                         true );
        }
    }

    private void OnClickBuyOne()
    {
        OnClose();
        if( CheckHC( 1 ) ) {
            UIMessageBoxManager.Instance.ShowMessageBox( Localization.instance.Get( "IDS_CHECK_WHEN_BUY_IAP" ),
                                                         string.Empty,
                                                         MB_TYPE.MB_OKCANCEL,
                                                         OnClickedTowerEnergyOne,
                                                         true );
        }
    }

    public void OnClose()
    {
        if( !isEvent ) {
            isUpdateEnable = false;
            UIMessageBoxManager.Instance.CloseTowerBuyEnergy( this.gameObject );
        }
    }

    private void OnClickedTowerEnergyFull( ID_BUTTON buttonID )
    {
        switch( buttonID ) {
            case ID_BUTTON.ID_OK: {
                TowerManager.Instance.BuyTowerEnergyFull();
                break;
            }
            case ID_BUTTON.ID_CANCEL: {
                break;
            }
        }

        // Flagged on both OK and cancel.
        UIBattleRewardsHandler.needRefresh = true;
    }

    private void OnClickedTowerEnergyOne( ID_BUTTON buttonID )
    {
        switch( buttonID ) {
            case ID_BUTTON.ID_OK: {
                TowerManager.Instance.BuyTowerEnergyOnePoint();
                break;
            }
            case ID_BUTTON.ID_CANCEL: {
                break;
            }
        }

        UIBattleRewardsHandler.needRefresh = true;
    }

    private bool CheckHC( int energyPoint )
    {
        // Total cost is points times the unit price; on a shortfall the not-enough-money popup
        // shows and no confirmation follows.
        int totalPrice = energyPoint * TowerManager.Instance.GetEnergyPrice();
        
        if( PlayerInfoManager.Singleton.AccountProfile.HardCurrency >= totalPrice )
            return true;

        GluonCGSManager.Instance.popupNotEnoughMoney( true, string.Empty );
        return false;
    }
}
