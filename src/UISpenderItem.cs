/*
 * Shows one spending milestone row: up to three reward icons, the spend amount or a completed
 * mark, and a tint that changes on selection. SetData must run first, because it stores the owning
 * UITieredSpender and the normal and selected tint colors. A tap asks the owner to select this
 * row, while deselection is applied locally through ChangeSelection, which swaps the info icons
 * and the tint.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISpenderItem : MonoBehaviour
{
    public UIEventRewardIcon[] rewardIcons = new UIEventRewardIcon[3] ;
    public UILabel priceInfo;
    public UILabel priceLabel;
    public GameObject checkImg;
    public UILabel grandPrizeLabel;
    public UISprite background;
    public UISprite foreground;
    public UISprite rightForeground;
    public GameObject infoIconOff;
    public GameObject infoIconOn;
    public UISprite[] itemBackgrounds = new UISprite[5];
    public Color[] nameColor = new Color[5];

    private bool isSelected = false;
    private UITieredSpender spenderUI;
    /// <summary>
    /// Tint restored on deselect; it is captured at the end of SetData.
    /// </summary>
    private Color foregroundColorBackup;
    /// <summary>
    /// Tint used while selected: dark green for completed rows and grey otherwise.
    /// </summary>
    private Color foregroundColorSelected;
    /// <summary>
    /// Prize label color as first seen, restored on rows that are not completed.
    /// </summary>
    private Color grandPrizeColorDefault;
    private bool grandPrizeColorSaved = false;

    public void SetData(int shift, int milestoneVp, List<RewardInfo> list, bool isCompleted, UITieredSpender spenderUI)
    {
        // A null or empty list leaves the row exactly as it was, including earlier icons and
        // selection.
        if (list == null || list.Count == 0)
        {
            return;
        }

        // All slots are hidden first so a shorter list does not leave older icons showing; only
        // the first three rewards are used, and null entries stay hidden.
        foreach (UIEventRewardIcon icon in rewardIcons)
        {
            icon.gameObject.SetActive(false);
        }

        if (list.Count >= 1 && list[0] != null)
        {
            rewardIcons[0].gameObject.SetActive(true);
            rewardIcons[0].setRewardIcon(list[0].rewardIconPath, list[0].rewardAmount, list[0].rareLevel, UIUtils.IsSetItem(list[0].rewardItemId));
        }
        if (list.Count >= 2 && list[1] != null)
        {
            rewardIcons[1].gameObject.SetActive(true);
            rewardIcons[1].setRewardIcon(list[1].rewardIconPath, list[1].rewardAmount, list[1].rareLevel, UIUtils.IsSetItem(list[1].rewardItemId));
        }
        if (list.Count >= 3 && list[2] != null)
        {
            rewardIcons[2].gameObject.SetActive(true);
            rewardIcons[2].setRewardIcon(list[2].rewardIconPath, list[2].rewardAmount, list[2].rareLevel, UIUtils.IsSetItem(list[2].rewardItemId));
        }

        bool shiftOn = ((shift % 2) == 1);
        if (!grandPrizeColorSaved)
        {
            grandPrizeColorDefault = grandPrizeLabel.color;
            grandPrizeColorSaved = true;
        }
        // Completed rows show the check, a dark green tint, a green completed label and a price of
        // 0.
        if (isCompleted)
        {
            checkImg.SetActive(true);
            foreground.gameObject.SetActive(true);
            foreground.color = new Color(0.0f, 0.2f, 0.0f, 0.5f);
            foregroundColorSelected = new Color(0.3f, 0.5f, 0.3f, 0.5f);
            grandPrizeLabel.color = Color.green;;
            grandPrizeLabel.text = Localization.instance.Get("IDS_TS_COMPLETED");
            priceInfo.gameObject.SetActive(false);
            priceLabel.text = "0";
        }
        else
        {
            checkImg.SetActive(false);
            foreground.gameObject.SetActive(true);
            foreground.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            foregroundColorSelected = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            grandPrizeLabel.color = grandPrizeColorDefault;
            priceInfo.gameObject.SetActive(true);
            // Shift 0 is labelled the grand prize, and any other shift a plain prize.
            if (shift == 0)
            {
                grandPrizeLabel.text = Localization.instance.Get("IDS_TS_GRAND_PRIZE");;
            }
            else
            {
                grandPrizeLabel.text = Localization.instance.Get("IDS_TS_PRIZE");
            }
            priceLabel.text = Utils.GetSplitNumberString(milestoneVp);
        }

        foregroundColorBackup = foreground.color;
        this.spenderUI = spenderUI;
        // Every SetData call starts the row unselected.
        isSelected = false;
        infoIconOff.SetActive(true);
        infoIconOn.SetActive(false);
    }
    
    private void OnChangeSelection()
    {
        if (isSelected)
        {
            // Notifies the owner before clearing its own state.
            spenderUI.OnSpenderItemDeselected();
            ChangeSelection(false);
        }
        else
        {
            // Only asks the owner; the row is marked selected when ChangeSelection(true) is called
            // on it.
            spenderUI.OnSpenderItemSelected(this);
        }
    }

    public void ChangeSelection(bool setSelected)
    {
        if (!setSelected)
        {
            isSelected = false;

            infoIconOff.SetActive(true);
            infoIconOn.SetActive(false);
            foreground.color = foregroundColorBackup;
        }
        else
        {
            isSelected = true;
            infoIconOff.SetActive(false);
            infoIconOn.SetActive(true);
            foreground.color = foregroundColorSelected;
        }
    }
}
