/*
 * Lays its active children out in a row, a fixed step apart, skipping those hidden: tab buttons
 * close up when one is switched off.
 */
using UnityEngine;

public class UITilePosition : MonoBehaviour
{
	public Vector3 _step = new Vector3(160f, 0f, 0f);

	public void StartNewPositionsWithUICheck()
	{
		Vector3 position = Vector3.zero;
		foreach (Transform child in transform)
		{
			if (NGUITools.GetActive(child.gameObject))
			{
				child.localPosition = position;
				position += _step;
			}
		}
	}
}
