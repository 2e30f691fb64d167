/*
 * Loot drops' rarity colours, as the NGUI colour tags that start an item's name text.
 */
using UnityEngine;

public class LootObject : MonoBehaviour
{
	public static string[] _colors = new string[] { "[FFFFFF]", "[1EFF00]", "[0070DD]", "[A335EE]", "[FF8000]" };
}
