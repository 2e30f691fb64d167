/*
 * The battle HUD ("HomeUI"): the hero's hit points, followed once the local hero is in (LevelManager
 * broadcasts RegisterEvents with the hero to the screens).
 */
using UnityEngine;

public class UIHomeHandler : MonoBehaviour
{
	public UILabel _hpLabel;

	private ActionController _hero;

	void RegisterEvents(ActionController hero)
	{
		_hero = hero;
		hero._hpChangeMessage += OnHpChanged;
		OnHpChanged(hero.HitPointPercents);
	}

	void OnHpChanged(float hpPercents)
	{
		_hpLabel.text = _hero.HitPoint + "/" + _hero.Data.TotalHp;
	}
}
