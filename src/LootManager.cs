/*
 * Loot in a battle. Loot models are pictures only, so nothing is loaded ahead and a drop is picked
 * up where it falls: it goes straight into the battle's loot (BattleSummary).
 */
using System.Collections.Generic;
using UnityEngine;

public class LootManager
{
	private static LootManager _instance;

	public static LootManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LootManager();
			}
			return _instance;
		}
	}

	public void PrepareLootPrefabs(List<LootObjData> lootItems)
	{
	}

	public void DropLoot(List<LootObjData> lootItems, Vector3 position)
	{
		foreach (LootObjData loot in lootItems)
		{
			BattleSummary.Instance.AddLoot(loot._lootId, loot._lootCount);
		}
	}
}
