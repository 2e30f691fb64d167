/*
 * Turns a milestone's item list into RewardInfo entries for display. It looks up each item's icon
 * for the current role, its name, rarity, max gear score and set membership.
 */
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class RALNOFENEventMilestone
{
    public int milestone;
    public int milestoneVp;
    public List<RewardInfo> rewards;

    public void Init( int milestone, int milestoneVp, ArrayList items )
    {
        this.milestone = milestone;
        this.milestoneVp = milestoneVp;
        rewards = new List<RewardInfo>();

        if( items != null ) {
            foreach( Hashtable itemObj in items ) {
                if( itemObj != null ) {
                    RewardInfo data = new RewardInfo();
                    // The count is unboxed as a double and then truncated, so the stored value
                    // must be a double; an int or string here throws.
                    data.rewardAmount = (int)(double)itemObj["count"];
                    data.rewardItemId = (string)itemObj["itemId"];
                    ItemData item = DataManager.Instance.ItemDataManager.GetItemData( data.rewardItemId );

                    data.rewardIconPath = item.GetIconPath(PlayerInfoManager.Singleton.AccountProfile._curRole);
                    data.rewardNameIds = item._nameIds;
                    data.rareLevel = item._rareLevel;
                    if( ItemInventory.IsEquipment( item ) ) {
                        data.maxGS = (int)DataManager.Instance.getItemDataMaxScore( item );
                    } else {
                        data.maxGS = -1;
                    }
                    data.isSetItem = UIUtils.IsSetItem( item._id );

                    // Equipment is kept only when its _class is above 2 or equals the current
                    // role; non-equipment is always kept, so rewards can be shorter than items.
                    if( !ItemInventory.IsEquipment(item) || (item._class > 2) || (item._class == PlayerInfoManager.Singleton.AccountProfile._curRole)) // show only proper items
                        rewards.Add( data );
                }
            }
        }
    }
}
