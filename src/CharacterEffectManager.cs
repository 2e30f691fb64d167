/*
 * Effects bound to a character's body (burning, poisoned, frozen ...). Effects are pictures only:
 * nothing is drawn, so playing one changes nothing in the battle.
 */
using UnityEngine;

public class CharacterEffectManager
{
	private static CharacterEffectManager _instance;

	public static CharacterEffectManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CharacterEffectManager();
			}
			return _instance;
		}
	}

	public void PlayEffect(EW_CHARACTER_EFFECT effect, AvatarController avatar, float time, bool loop, EnumEquipSlot slot)
	{
	}

	public void DestroyPool()
	{
	}
}
