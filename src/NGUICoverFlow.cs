/*
 * A carousel of pictures (photos) with one selected at a time: Initialize builds the pictures
 * (LoadImages) and selects the first, FlowCover moves the selection by an offset, kept within the
 * pictures, and every change of selection is told to _OnCoverChanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUICoverFlow : MonoBehaviour
{
	public delegate void OnCoverChanged(int index);

	public OnCoverChanged _OnCoverChanged;
	public float ITEM_W = 2f;
	public float MARGIN_X = 1.5f;

	protected List<GameObject> photos = new List<GameObject>();
	protected int photosCount;
	protected int currentIndex = -1;

	public virtual void Initialize()
	{
		photos.Clear();
		currentIndex = -1;
		LoadImages();
	}

	protected virtual void LoadImages()
	{
		if (photosCount > 0)
		{
			MoveSlider(0);
		}
	}

	public virtual void Clear()
	{
		photos.Clear();
		photosCount = 0;
		currentIndex = -1;
	}

	protected virtual void OnCoverFlowed(int index)
	{
		if (_OnCoverChanged != null)
		{
			_OnCoverChanged(index);
		}
	}

	public virtual void MoveSlider(int id)
	{
		if (currentIndex == id)
		{
			return;
		}
		currentIndex = id;
		OnCoverFlowed(currentIndex);
	}

	public void FlowCover(int offset)
	{
		if (photosCount > 0)
		{
			MoveSlider(Mathf.Clamp(currentIndex + offset, 0, photosCount - 1));
		}
	}
}
