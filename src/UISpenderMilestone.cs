/*
 * Fills a milestone reward window for a given level. The first reward is shown in full with its
 * icon, name, amount, rarity background, set border and, for equipment, its gear score, and up to
 * two more rewards appear as small icons with counts. Closing the window unloads the three
 * textures, records the reward as shown and closes the SpenderMilestone UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISpenderMilestone : MonoBehaviour
{
    public UILabel title;
    public UITexture rewardIcon;
    public UILabel rewardAmount;
    public UILabel rewardname;
	public UISprite rewardBorder;
	public GameObject addItem1Group;
    public GameObject addItem2Group;
    public UITexture addItem1Icon;
    public UITexture addItem2Icon;
    public UILabel addItem1Amount;
    public UILabel addItem2Amount;

    public GameObject gsPanel;
    public UILabel gsValue;
    public UISprite[] itemBackgrounds = new UISprite[5];

    public void Init(List<RewardInfo> rewards, int level)
    {
        addItem1Group.gameObject.SetActive(false);
        addItem2Group.gameObject.SetActive(false);

        title.text = string.Format(Localization.instance.Get("IDS_TS_WINDOW_TITLE"), level.ToString());
        rewardAmount.text = string.Empty;
        // rewards must hold at least one entry; an amount of 1 or less leaves the amount text
        // empty.
        if (rewards[0].rewardAmount > 1)
        {
            rewardAmount.text = rewards[0].rewardAmount.ToString();
        }

        UIUtils.LoadTexture(rewardIcon, rewards[0].rewardIconPath);
        rewardname.text = Utils.GetRoleDependentString(rewards[0].rewardNameIds);

		UIUtils.SetBorderNoStars(rewardBorder, UIUtils.IsSetItem(rewards[0].rewardItemId));
        // that can be several items
        if (rewards.Count > 1)
        {
            addItem1Group.gameObject.SetActive(true);
            UIUtils.LoadTexture(addItem1Icon, rewards[1].rewardIconPath);
            // Extra rewards always show their count, for example "x 1"; a fourth or later reward
            // is not shown.
            addItem1Amount.text = "x " + rewards[1].rewardAmount.ToString();
        }
        
        if (rewards.Count > 2)
        {
            addItem2Group.gameObject.SetActive(true);
            UIUtils.LoadTexture(addItem2Icon, rewards[2].rewardIconPath);
            addItem2Amount.text = "x " + rewards[2].rewardAmount.ToString();
        }

        // Exactly one of five backgrounds shows, picked by a rareLevel of 0 to 4; any other value
        // hides all of them.
        for (int i = 0; i < 5; i++)
        {
            itemBackgrounds[i].gameObject.SetActive(i == rewards[0].rareLevel);
        }

        ItemData itemData = DataManager.Instance.ItemDataManager.GetItemData(rewards[0].rewardItemId);
        // Equipment shows its maximum gear score, and anything else hides the panel.
        if (ItemInventory.IsEquipment(itemData))
        {
            gsPanel.SetActive(true);
            gsValue.text = DataManager.Instance.getItemDataMaxScore(itemData).ToString();
        }
        else
        {
            gsPanel.SetActive(false);
        }
    }

    private void OnClose()
    {
        UIUtils.UnloadTexture(rewardIcon);
        UIUtils.UnloadTexture(addItem1Icon);
        UIUtils.UnloadTexture(addItem2Icon);
        RALNOFENSpenderNotificationManager.Instance.SaveRewardShown();
        UIManager.Instance.CloseUI("SpenderMilestone");
    }
}
