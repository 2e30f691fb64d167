/*
 * A row of covers the player flips through, the chosen one in the middle: covers stand
 * MARGIN_X apart around this object, and a move tells _OnCoverChanged. Subclasses fill photos
 * in LoadImages; Initialize clears the current index, then LoadImages centres the middle one.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUICoverFlow : MonoBehaviour
{
	public delegate void OnCoverChanged(int index);

	protected List<GameObject> photos = new List<GameObject>();
	protected int photosCount;
	protected int currentIndex;

	public float MARGIN_X = 3f;
	public float ITEM_W = 10f;
	public float time = 1.0f;

	public OnCoverChanged _OnCoverChanged;

	public virtual void Initialize()
	{
		currentIndex = -1;
		LoadImages();
	}

	public virtual void Clear()
	{
		photos.Clear();
	}

	protected virtual void OnCoverFlowed(int index)
	{
		if (_OnCoverChanged != null)
			_OnCoverChanged(index);
	}

	protected virtual void LoadImages()
	{
		MoveSlider(photos.Count / 2);
	}

	public virtual void MoveSlider(int id)
	{
		if (currentIndex == id)
			return;

		currentIndex = id;
		OnCoverFlowed(currentIndex);

		for (int i = 0; i < photosCount && i < photos.Count; i++)
		{
			Vector3 target = transform.position + new Vector3(MARGIN_X * (i - id), 0f, i == id ? 0f : ITEM_W * 3 / 4);
			iTween.MoveTo(photos[i], target, time);
		}
	}

	public void FlowCover(int delta)
	{
		int id = Mathf.Max(Mathf.Min(currentIndex + delta, photos.Count - 1), 0);
		if (id < photos.Count)
			MoveSlider(id);
	}
}
