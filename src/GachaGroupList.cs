/*
 * Gacha tables: a group list asset holds loot groups, each a list of item ids with weights and
 * counts. GachaItem describes one draw option with its single-draw and ten-draw prices, level
 * limits, rarity range, promotion window and group ids. GachaGroupLoot pairs a group id with a
 * weight and a hit flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaGroupList : ScriptableObject {
	public List<GachaGroup>	_dataList	=	new List<GachaGroup>();
}

[System.Serializable]
public class GachaLoot {
	public string _itemId;
	/// <summary>
	/// Stored as a plain integer; nothing here normalises the weights across a group's loot.
	/// </summary>
	public int _weight;
	public int _count;
}

[System.Serializable]
public class GachaGroup {
	public string _groupId;
	public List<GachaLoot>	_lootList	=	new List<GachaLoot>();
}

[System.Serializable]
public class GachaGroupLoot {
	public string _groupId;
	public int _weight;
	public bool	_hit;
}


[System.Serializable]
public class GachaItem{
	public string _id;
	public string _nameIds;
	public string _description;
	public string _iconName;
	public bool _isVisible;
	public bool  _show_banner;
	public string _banner_path;
	
	public int _limitMinLevel;
	public int _limitMaxLevel;
	
	public int _cost_1_sc;
	public int _cost_1_hc;
	public string _cost_1_itemId;
	public int _cost_1_itemCount;
	public int _1st_cost_1_hc;
	
	public int _cost_10_sc;
	public int _cost_10_hc;
	public string _cost_10_itemId;
	public int _cost_10_itemCount;
	public int _1st_cost_10_hc;
		
	public string _chase_group;
	
	public bool _random_hit;
	public int _min_rarity;
	public int _max_rarity;

 	public string _hit_group;

	public bool _isHCToken;
	public int _cost_10_hc_discount;
	public int _cost_1_hc_discount;
	
	public string _cost_itemIcon;

	public string _kontagentId;
	
	//daily discount
	public bool _isDailyDiscount;
	
	//promotion
	public bool _isPromotion;
	/// <summary>
	/// Promotion bounds are kept as raw strings; nothing here parses or checks them.
	/// </summary>
	public string _PromotionStart;
	public string _PromotionEnd;
	
	public string _gachaType;
	public string _gachaTab;
	
	public int _guildLevel;
	//no token info other than button to gachacheckingdialog
	public string _noTokenInfo;
}
