/*
 * Reward popup for a finished video-ad offer. Init asks CVA.Manager for the offer's reward item id
 * and count and shows either the energy sprite or the item's icon, name and rarity background.
 * Claiming or closing unloads the icon texture, closes the UI and fires the registered callback
 * once.
 */
using UnityEngine;

public class UICVAReward : MonoBehaviour
{
    public UILabel title;

    public GameObject rewardIcon;
    public UILabel rewardAmount;
    public UILabel rewardname;

    public GameObject energySprite;

    public UISprite[] itemBackgrounds = new UISprite[5];
    public UISprite rewardBorder;

    public delegate void OnCVAClosed();

    OnCVAClosed _onCVAClosed = null;

    void Start()
    {
            
    }

    public void Init(CVA.Data offer)
    {
        rewardIcon.SetActive(true);

        title.text = Localization.instance.Get(offer.offerRewardTitleId);

        string itemId = CVA.Manager.Instance.GetRewardItemId(offer, false);
        int count = CVA.Manager.Instance.GetRewardCount(offer, false);

        // Energy rewards hide all five rarity backgrounds and the icon's Texture child, showing
        // the energy sprite instead.
        if (itemId == "energy")
        {
            energySprite.SetActive(true);

            itemBackgrounds[0].gameObject.SetActive(false);

            for (int i = 1; i < 5; i++)
            {
                itemBackgrounds[i].gameObject.SetActive(false);
            }

            rewardname.text = Localization.instance.Get("IDS_ENERGY");
            rewardIcon.transform.FindChild("Texture").gameObject.SetActive(false);

        }
        else
        {
            energySprite.SetActive(false);

            ItemData data = DataManager.Instance.GetItemData(itemId);
            UIStageSelectScreen.LoadTextureIcon(rewardIcon, data.GetIconPath(PlayerInfoManager.Singleton.AccountProfile._curRole));
            rewardname.text = Utils.GetRoleDependentString(data._id);

            for (int i = 0; i < 5; i++)
            {
                // Only the background whose index equals _rareLevel is shown; values outside 0..4
                // leave all five hidden.
                itemBackgrounds[i].gameObject.SetActive(i == data._rareLevel);
            }

            UIUtils.SetBorderNoStars(rewardBorder, UIUtils.IsSetItem(data._id));
        }
        // A count of 3 shows as "x 3".
        rewardAmount.text = "x " + count;
    }

    public void SetCallback(OnCVAClosed onClosed)
    {
        _onCVAClosed = onClosed;
    }

    /// <summary>
    /// Claiming only closes the popup; this class grants nothing itself.
    /// </summary>
    void OnClaimReward()
    {
        OnClose();
    }

    void OnClose()
    {
        // unload image
        Transform t = rewardIcon.transform.FindChild("Texture");
        if (t != null)
        {
            UITexture texture = t.gameObject.GetComponent<UITexture>();
            UIUtils.UnloadTexture(texture.GetComponent<UITexture>());
        }

        UIManager.Instance.CloseUI("CVAReward");
        if (_onCVAClosed != null)
        {
            _onCVAClosed();
        }
        // Cleared after firing, so a repeated OnClose closes the UI again without calling back
        // twice.
        _onCVAClosed = null;
    }
}
