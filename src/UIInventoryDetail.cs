/*
 * Fills the item detail panel for one ItemInventory and animates the fusion-level labels. Show
 * first sets the name and evolution stars, then splits on IsEquipment. For non-equipment it clears
 * the score, fusion and requirement fields, shows the description or the rune or vanity
 * attributes, and returns early. For equipment it fills the score against the item equipped in the
 * same part, plus fusion progress, level requirement, attributes, socketed rune and set info.
 * Update calls FadeEffect every frame, which alternates the fusion title and value with
 * _currentValue over an eight-second cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInventoryDetail : MonoBehaviour
{
    //folowing are component of Ui.
    public UILabel _name;   //name
    public UILabel _description; //desc
    public UILabel _description_rune;
    public UISprite _typeIcon;  //title
    public UISprite _scoreIcon;
    public UILabel _scoreValue; //score
    public UILabel _maxScoreValue; //score    
    public UILabel _fusionLevelValue;
    public UILabel _fusionLevelTitle;
    public UILabel _currentValue;
    public UISlider _progressBar;
    public UILabel _requireLevelValue; // require unlock level
    public UILabel _requireLevelValueOk; // show require unlock level if unlock
    /// <summary>
    /// Show clears all seven labels for non-equipment, so the array needs seven entries.
    /// </summary>
    public UILabel[] _attributes = new UILabel[7];
    /// <summary>
    /// Show reads the first three stars and uses the parent of the first to show or hide the whole
    /// row.
    /// </summary>
    public UISprite[] _stars;

    //show below requireLevel
    public GameObject _socket;
    public UITexture _runeIcon;
    public UILabel _runeAttribute;

    //show below _requireLevel if is from CS
    private bool _showRequireLevel;
    private UIInventoryItem _currentUIItem;
    private UIInventory _uiInventory; //parent
    public UIInventory UIInventory
    {
        set { _uiInventory = value; }
    }

	//similar to Diablo Item Set Display, show at the bottom of Attributes
    public GameObject setInfoGroup;
    public UILabel setInfoName;

    /// <summary>
    /// Indexed by the rarity level of a set's first item, so it needs an entry for every rarity
    /// value used.
    /// </summary>
    public Color[] _nameColor = new Color[5];

    /// <summary>
    /// Position in the eight-second fade cycle, advanced by FadeEffect and reset by Show.
    /// </summary>
    float _time;
    float _titleAlpha;
    float _currentValueAlpha;

    public void Update()
    {
        FadeEffect();
    }


    /// <summary>
    /// Across the cycle, the fusion title and value fade in from 0 to 1, hold until 3 and fade out
    /// by 4. Then _currentValue fades in by 5, holds until 7 and fades out by 8, so the two never
    /// show at once. For example, _time 3.5 gives title alpha 0.5, and _time 4.25 gives value alpha
    /// 0.25.
    /// </summary>
    public void FadeEffect()
    {
        _time += Time.deltaTime;
        if (_time > 8)
        {
            _time = 0;
        }
        if (_time >= 0 && _time < 1)
        {
            _titleAlpha = _time;
            _currentValueAlpha = 0;
        }
        else if (_time >= 1 && _time < 3)
        {
            _titleAlpha = 1;
            _currentValueAlpha = 0;
        }
        else if (_time >= 3 && _time < 4)
        {
            _titleAlpha = 4 - _time;
            _currentValueAlpha = 0;
        }
        else if (_time >= 4 && _time < 5)
        {
            _titleAlpha = 0;
            _currentValueAlpha = _time - 4;
        }
        else if (_time >= 5 && _time < 7)
        {
            _titleAlpha = 0;
            _currentValueAlpha = 1;
        }
        else if (_time >= 7 && _time < 8)
        {
            _titleAlpha = 0;
            _currentValueAlpha = 8 - _time;
        }

        _currentValue.alpha = _currentValueAlpha;
        _fusionLevelTitle.alpha = _titleAlpha;
        _fusionLevelValue.alpha = _titleAlpha;
    }

    public void Show(ItemInventory itemInventory)
    {
        //update fixed info
        ItemData itemData = itemInventory.ItemData;
        // When an active player exists, the name is resolved for that player's selected class.
        if (UITownPlayer._activePlayerInfo != null)
        {
            _name.text = Utils.GetRoleDependentString(itemData._nameIds, UITownPlayer._activePlayerInfo._selectedClass);
        }
        else
        {
            _name.text = Utils.GetRoleDependentString(itemData._nameIds);
        }

        _name.color = UIGlobalSettings.Instance.GetColorByEnum(itemInventory.DisplayRareLevel);
        
        
        // Stars are filled for evolvable items. Earned levels are gold, the next level is white
        // and pulsing if the item can still evolve, and the rest are background. With
        // _evolutionLevel 1 you get gold, pulsing white, then background.
        if (UIUtils.IsCanEvolution(itemData._type))
        {
            _stars[0].transform.parent.gameObject.SetActive(true);
            for (int i = 0; i < 3; i++)
            {
                // Tween, scale and colour are reset first so a star left pulsing by a previously
                // shown item stops.
                TweenAlpha tw = _stars[i].GetComponent<TweenAlpha>();
                if (tw != null)
                {
                    tw.enabled = false;
                }

                _stars[i].transform.localScale = new Vector3(25, 24, 1);
                _stars[i].color = Color.white;

                if (i < itemInventory._evolutionLevel)
                {
                    _stars[i].spriteName = "star_gold";
                }
                else if (i == itemInventory._evolutionLevel && itemInventory.IsCanEvolution())
                {
                    _stars[i].spriteName = "star_white";
                    _stars[i].transform.localScale = new Vector3(25, 24, 1);
                    if (tw != null)
                    {
                        tw.enabled = true;
                    }
                    
                }
                else
                {
                    _stars[i].spriteName = "star_bg";
                }
            }
        }
        else
        {
            _stars[0].transform.parent.gameObject.SetActive(false);
        }

        //update fixed when not equip       
        if (!itemInventory.IsEquipment())
        {
            _description.text = Localization.instance.Get(itemData._descriptionIds);
            if (_description_rune != null) _description_rune.text = Localization.instance.Get(itemData._descriptionIds);

            _typeIcon.gameObject.SetActive(false);
            _progressBar.gameObject.SetActive(false);
            _scoreIcon.gameObject.SetActive(false);
            _scoreValue.text = string.Empty;
            _maxScoreValue.text = string.Empty;
            _fusionLevelValue.text = string.Empty;
            _fusionLevelTitle.text = string.Empty;
            _currentValue.text = string.Empty;
            for (int i = 0; i < 7; ++i)
            {
                _attributes[i].text = string.Empty;
            } 
            _requireLevelValue.text = string.Empty;
            if (_requireLevelValueOk != null) _requireLevelValueOk.text = string.Empty;

            if (itemInventory.IsRune())
            {
                List<string> attributes = new List<string>();
                // AddRuneAttributeString fills the list, and only its first line is shown.
                ItemInventory.AddRuneAttributeString(attributes, itemInventory.ItemRuneData);
                _attributes[0].text = attributes[0];

                _description.gameObject.SetActive(false);
                if (_description_rune != null) _description_rune.gameObject.SetActive(true);
            }
            else if (itemInventory.IsMedallion())
            {
                _description.gameObject.SetActive(false);
                if (_description_rune != null) _description_rune.gameObject.SetActive(true);
            }
            else if (itemInventory.IsVanityOrPet())
            {
                List<string> attributes = itemInventory.GetCompareAttributeTextWithSelf();
                if(itemInventory.ItemData._pvpPower > 0)
                {
                    string pvpPowerString = itemInventory.GetPvpPowerText(); 
                    attributes.Add(pvpPowerString);
                }
                // The plain description is shown only when the vanity or pet item has no attribute
                // lines.
                _description.gameObject.SetActive(attributes.Count == 0);

                if(attributes.Count > 0){ UIUtils.DrawTextChangeLine(_attributes, attributes); }        

                if (_description_rune != null) _description_rune.gameObject.SetActive(false);
            }
            else
            {
                _description.gameObject.SetActive(true);
                if (_description_rune != null) _description_rune.gameObject.SetActive(false);
            }


            _socket.SetActive(false);
            _runeIcon.gameObject.SetActive(false);
            _runeAttribute.text = string.Empty;
            setInfoGroup.SetActive(false);
            _fusionLevelTitle.gameObject.SetActive(false);
            _fusionLevelValue.gameObject.SetActive(false);
            return;
        }

        //update fixed when equip
        _description.text = string.Empty;
        if (_description_rune != null) _description_rune.text = string.Empty;

        _typeIcon.gameObject.SetActive(true);
        _progressBar.gameObject.SetActive(true);
        _scoreIcon.gameObject.SetActive(true);

        //Set fusion level info
        //update dynamic
        UIFusion.UpdateFusionLevelInfo(itemInventory, _currentValue, _progressBar);
        UISprite sprite = _progressBar.foreground.GetComponent<UISprite>();
        // The progress foreground turns blue when the fusion level equals the item's fusion level
        // count.
        if (itemInventory._fusionLevel == DataManager.Instance.GetFusionLevelCount(itemInventory))
        {
            sprite.spriteName = "fusion_level_bg_blue";
        }
        else
        {
            sprite.spriteName = "fusion_level_2";
        }

        _typeIcon.spriteName = global::UIInventory.GetFilterTypeIconName(itemInventory);
        _typeIcon.MakePixelPerfect();

        // The score is compared with the item the current player has equipped in the same part.
        ItemInventory currentEquipedItem = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetCurrentEqupedItem(itemData._part);
        _scoreValue.text = itemInventory.GetCompareScoreWithSelfValue(currentEquipedItem) + itemInventory.GetRuneScoreString();
        _maxScoreValue.text = Localization.instance.Get("IDS_MAX")+":" + itemInventory.GetCompareMaxScoreWithSelfValue(currentEquipedItem) + itemInventory.GetRuneScoreString();
        _fusionLevelTitle.text = Localization.instance.Get("IDS_FUSION_LEVEL");
        _fusionLevelValue.text = itemInventory._fusionLevel.ToString() + "/" + DataManager.Instance.GetFusionLevelCount(itemInventory);

        _requireLevelValue.text = Localization.instance.Get("IDS_REQUIRE_LEVEL") + itemData._enableLevel.ToString();
        _showRequireLevel = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel < itemData._enableLevel;        
        // The generic requirement label is hidden. When _requireLevelValueOk is assigned, it shows
        // the requirement wrapped in [FF0000]...[-] colour markup if the player is below the
        // level.
        _requireLevelValue.gameObject.SetActive(false);// if not outfit unlock from sign item

        
        // Set optional requirelvl with level earned or not
        if (_requireLevelValueOk != null) //outfit unlock from outfit itself
        {
            string temp = Localization.instance.Get("IDS_REQUIRE_LEVEL") + itemData._enableLevel.ToString();

            if (_showRequireLevel)            
                temp = "[FF0000]" + temp + "[-]";
            
            _requireLevelValueOk.text = temp;
            _requireLevelValueOk.gameObject.SetActive(true);
        }
        _fusionLevelValue.gameObject.SetActive(true);
        _fusionLevelTitle.gameObject.SetActive(true);
        _progressBar.gameObject.SetActive(true);
        _currentValue.gameObject.SetActive(true);

        // Restarting at 1 starts the fade at the point where the fusion title is fully visible.
        _time = 1;

        List<string> attributes2 = itemInventory.GetCompareAttributeTextWithSelf();
        if (itemInventory.ItemData._pvpPower > 0)
        {
            string pvpPowerString = itemInventory.GetPvpPowerText();
            attributes2.Add(pvpPowerString);
        }
        UIUtils.DrawTextChangeLine(_attributes, attributes2);

        //update dynamic
        UIUtils.RefreshRune(itemInventory, _socket, _runeIcon, null);
        // A _socketState of 2 shows the socketed rune's attributes, 1 shows the no-rune text, and
        // any other value shows nothing.
        if (itemInventory._socketState == 2)
            _runeAttribute.text = itemInventory.GetRuneAttributeString();
        else if (itemInventory._socketState == 1)
            _runeAttribute.text = Localization.instance.Get("IDS_DES_ITEM_DETAIL_NO_RUNE");
        else
            _runeAttribute.text = string.Empty;

        // The set name takes the colour of its first item's rarity. The equipped count is appended
        // only when it reaches the set's minimum. For example, 2 equipped with a minimum of 2
        // gives "Name:(2)", while a minimum of 3 gives just "Name".
        ItemSet set = DataManager.Instance.ItemSetsData.GetSetByItemId(itemData._id);
        if (set != null)
        {
            setInfoGroup.SetActive(true);
            ItemData title = DataManager.Instance.ItemDataManager.GetItemData(set._itemsIDs[0]);
            Color setNameColor = _nameColor[(int)title._rareLevel];
            int numOwnItemSet = DataManager.Instance.ItemSetsData.GetNumOfEquippedSetItems(itemData._id);
            int minNumSet = DataManager.Instance.ItemSetsData.getMinSetNumByItemId(itemData._id);
            string formatText = numOwnItemSet >= minNumSet ? "{0}:({1})" : "{0}";
            setInfoName.text = string.Format(formatText, Localization.instance.Get(set.setName), numOwnItemSet);
            setInfoName.color = setNameColor;
        }
        else
        {
            setInfoGroup.SetActive(false);
        }
    }
}
