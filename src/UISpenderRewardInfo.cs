/*
 * Fills one reward detail row with its icon, its localized name in the given color, and either the
 * max gear score for equipment or the item description for anything else.
 */
using UnityEngine;

public class UISpenderRewardInfo : MonoBehaviour
{
    public UIEventRewardIcon rewardIcon;
    public UILabel rewardName;
    public UILabel rewardInfo;
    public GameObject gsPanel;
    public UILabel rewardMaxGS;
    public GameObject dividerObj;

    public void Init(RewardInfo reward, bool isFirstItem, Color nameColor)
    {
        rewardIcon.setRewardIcon(reward.rewardIconPath, reward.rewardAmount, reward.rareLevel, UIUtils.IsSetItem(reward.rewardItemId));
        rewardName.text = Localization.instance.Get(Utils.GetRoleDependentString(reward.rewardNameIds));
        rewardName.color = nameColor;
        ItemData itemData = DataManager.Instance.ItemDataManager.GetItemData(reward.rewardItemId);
        if (ItemInventory.IsEquipment(itemData))
        {
            gsPanel.SetActive(true);
            rewardMaxGS.text = DataManager.Instance.getItemDataMaxScore(itemData).ToString();
            rewardInfo.gameObject.SetActive(false);
        }
        else
        {
            gsPanel.SetActive(false);
            rewardInfo.gameObject.SetActive(true);
            rewardInfo.text = Localization.instance.Get(itemData._descriptionIds);
        }
        // The first row hides its divider, so only the gaps between rows get one.
        if (isFirstItem)
        {
            dividerObj.SetActive(false);
        }
        else
        {
            dividerObj.SetActive(true);
        }
    }   
} 
