/*
 * Makes the characters of a level. A hero ("mage0", "warrior0", "monk0") takes its combat data
 * from the local player's stats and its AI from the player's input; an enemy takes a copy of its
 * row of the AcData table (DataManager) and an AINormalWarrior. New characters start at BornPoint.
 */
using UnityEngine;

public class CharacterFactory
{
	private static CharacterFactory _singleton;
	public Transform BornPoint;

	public static CharacterFactory Singleton
	{
		get
		{
			if (_singleton == null)
			{
				_singleton = new CharacterFactory();
			}
			return _singleton;
		}
	}

	public GameObject CreateCharacter(string label, string ownerId, bool isHero)
	{
		GameObject character = new GameObject(label);
		if (BornPoint != null)
		{
			character.transform.position = BornPoint.position;
		}
		AvatarController avatar = character.AddComponent<AvatarController>();
		AcData data;
		if (isHero)
		{
			int role = label.StartsWith("mage") ? (int)EnumRole.Mage : (label.StartsWith("warrior") ? (int)EnumRole.Warrior : (int)EnumRole.Monk);
			avatar.Init(label, ownerId, role);
			data = new AcData();
			data._id = label;
			ReadHeroData(data);
			character.AddComponent<AIAgent>();
		}
		else
		{
			avatar.Init(label, ownerId, -1);
			AcData row = DataManager.Instance.CurAcDataList.Find(label);
			if (row == null)
			{
				Debug.LogError("No combat data for " + label);
				row = new AcData();
				row._id = label;
			}
			data = row.Clone();
			data._type = (global::BornPoint.EnemyType)data._eliteType;
			character.AddComponent<AINormalWarrior>();
		}
		ActionController ac = character.AddComponent<ActionController>();
		ac.Init(data, isHero);
		return character;
	}

	/// <summary>
	/// The local player's current totals (gear, item sets, level, passive skills) as combat data.
	/// </summary>
	public static void ReadHeroData(AcData data)
	{
		EWPlayerInfo info = PlayerInfoManager.Singleton.LocalPlayerInfo;
		info.UpdateCurrentClassData();
		EWPlayerInfo.ReadAttributesFrom(data, info._totalAttributes, false);
		data.Encrypt();
	}
}
