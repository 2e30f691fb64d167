/*
 * Loads each named prefab from asset bundles and instantiates a copy under the given parent.
 */
using UnityEngine;
using Zenmetor.AssetBundles;

public class DynamicAssetLoader : ScriptableObject
{
	public string[]					_assets;
	
	public void LoadAllAssets(Transform parent) 
	{
		foreach (string a in _assets)
		{
			GameObject prefab = AssetBundles.Load(a, typeof(GameObject)) as GameObject;
			// Names that don't load as a GameObject are skipped with no error.
			if (prefab != null)
			{
				GameObject go = GameObject.Instantiate(prefab) as GameObject;
				Transform trans = go.transform;
				// After parenting, the local transform is reset so the copy sits at the parent's
				// origin with unit scale.
				trans.parent = parent;
				trans.localScale = Vector3.one;
				trans.localRotation = Quaternion.identity;
				trans.localPosition = Vector3.zero;
			}
		}
	}
	
	
	
	
}
