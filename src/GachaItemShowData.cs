/*
 * What one prize slot of the gacha preview shows: the item (or a mystery of some rarity), its
 * texture, its best score, and how it compares with what is equipped on its part.
 */
using UnityEngine;

public class GachaItemShowData
{
	public Texture _tex;
	public ItemData _item;
	public int _max;
	public bool _isQuestion;
	public int _unknownItemRarity;
	public bool _isHit;
	public int _compareMax;
	public int _compareScore;
}
