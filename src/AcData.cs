/*
 * Combat data of one character kind (a hero class or an enemy): damage and resistance per
 * element, hit points, critical hits, bonuses, speed and what it drops. Hit points are held
 * encrypted in memory (Encrypt moves the shipped value in); BufferData carries extra values
 * such as PvP power.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LootObjData
{
	public string _lootId;
	public int _lootCount;
}

[System.Serializable]
public class AcData
{
	public string _id;
	public int _eliteType;
	public float _physicalDamage;
	public float _iceDamage;
	public float _thunderDamage;
	public float _fireDamage;
	public float _poisonDamage;
	public float _physicalResist;
	public float _iceResist;
	public float _thunderResist;
	public float _fireResist;
	public float _poisonResist;
	public int _hitPoint;
	public float _critRate;
	public float _critDamage;
	public float _exp_add;
	public float _sc_add;
	public float _item_find;
	public float _reduce_energy;
	public float _speed;
	public int _thresholdMax;
	public int _lootXp;
	public int _lootVp;
	public float eventDamageFactor = 1f;
	public List<LootObjData> _lootItems = new List<LootObjData>();
	public List<EWPlayerInfo.EquipmentIdx> _equipments = new List<EWPlayerInfo.EquipmentIdx>();
	public float[] BufferData = new float[1];

	Encrypted<int> _encryptedHitPoint;

	public int HitPoint
	{
		get { return _encryptedHitPoint; }
		set { _encryptedHitPoint = value; }
	}

	public int LootXp
	{
		get { return _lootXp; }
		set { _lootXp = value; }
	}

	public void Encrypt()
	{
		HitPoint = _hitPoint;
	}
}

public class AcDataList : ScriptableObject
{
	public List<AcData> _dataList = new List<AcData>();

	public AcData Find(string id)
	{
		foreach (AcData data in _dataList)
		{
			if (data._id == id)
			{
				return data;
			}
		}
		return null;
	}
}
