/*
 * Builds the display model for one event difficulty tier from loosely typed settings. Each
 * Hashtable in the stage list becomes an EventStage with a localized numbered name, a recommended
 * gear score, completion and unlock flags, and up to three rewards and three monsters. Progress
 * comes from the farthest position the player has reached on the map, read once per Init call.
 */
using System.Collections;

public class EventDifficultyDescription
{
    public string settingsId;
    public string levelId;
    public RALNOFENEventDifficulty difficulty;
    public EventStage[] stages;

    /// <summary>
    /// The mapId parameter is stored as settingsId and also keys the progress lookup; levelId is
    /// only stored.
    /// </summary>
    public void Init( ArrayList st, RALNOFENEventDifficulty diff, string mapId, string levelId )
    {
        this.difficulty = diff;
        this.settingsId = mapId;
        this.levelId = levelId;
        int positionIndex = TowerManager.Instance.GetFarestPositionIndex( mapId );

        stages = new EventStage[st.Count];

        for( int i = 0; i < st.Count; i++ ) {
            EventStage stageData = new EventStage();

            Hashtable setting = st[i] as Hashtable;

            // Stage names count from 1, so the first stage gets the Roman form of 1.
            stageData.stageName = string.Format( Localization.instance.Get( "IDS_EVENT_STAGE_NAME" ), Utils.IntToRomanStr( i + 1 ) );
            stageData.recommendedGS = (int)setting["recommendedGS"];
            // With a farthest position of 2, stages 0 to 2 are completed and stages 0 to 3 are
            // unlocked, so one stage past the progress is playable; with a position of -1, none
            // are completed and only stage 0 is unlocked.
            stageData.isCompleted = (i <= positionIndex);
            stageData.isUnlocked = (i <= (positionIndex + 1));

            ArrayList rewards = setting["rewards"] as ArrayList;
            // Always three slots: entries beyond the third are ignored, and with fewer entries or
            // no list at all the remaining slots stay null.
            stageData.rewardInfo = new RewardInfo[3];

            if( rewards != null ) {
                int j = 0;
                foreach( Hashtable reward in rewards ) {
                    if( j < stageData.rewardInfo.Length ) {
                        RewardInfo info = new RewardInfo();

                        string itemId = reward["itemID"] as string;
                        ItemData item = DataManager.Instance.ItemDataManager.GetItemData( itemId );
                        info.rewardItemId = itemId;
                        info.rewardIconPath = item.GetIconPath(PlayerInfoManager.Singleton.AccountProfile._curRole);
                        info.rewardAmount = int.Parse( reward["count"].ToString() );
                        info.rareLevel = item._rareLevel;
                        if( ItemInventory.IsEquipment( item ) ) {
                            // maxGS is -1 for anything that is not equipment.
                            info.maxGS = (int)DataManager.Instance.getItemDataMaxScore( item );
                        } else {
                            info.maxGS = -1;
                        }
                        info.isSetItem = UIUtils.IsSetItem( item._id );

                        stageData.rewardInfo[j] = info;
                        j++;
                    }
                }
            }

            ArrayList monsters = setting["monsters"] as ArrayList;
            stageData.monsterInfo = new MonsterInfo[3];

            if( monsters != null ) {
                int j = 0;
                foreach( Hashtable monster in monsters ) {
                    if( j < stageData.monsterInfo.Length ) {
                        MonsterInfo info = new MonsterInfo();

                        // The icon value is appended to a fixed asset folder path; isRare goes
                        // through ToString and bool.Parse, so either a bool or its text form is
                        // accepted.
                        info.monsterIconPath = "Assets/UI/EventIcons/EnemyIcons/" + monster["icon"];
                        info.isRare = bool.Parse(monster["isRare"].ToString());

                        stageData.monsterInfo[j] = info;
                        j++;
                    }
                }
            }

            stages[i] = stageData;            
        }
    }
}

public class EventStage
{
    public string stageName;
    public MonsterInfo[] monsterInfo;
    public RewardInfo[] rewardInfo;
    public int recommendedGS;

    // active for interactions with summary page
    public UIEventScrollListItem uiItem;
    public bool isCompleted;
    public bool isUnlocked;
}

public class MonsterInfo
{
    public string monsterIconPath;
    public bool isRare;
}

public class RewardInfo
{
    public string rewardItemId;
    public string rewardIconPath;
    public string rewardNameIds;
    public int rewardAmount;
    public int rareLevel;
    public int maxGS;
    public bool isSetItem;
}
