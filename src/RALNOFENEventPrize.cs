/*
 * Builds the rewards for one rank range from beginRank to endRank, using the same item lookups and
 * role filter as milestones.
 */
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class RALNOFENEventPrize
{
    public int beginRank;
    public int endRank;
    public List<RewardInfo> rewards;

    public void Init( int beginRank, int endRank, ArrayList items )
    {
        this.beginRank = beginRank;
        this.endRank = endRank;
        rewards = new List<RewardInfo>();

        if( items != null ) {
            foreach( Hashtable itemObj in items ) {
                if( itemObj != null ) {
                    RewardInfo data = new RewardInfo();
                    // Here itemCount is read as a string and parsed, unlike the milestone count; a
                    // missing or non-numeric value throws.
                    data.rewardAmount = int.Parse( ( string)itemObj["itemCount"] );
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

                    // Non-equipment is always kept, and equipment only when its _class is above 2
                    // or matches the current role.
                    if( !ItemInventory.IsEquipment(item) || (item._class > 2) || (item._class == PlayerInfoManager.Singleton.AccountProfile._curRole)) // show only proper items
                        rewards.Add( data );
                }
            }
        }
    }
}
