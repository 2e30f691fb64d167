/*
 * Runs the guild donation screen, where the player offers relics from inventory and soft currency
 * as guild contribution. Setup stores the management handler and builds one UIDonateItem per
 * relic; selection changes, currency entry and the select buttons lead to RecalculateDonation,
 * which totals the weighted contribution, refreshes the labels and sets button states through
 * UpdateUI. Submitting asks for confirmation, then sends the selected inventory positions and the
 * currency amount to the game server. On success it applies the returned currency, guild level and
 * contribution values, removes the donated relics and rebuilds the list. When the guild has no
 * next level setting, the tiles are unselectable and the donation controls are disabled.
 */
using Zenmetor.Utils;
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class UIGuildDonatePanel : MonoBehaviour
{
    public UILabel relicsSelected;
    public UILabel currencyTotal;
    public UILabel contributionInItems;
    public UILabel contributionTotal;
    public UILabel allRelicsLabel;
    public UIGrid entryGrid;
    public GameObject itemPrefab;
    private UIGuildManagementHandler _guildUI;
    private List<UIDonateItem> _donateItemsUI = null;
    public UIInput SCDonateInput;
    private int _scDonation;
    public GameObject selectAllBtn;
    public UILabel selectAllBtnLabel;
    public GameObject submitTotalBtn;
    public UISprite scDonateBG;
    public UISprite scDonateDisabledBG;
    public GameObject noRelicsLabel;
    bool colorSaved = false;
    public UILabel playerContributions;
    Color contribTotalColor;
    Color allRelicsColor;

    /// <summary>
    /// Entry point from the management handler; resets the pending currency donation to 0 before
    /// rebuilding the relic list.
    /// </summary>
    public void Setup(UIGuildManagementHandler gui)
    {
        _guildUI = gui;
        _scDonation = 0;
        
        if (!colorSaved)
        {
            colorSaved = true;
        }

        InitRelics();
    }

    public void show()
    {

    }

    /// <summary>
    /// Destroys the old tiles, then adds one tile for each relic in inventory order; a missing
    /// level attribute counts as level 0, and at max guild level (no next level setting) the tiles
    /// are created unselectable.
    /// </summary>
    private void InitRelics()
    {
        selectAllBtnLabel.text = Localization.instance.Get("IDS_DONATE_SELECT_ALL");

        currencyTotal.text = string.Format(Localization.instance.Get("IDS_DONATE_CURRENCY_TOTAL"), 
                                            Utils.GetSplitNumberString(PlayerInfoManager.Singleton.AccountProfile.SoftCurrency));
        SCDonateInput.label.text = "0";

        ResetEntryList();
        bool isMaxGuildLevel = false;

        int curGuildLevel = 0;
        if (GuildManager.Instance.getAttribute("level") != null)
            curGuildLevel = int.Parse(GuildManager.Instance.getAttribute("level").ToString());
        GuildLevelSetting guildLevel = DataManager.Instance.GuildsData.GetNextLevelSetting(curGuildLevel);
        if (guildLevel == null)
        {
            isMaxGuildLevel = true;
        }

        PlayerInventory playerInv = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory;
        List<ItemInventory> items = playerInv._inventory;
        
        _donateItemsUI = new List<UIDonateItem>();
        int index = 0;
        foreach (ItemInventory item in items)
        {
            if (item.ItemData._part == PART.relic)
            {
                GameObject iItem = NGUITools.AddChild(entryGrid.gameObject, itemPrefab, true);
                iItem.SetActive(true);
                UIDonateItem iItemScript = iItem.GetComponent<UIDonateItem>();
                iItemScript.Init(this, item, index, !isMaxGuildLevel);
                _donateItemsUI.Add(iItemScript);
            }
        }
        // Lays out the newly added children in the grid before the totals are computed.
        entryGrid.Reposition();

        RecalculateDonation();
    }

    /// <summary>
    /// Select-all and deselect-all are reached through UIButtonMessage by name, and
    /// SetAllRelicsBtnToSelectAll swaps which of the two the button calls.
    /// </summary>
    private void OnAddAllRelics()
    {
        for (int i = 0; i < _donateItemsUI.Count; i++)
        {
            _donateItemsUI[i].SetSelected(true);
        }
        RecalculateDonation();
    }

    private void OnDeselectAllRelics()
    {
        for (int i = 0; i < _donateItemsUI.Count; i++)
        {
            _donateItemsUI[i].SetSelected(false);
        }
        RecalculateDonation();
    }

    /// <summary>
    /// Compares the pending total with the contribution still needed to reach the highest level.
    /// With a max requirement of 10000 and a current 9000, a total of 1500 exceeds the remaining
    /// 1000 and shows the waste warning; otherwise the plain confirmation shows the total. Both
    /// paths submit only on Yes, through OnConfirmSubmit.
    /// </summary>
    private void OnSubmitContribution()
    {
        int curContribution = 0;
        if (GuildManager.Instance.getAttribute("contributions") != null)
        {
            curContribution = int.Parse(GuildManager.Instance.getAttribute("contributions").ToString());
        }

        // check for potential waste
        GuildLevelSetting maxGuildLevel = DataManager.Instance.GuildsData.GetMaxLevelSetting();
        if (RecalculateDonation() > (maxGuildLevel.reqContribution - curContribution))
        {
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GUILD_CONTRIB_EXCEED_MAX"),
                Localization.instance.Get("IDS_GUILD_CONTRIB_CONFIRM_TITLE"),
                MB_TYPE.MB_YESNO, OnConfirmSubmit);
        }
        else
        {
            UIMessageBoxManager.Instance.ShowMessageBox(String.Format(Localization.instance.Get("IDS_GUILD_CONTRIB_CONFIRM_BODY"), Utils.GetSplitNumberString(RecalculateDonation())),
                    Localization.instance.Get("IDS_GUILD_CONTRIB_CONFIRM_TITLE"),
                    MB_TYPE.MB_YESNO, OnConfirmSubmit);
        }
    }

    /// <summary>
    /// Hands off to the management handler's tribute view.
    /// </summary>
    private void OnGetMoreRelics()
    {
        _guildUI.OnClickTribute(true);
    }

    private void OnGetMoreSC()
    {
        UIMessageBoxManager.Instance.ShowShortcutIAP(OnGetMoreSCFinished, false);
    }

    /// <summary>
    /// Refreshes after the purchase shortcut closes, so the currency labels use the new balance.
    /// </summary>
    private void OnGetMoreSCFinished()
    {
        RecalculateDonation();
    }

    /// <summary>
    /// Totals the contribution from selected relics plus the pending soft currency, scales each by
    /// its optional global weight and truncates to int, then updates all labels and button states
    /// and returns the total. A relic with _outputXp 100 at weight 1.5 gives 150, and 300 currency
    /// at weight 0.5 gives 150, for a total of 300; without a weight the raw values are used.
    /// </summary>
    public int RecalculateDonation( )
    {
        int scContribution = 0;  // from soft currency
        int itemContribution = 0;  // from selected relics
        for (int i = 0; i < _donateItemsUI.Count; i++)
        {
            if (_donateItemsUI[i].isSelected)
            {
                FusionData fd = DataManager.Instance.GetFusionData(_donateItemsUI[i].donateItem);
                int curItemContribution = 0;
                if (DataManager.Instance.CurGlobalConfig.getConfig("contributions_items_weight") != null)
                {
                    float weight = (float)DataManager.Instance.CurGlobalConfig.getConfig("contributions_items_weight");
                    // The cast truncates each item separately, so fractional parts are dropped
                    // before summing.
                    curItemContribution = (int)(fd._outputXp * weight);
                }
                else
                {
                    curItemContribution = fd._outputXp;
                }
                itemContribution += curItemContribution;
            }
        }
        contributionInItems.text = Utils.GetSplitNumberString(itemContribution);

        SCDonateInput.label.text = SCDonateInput.defaultText = Utils.GetSplitNumberString(_scDonation);
        if (DataManager.Instance.CurGlobalConfig.getConfig("contributions_sc_weight") != null)
        {
            float scWeight = (float)DataManager.Instance.CurGlobalConfig.getConfig("contributions_sc_weight");
            scContribution = (int)(_scDonation * scWeight);
        }
        else
        {
            scContribution = _scDonation;
        }

        int totalContribution = itemContribution + scContribution;
        contributionTotal.text = string.Format(Localization.instance.Get("IDS_DONATE_SUBMIT_TOTAL"), Utils.GetSplitNumberString(totalContribution));

        int numRelicsSelected = 0;
        for (int i = 0; i < _donateItemsUI.Count; i++)
        {
            if (_donateItemsUI[i].isSelected)
                numRelicsSelected++;
        }

        relicsSelected.text = string.Format(Localization.instance.Get("IDS_DONATE_RELICS_SELECTED"), numRelicsSelected, _donateItemsUI.Count);

        int curContribution = 0;
        // A missing contribution attribute shows as 0.
        if (GuildManager.Instance.SelfMember._attrs.ContainsKey("contribution"))
        {
            curContribution = int.Parse(GuildManager.Instance.SelfMember._attrs["contribution"].ToString());
        }

        playerContributions.text = string.Format(Localization.instance.Get("IDS_DONATE_PLAYER_TOTAL"), Utils.GetSplitNumberString(curContribution));
        // The balance shown is the current soft currency minus the pending donation, which is not
        // yet spent.
        currencyTotal.text = string.Format(Localization.instance.Get("IDS_DONATE_CURRENCY_TOTAL"), Utils.GetSplitNumberString(PlayerInfoManager.Singleton.AccountProfile.SoftCurrency - _scDonation));
        UpdateUI(totalContribution, numRelicsSelected);
        return totalContribution;
    }

    /// <summary>
    /// At max guild level every donation control is disabled and the label says so. Otherwise
    /// select-all is enabled when there are relics and switches to deselect once all are selected,
    /// submit needs a positive total, and currency entry needs a positive balance. The no-relics
    /// label shows whenever the tile list is null or empty.
    /// </summary>
    private void UpdateUI(int totalContr, int numOfRelicsSelected)
    {
        int curGuildLevel = 0;
        if (GuildManager.Instance.getAttribute("level") != null)
        {
            curGuildLevel = int.Parse(GuildManager.Instance.getAttribute("level").ToString());
        }

        GuildLevelSetting guildLevel = DataManager.Instance.GuildsData.GetNextLevelSetting(curGuildLevel);
        if (guildLevel == null)
        {
            EnableAddAllRelics(false);
            EnableSubmit(false);
            EnableAddSC(false);
            allRelicsLabel.text = Localization.instance.Get("IDS_DONATE_MAX_GUILD_LEVEL");
        }
        else
        {
            allRelicsLabel.text = Localization.instance.Get("IDS_DONATE_SELECT_ALL");
            if (_donateItemsUI != null && _donateItemsUI.Count > 0)
            {
                EnableAddAllRelics(true);
                if (numOfRelicsSelected < _donateItemsUI.Count)
                {
                    SetAllRelicsBtnToSelectAll(true);
                }
                else
                {
                    SetAllRelicsBtnToSelectAll(false);
                }
            }
            else
            {
                EnableAddAllRelics(false);
                SetAllRelicsBtnToSelectAll(true);
            }

            if (totalContr > 0)
            {
                EnableSubmit(true);
            }
            else
            {
                EnableSubmit(false);
            }

            if (PlayerInfoManager.Singleton.AccountProfile.SoftCurrency > 0)
            {
                EnableAddSC(true);
            }
            else
            {
                EnableAddSC(false);
            }

        }

        if (_donateItemsUI != null && _donateItemsUI.Count > 0)
        {
            noRelicsLabel.SetActive(false);
        }
        else
        {
            noRelicsLabel.SetActive(true);
        }
    }

    /// <summary>
    /// Switches both the button label and the method name that UIButtonMessage will send, so one
    /// button alternates between selecting and deselecting all.
    /// </summary>
    private void SetAllRelicsBtnToSelectAll(bool isSet)
    {
        if (isSet)
        {
            selectAllBtnLabel.text = Localization.instance.Get("IDS_DONATE_SELECT_ALL");
            UIButtonMessage bm = selectAllBtn.GetComponent<UIButtonMessage>();
            bm.functionName = "OnAddAllRelics";
        }
        else
        {
            selectAllBtnLabel.text = Localization.instance.Get("IDS_DONATE_DESELECT_ALL");
            UIButtonMessage bm = selectAllBtn.GetComponent<UIButtonMessage>();
            bm.functionName = "OnDeselectAllRelics";
        }
    }

    public void OnSubmit()
    {
        validateInput();
    }

    /// <summary>
    /// Acts as a focus toggle: if the input has focus, the typed amount is validated; otherwise the
    /// field is cleared for fresh typing.
    /// </summary>
    public void OnSelectedInputbox()
    {
        if (UICamera.inputHasFocus)
        {
            // done editing so validate
            validateInput();
        }
        else
        {
            // to make it easy for player to edit
            SCDonateInput.text = string.Empty;
        }
    }

    private void OnInputboxChanged()
    {

    }

    /// <summary>
    /// Empty input keeps the current donation, and non-numeric or negative input resets it to 0. An
    /// amount above the balance is clamped, so typing 5000 with 3200 in hand donates 3200. The text
    /// is then cleared, and RecalculateDonation writes the formatted amount back into the label.
    /// </summary>
    private void validateInput()
    {
        if  (string.IsNullOrEmpty(SCDonateInput.text)) {
            RecalculateDonation();
            return;
        }
        int newNum = -1;
        if (!int.TryParse(SCDonateInput.text, out newNum) || newNum < 0)
        {
            _scDonation = 0;
        }
        else if (newNum > PlayerInfoManager.Singleton.AccountProfile.SoftCurrency)
        {
            _scDonation = PlayerInfoManager.Singleton.AccountProfile.SoftCurrency;
        }
        else
        {
            _scDonation = newNum;
        }
        SCDonateInput.text = null;

        RecalculateDonation();
    }

    /// <summary>
    /// Children are copied into a list first, so the transform is not enumerated while children are
    /// being removed, and each child is detached from the grid at once before it is destroyed.
    /// </summary>
    public void ResetEntryList()
    {
        List<Transform> children = new List<Transform>();

        foreach (Transform child in entryGrid.transform)
        {
            children.Add(child);
        }
        foreach (Transform child in children)
        {
            child.parent = null;
            NGUITools.Destroy(child.gameObject);
        }

        children.Clear();

        // Scrolls the clipped panel back to its left edge, but only when the panel is active in
        // the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            UIPanel panel = GetComponent<UIPanel>();

            Vector4 tempClipRange = panel.clipRange;
            tempClipRange.x = 0;
            panel.clipRange = tempClipRange;

            Vector3 newPanelPos = panel.transform.localPosition;
            newPanelPos.x = 0;
            panel.transform.localPosition = newPanelPos;
        }

        // Stays null until InitRelics fills it again; the methods that loop over it need it to be
        // rebuilt first.
        _donateItemsUI = null;
    }

    public void OnConfirmSubmit(ID_BUTTON button)
    {
        if (button == ID_BUTTON.ID_YES)
        {
            SubmitContribution();
        }
    }

    /// <summary>
    /// Sends the currency amount and the inventory positions of the selected relics in one
    /// make_contribution request, with the reply going to OnGuildDonateComplete.
    /// </summary>
    private void SubmitContribution()
    {
        // create a hashtable to hold all the parameters
        Hashtable searchHashtable = new Hashtable();
        searchHashtable.Add("messageType", "guild");
        searchHashtable.Add("op_type", "make_contribution");
        searchHashtable.Add("contrib_currency", _scDonation);
        ArrayList inventoryPosList = new ArrayList();
        for (int i = 0; i < _donateItemsUI.Count; i++)
        {
            if (_donateItemsUI[i].isSelected)
            {
                inventoryPosList.Add(_donateItemsUI[i].donateItem._inventoryPos);
            }
        }
        searchHashtable.Add("contrib_items",  inventoryPosList);

        Utils.CustomGameServerMessage(EW3Json.jsonEncode(searchHashtable), GameManager.Instance.CGSID,
            OnGuildDonateComplete);
    }

    private  void OnGuildDonateComplete(zenmetor.Telbeto.CustomGameServerMessageMessage msg)
    {
        if (msg.response.status == zenmetor.Telbeto.GluonResponseStatus.SUCCESS)
        {
            AccountProfile account = PlayerInfoManager.Singleton.AccountProfile;
            string strPayload = msg.response.payload.ToString();
            // Numbers arrive decoded as double, hence the double-then-int casts below, and each
            // field is applied only when it is present.
            Hashtable table = (Hashtable)EW3Json.jsonDecode(strPayload);

            if (table["sc_current"] != null)
            {
                account.SoftCurrency = (int)(double)table["sc_current"];
                UIInventory._refreshHcAndSc = true;
            }
            if (table["guildLevel"] != null)
            {
                int newLevel = (int)(double)table["guildLevel"];
                GuildManager.Instance.setAttribute("level", newLevel);

                // Max members and gacha level follow from the guild data row for the new level.
                GuildLevelSetting newLevelSettings = DataManager.Instance.GuildsData.getSettingByLevel(newLevel);
                GuildManager.Instance.setAttribute("max_size", newLevelSettings.maxMembers);
                GuildManager.Instance.setAttribute("gachaLevel", newLevelSettings.gachaLevel);
            }
            if (table["guildContribution"] != null)
            {
                GuildManager.Instance.setAttribute("contributions", (int)(double)table["guildContribution"]);
            }
            if (table["playerContribution"] != null)
            {
                GuildManager.Instance.SelfMember._attrs["contribution"] = (int)(double)table["playerContribution"];
            }

            // Local state is updated before the handler is told, so it sees the new level and
            // contributions.
            _guildUI.OnDonationResult();

            // Each selected relic removes one unit of that item from the local inventory before
            // the list is rebuilt.
            for (int i = 0; i < _donateItemsUI.Count; i++)
            {
                if (_donateItemsUI[i].isSelected)
                {
                    PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory.RemoveItem
                        (_donateItemsUI[i].donateItem, 1);
                }
            }
            _donateItemsUI.Clear();

            _scDonation = 0;

            // Rebuilds the tiles from the reduced inventory, with the pending currency already
            // reset to 0.
            InitRelics();
            UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GUILD_CONTRIB_COMPLETE_BODY"),
                Localization.instance.Get("IDS_GUILD_CONTRIB_COMPLETE_TITLE"),
                MB_TYPE.MB_OK, null);
        }
        else
        {
            // A failure leaves the selection and the pending amount in place.
            String errorCode = Utils.GetCGSErrorCode(msg.response.payload);
            UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode, null);
        }
    }

    private void EnableSubmit(bool isEnabled)
    {
        if (isEnabled)
        {
            submitTotalBtn.GetComponent<UIImageButton>().isEnabled = true;
        }
        else
        {
            submitTotalBtn.GetComponent<UIImageButton>().isEnabled = false;
        }
    }

    private void EnableAddAllRelics(bool isEnabled)
    {
        if (isEnabled)
        {
            selectAllBtn.GetComponent<UIImageButton>().isEnabled = true;
        }
        else
        {
            selectAllBtn.GetComponent<UIImageButton>().isEnabled = false;
        }
    }

    /// <summary>
    /// Toggles the input component and swaps the normal and disabled backgrounds.
    /// </summary>
    private void EnableAddSC(bool isEnabled)
    {
        if (isEnabled)
        {
            SCDonateInput.enabled = true;
            scDonateBG.gameObject.SetActive(true);
            scDonateDisabledBG.gameObject.SetActive(false);
        }
        else
        {
            SCDonateInput.enabled = false;

            scDonateBG.gameObject.SetActive(false);
            scDonateDisabledBG.gameObject.SetActive(true);
        }
    }
}
