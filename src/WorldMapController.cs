/*
 * The world map of the town: made when the player goes to battle from the town hub (its region
 * focused) and destroyed when a level is entered. LevelName and DifficultyLevel hold the level
 * chosen on it (OnSelectLevel, the map's level buttons).
 */
using UnityEngine;

public class WorldMapController : MonoBehaviour
{
	public static string LevelName = string.Empty;
	public static int DifficultyLevel = 0;

	private WorldMapInstance _worldMap;

	private static WorldMapController _instance = null;
	public static WorldMapController Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void CreateWorldMap(int region)
	{
		if (_worldMap == null)
		{
			_worldMap = new GameObject("WorldMap").AddComponent<WorldMapInstance>();
			_worldMap.transform.parent = transform;
		}
		_worldMap._region = region;
		_worldMap.gameObject.SetActive(true);
	}

	/// <summary>
	/// A level tapped on the map: once its content is in, the level's entry screen opens for it at the profile's difficulty.
	/// </summary>
	public void OnSelectLevel(string levelName)
	{
		if (LevelManager.Singleton.CheckDownloadAndEnterLevel(levelName, PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile._difficultyLevel))
		{
			UIManager.Instance.OpenUI("EnterLevel");
		}
	}

	public void DestroyWorldMap()
	{
		if (_worldMap != null)
		{
			Destroy(_worldMap.gameObject);
			_worldMap = null;
		}
	}
}
