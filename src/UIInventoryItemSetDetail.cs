/*
 * Fills a set-detail panel for the set the given item belongs to. It shows the localized set name,
 * every piece the current role can wear with equipped pieces coloured by rarity, and each set
 * bonus, which is wrapped in disabledColor when too few pieces are worn.
 */
using UnityEngine;

public class UIInventoryItemSetDetail : MonoBehaviour 
{
	public UILabel _name;
	public UILabel _details;
	
	private string disabledColor = "aaaaaa";
	
	private UIInventoryItem _currentUIItem;

    private UIInventory _uiInventory;

	public UIInventory UIInventory
	{
		set
		{
			_uiInventory = value;
		}
	}
	
	public void Show(ItemInventory itemInventory)
	{
        ItemData itemData = itemInventory.ItemData;
		ItemSet itemSet = DataManager.Instance.ItemSetsData.GetSetByItemId(itemData._id);
		this._name.text = Localization.instance.Get(itemSet.setName);

        // The set name takes the colour of the rarity of the set's first listed piece. Without a
        // UIInventory the colour is inlined as a prefix code closed by [-].
        ItemData setItemData = DataManager.Instance.ItemDataManager.GetItemData(itemSet._itemsIDs[0]);
        if (_uiInventory != null)
        {
            Color rareColor = _uiInventory.GetRareColor(setItemData._rareLevel);
            this._name.color = rareColor;
        }
        else
        {
            this._name.text = string.Format("{0}{1}[-]", LootObject._colors[setItemData._rareLevel], _name.text);
        }

		string str = string.Empty;
		
		foreach (string id in itemSet._itemsIDs)
		{
			ItemData currentItemData = DataManager.Instance.ItemDataManager.GetItemData(id);
			// Pieces of other roles are left out, while class 9 pieces are listed for every role.
			if(currentItemData._class == PlayerInfoManager.Singleton.AccountProfile._curRole  || currentItemData._class == 9)
            {
                bool isEquipped = false;
				foreach(ItemInventory item in PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._playerInventory._inventory)
				{
					if(item._itemDataId == currentItemData._id && item.IsEquiped())
					{
                        isEquipped = true;
						break;
                    }
				}

				string color = disabledColor;
                if (_uiInventory != null)
                {
                    Color rareColor = _uiInventory.GetRareColor(currentItemData._rareLevel);
                    if (isEquipped)
                    {
                        Color32 rareColor32 = rareColor;
                        // Converts the rarity colour to NGUI's RRGGBB tag, e.g. Color32 (255, 128,
                        // 0) gives "FF8000". Unequipped pieces keep disabledColor.
                        color = rareColor32.r.ToString("X2") + rareColor32.g.ToString("X2") + rareColor32.b.ToString("X2");
                    }
                    str += string.Format("[{0}]{1}[-]", color, Utils.GetRoleDependentString(currentItemData._nameIds));
                }
                else
                {
                    // Without a UIInventory every piece takes the colour of the set's first piece,
                    // whether it is equipped or not.
                    color = LootObject._colors[setItemData._rareLevel];
                    str += string.Format("{0}{1}[-]", color, Utils.GetRoleDependentString(currentItemData._nameIds));
                }

				str += "\n";
            }
		}
		
		str += "\n";
		
		int numOfEuippedSetItem = DataManager.Instance.ItemSetsData.GetNumOfEquippedSetItems(itemData._id);
		
		foreach(ItemSetBonus bonus in itemSet._bonuses)
		{
			// A bonus is active once the equipped count reaches bonusReq. With 3 pieces worn, a
			// bonus needing 2 shows plainly and a bonus needing 4 is wrapped in disabledColor.
			if(numOfEuippedSetItem >= bonus.bonusReq)
			{
				str += FormBonusText(bonus, false);
			}
			else
			{
				
				str +=  string.Format("[{0}]{1}[-]", disabledColor, FormBonusText(bonus, false));
			}
			
			str += "\n";
		}
		
		this._details.text = str;
	}
	
	private string FormBonusText(ItemSetBonus bonus, bool isEquipped)
	{
		string bonusText = string.Format("({0}) {1}\n", bonus.bonusReq, Localization.instance.Get("IDS_ITEMSET_SET"));

		// bonusName must match an EW_HIT_PARAMS name exactly, because Enum.Parse throws
		// ArgumentException otherwise.
		EW_HIT_PARAMS param = (EW_HIT_PARAMS)System.Enum.Parse(typeof(EW_HIT_PARAMS), bonus.bonusName);
		string attributeText = ItemInventory.GetAttributeTextWithTitleNumsFirst(param, bonus.bonusMin);
		
		bonusText += string.Format("     +{0}\n", attributeText);
		bonusText += string.Format("     +{0} {1}\n", bonus.bonusGS, Localization.instance.Get("IDS_ITEMSET_GS"));
		
		return bonusText;
	}
}
