/*
 * Combat data of one character kind: hit points, the damage and resist of each element, critical
 * values, loot and the bonuses heroes carry from their gear. AcDataList is the table of all kinds,
 * found by id; a spawned character works on a copy, so the table is never changed by a battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.RuntimeDataProtection;

[Serializable]
public class AcData
{
	public string _id;
	public int _eliteType;
	public int _hitPoint;
	public float _speed = 4f;
	public float _attackRange = 2f;
	public float _physicalDamage;
	public float _physicalResist;
	public float _iceDamage;
	public float _iceResist;
	public float _thunderDamage;
	public float _thunderResist;
	public float _fireDamage;
	public float _fireResist;
	public float _poisonDamage;
	public float _poisonResist;
	public float _critRate;
	public float _critDamage;
	public float _exp_add;
	public float _sc_add;
	public float _item_find;
	public float _reduce_energy;
	public int _thresholdMax;
	public int _hardness;
	public int _lootXp;
	public int _lootVp;
	public float eventDamageFactor = 1f;
	public float[] BufferData = new float[1];
	public List<LootObjData> _lootItems = new List<LootObjData>();
	public List<EWPlayerInfo.EquipmentIdx> _equipIds = new List<EWPlayerInfo.EquipmentIdx>();

	[NonSerialized] public string _pathName = string.Empty;
	[NonSerialized] public BornPoint.EnemyType _type = BornPoint.EnemyType.Normal;

	private Encrypted<int> _hitPointEncrypted;
	private Encrypted<int> _lootXpEncrypted;

	/// <summary>
	/// Moves the values cheats look for into encrypted memory; HitPoint and LootXp read them there.
	/// </summary>
	public void Encrypt()
	{
		_hitPointEncrypted = _hitPoint;
		_lootXpEncrypted = _lootXp;
	}

	public int HitPoint
	{
		get { return _hitPointEncrypted; }
		set { _hitPoint = value; _hitPointEncrypted = value; }
	}

	public int TotalHp
	{
		get { return HitPoint; }
	}

	public int LootXp
	{
		get { return _lootXpEncrypted; }
		set { _lootXp = value; _lootXpEncrypted = value; }
	}

	/// <summary>
	/// Damage by element, in This_ATTACK_TYPE order (the order of AttackInfo._attackPoints).
	/// </summary>
	public float[] GetAttackPoints()
	{
		return new float[] { _physicalDamage, _iceDamage, _thunderDamage, _fireDamage, _poisonDamage };
	}

	/// <summary>
	/// Resist by element, in This_DEFENCE_TYPE order.
	/// </summary>
	public float[] GetResists()
	{
		return new float[] { _physicalResist, _iceResist, _thunderResist, _fireResist, _poisonResist };
	}

	public AcData Clone()
	{
		AcData copy = (AcData)MemberwiseClone();
		copy.BufferData = (float[])BufferData.Clone();
		copy._lootItems = new List<LootObjData>(_lootItems);
		copy.Encrypt();
		return copy;
	}
}

public class AcDataList : ScriptableObject
{
	public List<AcData> _dataList = new List<AcData>();

	public AcData Find(string id)
	{
		return _dataList.Find(delegate(AcData d) { return d._id == id; });
	}
}

[Serializable]
public class LootObjData
{
	public string _lootId;
	public int _lootCount;
}
