/*
 * Turns server wave data into wave and enemy objects. The data arrives as nested ArrayLists of
 * doubles, strings and Hashtables. Each ReadFrom reads fields by position with a running index.
 * EndlessWave calls the base reader first and carries on from the index it returns, so the field
 * order must match the server's layout exactly. Enemies are stored both by id and in read order,
 * so a spawn sequence can point to them by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class BasicWave
{
	/// <summary>
	/// Keyed by _enemyId; Dictionary.Add throws if one wave repeats an id.
	/// </summary>
	protected Dictionary<string, EndlessEnemy> _enemiesById = new Dictionary<string, EndlessEnemy>();
	/// <summary>
	/// Enemies in read order; EndlessWave's sequence entries are positions in this list.
	/// </summary>
	protected List<EndlessEnemy> _enemiesByIndex = new List<EndlessEnemy>();
	public int waveIndex = 0;
	public int finishTime = 0;
	/// <summary>
	/// beginIndex and endIndex are set by EndlessLevel.InitWaveEnemyIndex to the running enemy
	/// count before and after this wave.
	/// </summary>
	public int beginIndex = 0;
	public int endIndex = 0;
	public int successKillCount = 0;
	
	public IEnumerable<EndlessEnemy> enemys
	{
		get 
		{
			return _enemiesById.Values;
		}
	}
	
	public EndlessEnemy GetEnemy(string enemyId)
	{
		EndlessEnemy enemy = null;
		if (_enemiesById.TryGetValue(enemyId, out enemy))
			return enemy;
		return null;
	}

	public virtual int ReadFrom (object obj)
	{
		// Numbers arrive as doubles and are cast to int, which drops any fraction.
		ArrayList items = (ArrayList)obj;
		int i = 0;
		this.waveIndex = (int)(double)items[i++];
		this.finishTime = (int)(double)items[i++];
		
		_enemiesById.Clear();
		ArrayList enemies = (ArrayList)items[i++];
		foreach (var a in enemies)
		{
			EndlessEnemy enemy = new EndlessEnemy();
			enemy.ReadFrom(a);
			_enemiesById.Add(enemy._enemyId, enemy);
			this._enemiesByIndex.Add(enemy);
		}
		this.successKillCount = (int)(double)items[i++];
		// Returns the index after the last field read, so a subclass continues from there.
		return i;
	}
}

/// <summary>
/// 当前无尽关卡中的一波，附带从服务器读入的怪物数据
/// </summary>
public class EndlessWave : BasicWave
{
	private List<int> _sequence = new List<int>();
	public int vp = 0;
	public int maxSimultaneousEnemies = 0;
	
	/// <summary>
	/// Gets a value indicating whether this wave is sequenced.
	/// </summary>
	/// <returns><c>true</c> if this instance is sequenced; otherwise, <c>false</c>.</returns>
	public bool isSequenced 
	{
		get
		{
			return _sequence != null && _sequence.Count > 0;
		}
	}
	
	/// <summary>
	/// Gets the length of the sequence.
	/// </summary>
	/// <returns>The sequence length.</returns>
	public int sequenceLength
	{
		get
		{
			return _sequence.Count;
		}
	}
	
	/// <summary>
	/// Gets the sequenced enemy.
	/// </summary>
	/// <returns>The sequenced enemy.</returns>
	/// <param name="idx">Index.</param>
	public EndlessEnemy GetSequencedEnemy(int idx)
	{
		// Each sequence value is a position in _enemiesByIndex; a value out of range throws.
		int id = _sequence[idx];
		return _enemiesByIndex[id];
	}

	public override int ReadFrom (object obj)
	{	
		// The base fields come first, then vp, then the simultaneous-enemy limit, then the
		// sequence, in that order.
		int i = base.ReadFrom (obj);
		ArrayList items = (ArrayList)obj;
		this.vp = (int)(double)items[i++];
		this.maxSimultaneousEnemies = (int)(double)items[i++];
		
		_sequence.Clear();
		ArrayList sequence = (ArrayList)items[i++];
		foreach(var a in sequence)
		{
			_sequence.Add((int)(double)a);
		}
		return i;
	}
}

public class EndlessEnemy
{
	public string _enemyId;
	public int _count;
	public int _lootXp;
	public int _lootVp;
	public List<float> _attributes = new List<float>();
	public List<List<LootObjData>> _lootItemsList = new List<List<LootObjData>>();
	public float eventDamageFactor = 1f;

	public void ReadFrom (object obj)
	{
		ArrayList items = (ArrayList)obj;
		int i = 0;
		this._enemyId = (string)items[i++];
		this._count = (int)(double)items[i++];
		this._lootXp = (int)(double)items[i++];
		this._lootVp = (int)(double)items[i++];
		
		_attributes.Clear();
		ArrayList attrs = (ArrayList)items[i++];
		foreach (var a in attrs)
		{
			float v = (float)(double)a;
			_attributes.Add(v);
		}
		
		_lootItemsList.Clear();
		ArrayList lootItems = (ArrayList)items[i++];
		foreach (var a in lootItems)
		{
			// Each loot entry is a Hashtable from loot id to count and becomes one list.
			// EndlessLevel.ReadEnemyDataFromWave later uses up one list per spawned enemy.
			Hashtable item = (Hashtable)a;
			List<LootObjData> itemList = new List<LootObjData>();
			foreach (var lootItemID in item.Keys)
			{
				LootObjData lootObjData = new LootObjData();
				lootObjData._lootId = (string)lootItemID;
				lootObjData._lootCount = (int)(double)item[lootItemID];
				itemList.Add(lootObjData);
			}
			_lootItemsList.Add(itemList);
		}
        // This trailing field is optional; when it is absent, eventDamageFactor keeps its default
        // of 1.
        if (i < items.Count)
        {
            eventDamageFactor = (float)(double)items[i++];
        }
	}
}

public enum EndlessWaveState
{
	Idle,
	Send,
}
