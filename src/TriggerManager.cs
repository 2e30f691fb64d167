/*
 * The spawn layout of a level scene: where the heroes are born, where new characters appear, the
 * points jumping enemies leap to, and the spawn triggers (BornPoint children, named as the level's
 * enemy config names them). A level scene holds one; it lays itself out from the level's layout
 * file, Levels/<scene>, with the trigger set ActivedTriggerManager (the level's trigger id) when the
 * file has several. Its points and triggers come from that file, not from a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Utils;

public class TriggerManager : MonoBehaviour
{
	public static int ActivedTriggerManager;
	private static TriggerManager _singleton;

	[System.NonSerialized] public Transform SpawnPoint;
	public Vector3 _player1BornPoint;
	public Vector3 _player2BornPoint;
	public Vector3 _player3BornPoint;
	public Vector3 _player4BornPoint;
	public float _player1RotationY;
	public float _player2RotationY;
	public float _player3RotationY;
	public float _player4RotationY;
	[System.NonSerialized] public Transform[] _jumpPoint = new Transform[0];
	[System.NonSerialized] public BornPoint _beginningBornPoint;

	public static TriggerManager Singleton
	{
		get { return _singleton; }
	}

	void Awake()
	{
		_singleton = this;
		TextAsset layout = Resources.Load("Levels/" + Application.loadedLevelName, typeof(TextAsset)) as TextAsset;
		if (layout != null)
		{
			Build((Hashtable)EW3Json.jsonDecode(layout.text));
		}
	}

	void OnDestroy()
	{
		if (_singleton == this)
		{
			_singleton = null;
		}
	}

	static Vector3 ReadPoint(object value)
	{
		ArrayList xyz = (ArrayList)value;
		return new Vector3(System.Convert.ToSingle(xyz[0]), System.Convert.ToSingle(xyz[1]), System.Convert.ToSingle(xyz[2]));
	}

	static Transform NewPoint(string name, Vector3 position, Transform parent)
	{
		GameObject point = new GameObject(name);
		point.transform.parent = parent;
		point.transform.position = position;
		return point.transform;
	}

	/// <summary>
	/// Lays the level out (the points at the scene's root, the triggers under this object): {heroBornPoint, heroRotationY, spawnPoint, jumpPoints, triggerSets:
	/// [[{name, position, radius, spots, next, final}]]}. The first trigger of the set begins it.
	/// </summary>
	void Build(Hashtable layout)
	{
		_player1BornPoint = _player2BornPoint = _player3BornPoint = _player4BornPoint = ReadPoint(layout["heroBornPoint"]);
		_player1RotationY = _player2RotationY = _player3RotationY = _player4RotationY = System.Convert.ToSingle(layout["heroRotationY"]);
		SpawnPoint = NewPoint("SpawnPoint", ReadPoint(layout["spawnPoint"]), null);
		ArrayList jumpPoints = (ArrayList)layout["jumpPoints"];
		_jumpPoint = new Transform[jumpPoints.Count];
		for (int i = 0; i < jumpPoints.Count; i++)
		{
			_jumpPoint[i] = NewPoint("JumpPoint" + i, ReadPoint(jumpPoints[i]), null);
		}
		ArrayList sets = (ArrayList)layout["triggerSets"];
		ArrayList triggers = (ArrayList)sets[ActivedTriggerManager < sets.Count ? ActivedTriggerManager : 0];
		Dictionary<string, BornPoint> byName = new Dictionary<string, BornPoint>();
		foreach (Hashtable trigger in triggers)
		{
			Transform point = NewPoint((string)trigger["name"], ReadPoint(trigger["position"]), transform);
			BornPoint bornPoint = point.gameObject.AddComponent<BornPoint>();
			bornPoint._activeRadius = System.Convert.ToSingle(trigger["radius"]);
			bornPoint._isFinalTrigger = trigger["final"] != null && (bool)trigger["final"];
			foreach (object spot in (ArrayList)trigger["spots"])
			{
				GameObject spotObject = new GameObject("EnemySpot");
				spotObject.transform.parent = point;
				spotObject.transform.position = ReadPoint(spot);
				spotObject.AddComponent<EnemySpot>().needHPBar = true;
			}
			byName[point.name] = bornPoint;
			if (_beginningBornPoint == null)
			{
				_beginningBornPoint = bornPoint;
			}
		}
		foreach (Hashtable trigger in triggers)
		{
			if (trigger["next"] != null)
			{
				foreach (string next in (ArrayList)trigger["next"])
				{
					byName[(string)trigger["name"]]._nextTriggers.Add(byName[next]);
				}
			}
		}
	}

	/// <summary>
	/// Gives each spawn trigger its range of the level's enemies.
	/// </summary>
	public void InitTriggerIndexRange()
	{
		foreach (BornPoint bornPoint in GetComponentsInChildren<BornPoint>())
		{
			int start;
			int end;
			LevelManager.Singleton.GetIndexRangeByTrigger(bornPoint.name, out start, out end);
			bornPoint.StartEnemyIndex = start;
			bornPoint.EndEnemyIndex = end;
		}
	}
}
