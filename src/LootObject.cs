/*
 * A piece of loot lying in a level. _colors are the NGUI colour tags of the rarities (white,
 * green, blue, purple, gold) that item names are written in.
 */
using UnityEngine;

public class LootObject : MonoBehaviour
{
	public static readonly string[] _colors = new string[] { "[FFFFFF]", "[00FF00]", "[0080FF]", "[CC00FF]", "[FFCC00]" };
}
