/*
 * Video-ad offer popup driven by the offer currently selected in CVA.Manager. OnInitialize fills
 * the title, description and reward and logs an entered-screen event; OnWatchVideo runs the offer
 * and logs a click; OnClose unloads the reward texture and invalidates both selections. Both exits
 * go through CloseHandler, which closes the UI and then fires the callback set by SetCallback.
 */
using UnityEngine;

public class UICVA : MonoBehaviour
{
    public UILabel title;
    public UILabel desc;
    public UILabel instr;

    public GameObject rewardIcon;
    public UILabel rewardAmount;
    public UILabel rewardname;

    public GameObject energySprite;

    public UISprite[] itemBackgrounds = new UISprite[5];
    public UISprite rewardBorder;

    public delegate void OnCVAClosed();

    /// <summary>
    /// Invoked by CloseHandler after the UI is closed, then cleared, so one SetCallback yields at
    /// most one call.
    /// </summary>
    OnCVAClosed _onCVAClosed = null;

    void InitStart()
    {
        rewardIcon.SetActive(true);

        // A get-items offer takes precedence for the title and description; otherwise
        // selectedOffer must be non-null.
        if (CVA.Manager.Instance.selectedGetItemsOffer != null)
        {
            title.text = Localization.instance.Get(CVA.Manager.Instance.selectedGetItemsOffer.offerTitleId);
            desc.text = Localization.instance.Get(CVA.Manager.Instance.selectedGetItemsOffer.offerDescriptionId);
        }
        else
        {
            title.text = Localization.instance.Get(CVA.Manager.Instance.selectedOffer.offerTitleId);
            desc.text = Localization.instance.Get(CVA.Manager.Instance.selectedOffer.offerDescriptionId);
        }

        // Energy rewards show the energy sprite instead of an item texture, so all five rarity
        // backgrounds and the icon's Texture child are hidden.
        if(CVA.Manager.Instance.selectedOfferRewardId == "energy")
        {
            energySprite.SetActive(true);

            itemBackgrounds[0].gameObject.SetActive(false);

            for(int i = 1; i < 5; i++)
            {
                itemBackgrounds[i].gameObject.SetActive(false);
            }

            rewardname.text = Localization.instance.Get("IDS_ENERGY");
            rewardIcon.transform.FindChild("Texture").gameObject.SetActive(false);
         
        }
        else
        {
            energySprite.SetActive(false);

            // Item rewards show only the background whose index equals _rareLevel; a rare level
            // outside 0..4 leaves all five hidden.
            ItemData data = DataManager.Instance.GetItemData(CVA.Manager.Instance.selectedOfferRewardId);
            UIStageSelectScreen.LoadTextureIcon(rewardIcon, data.GetIconPath(PlayerInfoManager.Singleton.AccountProfile._curRole));
            rewardname.text = Utils.GetRoleDependentString(data._nameIds);

            for (int i = 0; i < 5; i++)
            {
                itemBackgrounds[i].gameObject.SetActive(i == data._rareLevel);
            }

            UIUtils.SetBorderNoStars(rewardBorder, UIUtils.IsSetItem(data._id));
        }
        rewardAmount.text = "x " + CVA.Manager.Instance.selectedOfferRewardCount;

        // analytics
        CVA.Data offer = CVA.Manager.Instance.selectedGetItemsOffer != null ? CVA.Manager.Instance.selectedGetItemsOffer : CVA.Manager.Instance.selectedOffer;
        // As in the text above, selectedGetItemsOffer wins here. A new guid is made on every entry, and
        // OnWatchVideo reads that same guid, so the entered and clicked events can be paired.
        offer.GenerateGuid();

        System.Guid guid = offer.guid;
        string type = offer.analyticTypeId.ToString();
        AnalyticManager.Instance.TrackNAV("ENTERED_AD", "ENTERED_AD_SCREEN", guid, type, "ADCOLONY");
        
    }

    void OnInitialize()
    {
        InitStart();
    }
        
    public void SetCallback(OnCVAClosed onClosed)
    {
        _onCVAClosed = onClosed;
    }

    /// <summary>
    /// Runs whichever offer is selected, get-items first, then logs the click; if neither is
    /// selected nothing runs and the event is logged with Guid.Empty and "undefined". It neither
    /// unloads the texture nor invalidates the offers.
    /// </summary>
    void OnWatchVideo()
    {
        System.Guid gid = System.Guid.Empty;
        string prefix = "undefined";

        // Get Items over Time (instant reward)
        if (CVA.Manager.Instance.selectedGetItemsOffer != null)
        {
            gid = CVA.Manager.Instance.selectedGetItemsOffer.guid;
            prefix = CVA.Manager.Instance.selectedGetItemsOffer.analyticTypeId.ToString();
            CVA.Manager.Instance.RunGetItemsOffer();
        }
        // Watch a Video (reward after watch)
        else if (CVA.Manager.Instance.selectedOffer != null)
        {            
            gid = CVA.Manager.Instance.selectedOffer.guid;
            prefix = CVA.Manager.Instance.selectedOffer.analyticTypeId.ToString();
            CVA.Manager.Instance.RunOffer();
        }
        AnalyticManager.Instance.TrackAD("AD", "AD_CLICKED", "VIDEO", gid, prefix, "ADCOLONY");
        CloseHandler();
    }

    /// <summary>
    /// The close callback runs before both selected offers are invalidated, so it can still read
    /// them.
    /// </summary>
    void OnClose()
    {
        // unload image
        Transform t = rewardIcon.transform.FindChild("Texture");
        if (t != null)
        {
            UITexture texture = t.gameObject.GetComponent<UITexture>();
            UIUtils.UnloadTexture(texture.GetComponent<UITexture>());
        }
        
        CloseHandler();

        CVA.Manager.Instance.InvalidateOffer();
        CVA.Manager.Instance.InvalidateGetItemsOffer();

    }

    private void CloseHandler()
    {
        UIManager.Instance.CloseUI("CVA");
        if (_onCVAClosed != null)
        {
            _onCVAClosed();
        }
        _onCVAClosed = null;
    }
}
