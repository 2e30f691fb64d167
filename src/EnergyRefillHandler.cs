/*
 * Drives a panel offering two energy refill items, one restoring a single point and one restoring
 * fully. Awake looks up both items' data. Start loads their icons, records where each item sits in
 * the player's inventory, and shows a buy button when the player holds none or a restore button
 * when they hold some. A restore click closes the buy-energy panel on the same object and asks for
 * confirmation. On OK it hands the stored inventory position to TowerManager.
 */
using UnityEngine;

public class EnergyRefillHandler : MonoBehaviour
{
    private const string ENERGY_REFILL_ONE = "energyrefill_1";
    private const string ENERGY_REFILL_ALL = "energyrefill_3";

    public UITexture iconOne;
    public UITexture iconAll;
    public GameObject buyOne;
    public GameObject buyAll;
    public GameObject restoreOne;
    public GameObject restoreAll;

    /// <summary>
    /// Filled in Awake; Start does nothing further unless both lookups return data, leaving the
    /// buttons as they were.
    /// </summary>
    private ItemData _energyRefillOne;
    private ItemData _energyRefillAll;
    /// <summary>
    /// Inventory positions passed to the restore calls; each stays at the default 0 when the player
    /// holds no such item.
    /// </summary>
    private int _itemPosRefillOne;
    private int _itemPosRefillAll;

    private void Awake()
    {        
        _energyRefillOne = DataManager.Instance.GetItemData( ENERGY_REFILL_ONE );
        _energyRefillAll = DataManager.Instance.GetItemData( ENERGY_REFILL_ALL );
    }

    private void Start()
    {
        if( _energyRefillOne != null && _energyRefillAll != null ) {
            UIUtils.LoadTexture( iconOne, _energyRefillOne );
            UIUtils.LoadTexture( iconAll, _energyRefillAll );

            PlayerInventory inv = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory;

            ItemInventory item = inv.GetItem( ENERGY_REFILL_ONE );
            if( item != null )
                _itemPosRefillOne = item._inventoryPos;

            item = inv.GetItem( ENERGY_REFILL_ALL );
            if( item != null )
                _itemPosRefillAll = item._inventoryPos;

            int itemCountOne = inv.GetItemCount( ENERGY_REFILL_ONE );
            int itemCountAll = inv.GetItemCount( ENERGY_REFILL_ALL );

            // Exactly one button of each buy/restore pair is active: a count of 0 shows buy, and
            // any positive count shows restore.
            buyOne.SetActive( itemCountOne == 0 );
            buyAll.SetActive( itemCountAll == 0 );

            restoreOne.SetActive( itemCountOne > 0 );
            restoreAll.SetActive( itemCountAll > 0 );
        }
    }

    private void OnClose()
    {
        // Closes the companion buy-energy panel when one sits on this object; that panel's OnClose
        // does nothing when its isEvent is set.
        TowerBuyEnergyText TBET = GetComponent<TowerBuyEnergyText>();
        if( TBET != null )
            TBET.OnClose();
    }

    private void OnClickRestoreAll()
    {
        OnClose();

        UIMessageBoxManager.Instance.ShowMessageBox( Localization.instance.Get( "IDS_CHECK_WHEN_BUY_IAP" ),
                                                    string.Empty,
                                                    MB_TYPE.MB_OKCANCEL,
                                                    OnClickedTowerEnergyRestoreFull,
                                                    true );
    }

    private void OnClickRestoreOne()
    {
        OnClose();

        UIMessageBoxManager.Instance.ShowMessageBox( Localization.instance.Get( "IDS_CHECK_WHEN_BUY_IAP" ),
                                                    string.Empty,
                                                    MB_TYPE.MB_OKCANCEL,
                                                    OnClickedTowerEnergyRestoreOne,
                                                    true );
    }

    private void OnClickedTowerEnergyRestoreFull( ID_BUTTON buttonID )
    {
        switch( buttonID ) {
            case ID_BUTTON.ID_OK: {
                // The full refill passes the item's _effect1, truncated to int, along with its
                // inventory position.
                TowerManager.Instance.RestoreTowerEnergyFull( _itemPosRefillAll, (int)_energyRefillAll._effect1 );
                break;
            }
            case ID_BUTTON.ID_CANCEL: {
                break;
            }
        }

        // Set whether the player confirmed or cancelled, so the battle rewards view is flagged for
        // refresh in both cases.
        UIBattleRewardsHandler.needRefresh = true;
    }

    private void OnClickedTowerEnergyRestoreOne( ID_BUTTON buttonID )
    {
        switch( buttonID ) {
            case ID_BUTTON.ID_OK: {
                TowerManager.Instance.RestoreTowerEnergyOnePoint( _itemPosRefillOne );
                break;
            }
            case ID_BUTTON.ID_CANCEL: {
                break;
            }
        }

        UIBattleRewardsHandler.needRefresh = true;
    }
}
