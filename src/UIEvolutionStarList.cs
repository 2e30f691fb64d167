/*
 * The row of stars an evolved item shows: one lit per evolution level reached.
 */
using UnityEngine;

public class UIEvolutionStarList : MonoBehaviour
{
	public UISprite[] _stars;

	public void Init(int evolutionLevel)
	{
		for (int i = 0; i < _stars.Length; i++)
		{
			_stars[i].spriteName = i < evolutionLevel ? "star_gold" : "star_bg";
		}
	}
}
