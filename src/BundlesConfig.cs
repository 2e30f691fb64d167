/*
 * Maps world names to the asset bundles each world uses, stored as a ScriptableObject asset; a
 * lookup scans the _worlds array in order.
 */
using UnityEngine;

[System.Serializable]
public class WorldBundlesData
{
	public string					_worldName;
	public string[]					_bundles;	
	public string					_downloadTipsIDS;
	public bool						_downloadInLaunch = true;
}

public class BundlesConfig : ScriptableObject
{
	public WorldBundlesData[] _worlds;
	
	/// <summary>
	/// Returns the first entry whose _worldName exactly equals world_name, or null when none
	/// matches.
	/// </summary>
	public WorldBundlesData GetBundlesByWorld(string world_name)
	{
		foreach (WorldBundlesData b in _worlds)
		{
			if (world_name == b._worldName)
				return b;
		}
		return null;
	}
}
