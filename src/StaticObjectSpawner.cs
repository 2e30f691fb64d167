/*
 * Marks where a static level object (a crate, a jar, a chest) stands; at level start it puts the
 * object there and LevelManager keeps it for the level.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticObjectSpawner : MonoBehaviour
{
	public GameObject _normalPrefab;

	public void InstantiateNormalPrefab()
	{
		GameObject obj = (GameObject)Instantiate(_normalPrefab, transform.position, transform.rotation);
		obj.transform.parent = transform.parent;
		LevelManager.Singleton.AddStaticObjects(obj);
	}
}

/// <summary>
/// The loot a static object gives when broken; its list is set up when the hero comes in.
/// </summary>
public class StaticObjectLoot : MonoBehaviour
{
	public List<LootObjData> _lootItems = new List<LootObjData>();
	private List<LootObjData> _lootDataList;

	public void InitLootDataList()
	{
		_lootDataList = new List<LootObjData>(_lootItems);
		LootManager.Instance.PrepareLootPrefabs(_lootDataList);
	}
}
