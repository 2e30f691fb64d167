/*
 * In Awake, spawns a child prefab for every entry whose qualityLevel is at or below the device
 * level, then removes itself, so spawning happens once per object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Zenmetor.AssetBundles;

public class QualityDependentSpawner : MonoBehaviour {

	[Serializable]
	public class QualitySpawnInfo {
		public int 		qualityLevel;
		public string 	prefabName;
		public GameObject prefabRef;
	}

	public List<QualitySpawnInfo> 	_spawnInfos = new List<QualitySpawnInfo>();


	public QualityDependentSpawner() {
	}
	
	void Awake () {
		int deviceLevel = GameSettings.Instance.LODSettings.GetDeviceLevel();
		for(int i = 0; i < _spawnInfos.Count; i++ )
		{
			if( _spawnInfos[i].qualityLevel <= deviceLevel )
			{
				SpawnObject( _spawnInfos[i] );
			}
		}
		Destroy(this);
	}

	void SpawnObject( QualitySpawnInfo info ) {
		// An assigned prefabRef wins over loading prefabName from asset bundles; an entry that
		// yields no prefab is skipped silently.
		GameObject prefab = info.prefabRef != null ? info.prefabRef : AssetBundles.Load( info.prefabName ) as GameObject;
		if (prefab == null) {
			return;
		}

		GameObject go = Instantiate (prefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
	}
}
