/*
 * Shows a reward's icon, "x amount" count, rarity background and set-item border.
 */
using UnityEngine;

public class UIEventRewardIcon : MonoBehaviour
{
    public UILabel rewardAmount;
    public UISprite rewardBorder;
    public UISprite[] _backgrounds = new UISprite[5];


    public void setRewardIcon(string path, int amount, int rarity, bool isSetItem)
    {
        UIStageSelectScreen.LoadTextureIcon(gameObject, path);

        rewardAmount.text = "x " + amount;
        
        // Only the background at index rarity is shown; a rarity outside 0..4 hides all five.
        for (int i = 0; i < 5; i++)
        {
            _backgrounds[i].gameObject.SetActive(i == rarity);
        }

        UIUtils.SetBorderNoStars(rewardBorder, isSetItem);
    }
}
