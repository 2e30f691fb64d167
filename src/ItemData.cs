/*
 * Static data for one equipment item: identity, class and part, quality and rarity, per-class icon
 * and instance paths, up to three fixed attribute ranges, random main-attribute settings, and
 * sale, experience and effect numbers. The two path methods map a role number to the matching
 * per-class string, using the same numbering noted on _class.
 */
using UnityEngine;

[System.Serializable]
public class ItemData {
	public string _id;						//Item Id按照规则生成唯一Id
	public ItemType	_type;					//Item Type
	public int _enableLevel;				//Available from Level L装备枷锁等级，和det无关
	public int _class;						//Mage 0, Warrior 1, Monk 2, Rouge 3
	public PART	_part;						//Item Part
	public int _level;						//Quality Level (sperate from the upgradable level)品质等级，和det无关
	public string	_nameIds;				//Item Name Ids 
	public string _descriptionIds;			//Item Description Ids
	public int _maskColor;					//Mask Color
	public int _rareLevel;					//Item Rare Level (conflict with class Rarity of GUIItemManager)
	public int _lootScore;					//Item Look Score, Use float for the future
	
	//icon types
	public string _iconMage;				//for mage
	public string _iconWarrior;				//for warrior
	public string _iconMonk;				//for monk
	public string _instanceMage;			//for mage
	public string _instanceWarrior;			//for warrior
	public string _instanceMonk;			//for monk
	
	public string	_maskPath;				//Item Icon Mask Path
	public bool	fixedAttr;					//是否是品质装备
	public bool _isRandomAttr;				//Is the attributes random generate? (Have to be true if it is magic item)
	public bool _isLoot;					//Is this item an loot

	//Fixed Part
	public string _attrId0;					//Bonus 0 Att Name  (can be "None")
	public float _attrMin0;					//Bonus 0 Att Value
	public float _attrMax0;					//Bonus 0 Att Value
	public string _attrId1;					//Bonus 1 Att Name  (can be "None")
	public float _attrMin1;					//Bonus 1 Att Value
	public float _attrMax1;					//Bonus 1 Att Value
	public string _attrId2;					//Bonus 2 Att Name  (can be "None")
	public float _attrMin2;					//Bonus 2 Att Value
	public float _attrMax2;					//Bonus 2 Att Value
	public int _equipmentScore;				//Item score (Hit Point Score)

	//Random Part
	public EW_HIT_PARAMS _mainType;			//The main type of the item
	public float _mainPercentMin;			//The minmum percent of the attribute
	public float _mainPercentMax;			//The maxmum percent of the attribute

	//Item Numerics
	public float	_sellFactor;			//How much is the resell value, 售卖价格，没用
	public float	_defaultXp;				//Default Xp Value 装备被合成之后增加给角色的经验，根据合成的装备品质计算得来，然后乘以本值，得到实际经验值
	public float	_effect1;				//饰品数值始化比例，在gv Table中可以修改和平衡
	public float _effect2;
	public float _effect3;

	//key for kontagent logging
	public string _kontagentId;
	
	//pvp power
	public float _pvpPower;
	
	//icon types switcher
	public string GetIconPath(int role){
		// Role 1 gives the warrior icon and role 2 the monk icon. Any other value, including 3 and
		// out-of-range numbers such as -1 or 7, falls back to the mage icon, so rogues show the
		// mage icon.
		string iconType = _iconMage;
		switch (role) {
			case 1:	//warrior
				iconType = _iconWarrior;
				break;
			case 2:	//monk
				iconType = _iconMonk;
				break;
			default:	//0-mage, 3-rouge
				iconType = _iconMage;
				break;
		}
		return iconType;
	}
	
	//instance types switcher
	public string GetInstancePath(int role){
		// Uses the same mapping as GetIconPath: 1 picks the warrior instance, 2 the monk instance,
		// and any other value the mage instance.
		string instanceType = _instanceMage;
		switch (role) {
			case 1:	//warrior
				instanceType = _instanceWarrior;
				break;
			case 2:	//monk
				instanceType = _instanceMonk;
				break;
			default:	//0-mage, 3-rouge
				instanceType = _instanceMage;
				break;
		}
		return instanceType;
	}
}
