/*
 * Serializable per-level settings, including chests and enemy configuration, collected in a
 * ScriptableObject that finds levels by name. Every lookup scans _levels in list order and returns
 * data from the first entry whose _level exactly matches, or null when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChestInfo
{
	                
    public string                   _id;
	public string					_transformName;
	public int						_count;
	public string					_prefabPath;
};

[System.Serializable]
public class LevelData
{	
	public string					_level;
	public string					_sceneName;
	public string					_levelNameIDS;
	public string					_levelDescIDS;
	public string					_levelLoadingBGTexture;
	public int 						_requiredGS;
	public bool						_available = true;	
	public List<string>				_levelTips = new List<string>();	
	public LevelRegion 				_region;
	public CameraController.CameraMode	_cameraMode;
	public int						_triggerID;
	public int						_unlockLevel = 1;
	public int						_suggestLevel = 1;
	public string					_preLevel = string.Empty;
	public string					_preDifficultyLevel = string.Empty;
	public LevelEnemyConfig			_enemies;
	public string					_worldName;
	public string					_nextWorldName;
	public int						_missionId;
	public int						_timeOfMinScore = 200;
	public int						_timeOfMaxScore = 100;
	public ChestInfo[]				_chestInfos;
	public string					_largeChest;
	public string					_largeChestPrefab;
	public bool ignoreCVA;
	public LevelRegion GetRegion()
	{
		return _region;		
	}
}

public class LevelConfig : ScriptableObject
{
	public List<LevelData> _levels = new List<LevelData>();
	

	/// <summary>
	/// Returns null either when no level matches or when the matching level has no _enemies
	/// assigned.
	/// </summary>
	public LevelEnemyConfig GetEnemyConfig(string levelName)
	{
		foreach(LevelData data in _levels)
		{
			if(levelName == data._level)
			{
				return data._enemies;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns the texture name of the first matching level, or null when no level matches.
	/// </summary>
	public string GetLevelLoadingBGTexture(string levelName)
	{
		foreach (LevelData data in _levels)
		{
			if (levelName == data._level)
			{
				return data._levelLoadingBGTexture;
			}
		}
		return null;
	}
	
	/// <summary>
	/// When two entries share a _level name, the earlier entry always wins and the later one is
	/// never returned.
	/// </summary>
	public LevelData GetLevelData(string levelName)
	{
		foreach (LevelData data in _levels)
		{
			if (levelName == data._level)
			{
				return data;
			}
		}
		return null;
	}
}
