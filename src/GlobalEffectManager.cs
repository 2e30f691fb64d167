/*
 * Effects placed in the world (blood, sparks, deaths). Effects are pictures only: nothing is
 * drawn, so playing one changes nothing in the battle.
 */
using UnityEngine;

public class GlobalEffectManager
{
	private static GlobalEffectManager _instance;

	public static GlobalEffectManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GlobalEffectManager();
			}
			return _instance;
		}
	}

	public void PlayEffect(EW_GLOBAL_EFFECT effect, Vector3 position)
	{
		PlayEffect(effect, position, Quaternion.identity);
	}

	public void PlayEffect(EW_GLOBAL_EFFECT effect, Vector3 position, Quaternion rotation)
	{
	}

	public void DestroyPool()
	{
	}
}
