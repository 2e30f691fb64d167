// Stands in for NGUI's panels and layout (UIPanel, UIDrawCall.Clipping, UIDraggablePanel, UIGrid, UIScrollBar, UISlider).
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

/// <summary>Holds the clip window (centre x, y and size z, w in the panel's space) of its widgets.</summary>
public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(40f, 40f);
	public float alpha = 1f;
	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>Without clipping everything is visible; with it, the widget must overlap the clip window.</summary>
	public bool IsVisible (UIWidget w)
	{
		if (clipping == UIDrawCall.Clipping.None) return true;
		Vector3 min, max;
		w.GetCorners(cachedTransform, out min, out max);
		float hx = clipRange.z * 0.5f, hy = clipRange.w * 0.5f;
		return max.x >= clipRange.x - hx && min.x <= clipRange.x + hx && max.y >= clipRange.y - hy && min.y <= clipRange.y + hy;
	}

	/// <summary>The rectangle of the active widgets under root, in the panel's space.</summary>
	internal Bounds CalculateBounds (Transform root)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
		{
			Vector3 a, b;
			w.GetCorners(cachedTransform, out a, out b);
			min = any ? Vector3.Min(min, a) : a;
			max = any ? Vector3.Max(max, b) : b;
			any = true;
		}
		Bounds bounds = new Bounds(min, Vector3.zero);
		bounds.Encapsulate(max);
		return bounds;
	}
}

/// <summary>
/// Scrolls its panel's content by moving the panel's transform and the clip window the other way.
/// scale says on which axes it scrolls.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished ();

	public Vector3 scale = new Vector3(0f, 1f, 0f);
	public bool disableDragIfFits = false;
	public UIScrollBar verticalScrollBar;
	public OnDragFinished onDragFinished;
	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	/// <summary>The content's rectangle in the panel's space.</summary>
	public Bounds bounds { get { return panel.CalculateBounds(transform); } }

	void Start ()
	{
		if (verticalScrollBar != null) verticalScrollBar.onChange += OnScrollBar;
	}

	void OnScrollBar (UIScrollBar sb)
	{
		SetDragAmount(0f, sb.scrollValue, false);
	}

	public void MoveRelative (Vector3 relative)
	{
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
		UpdateScrollbars(false);
	}

	/// <summary>Puts the content's top-left corner at the top-left of the clip window.</summary>
	public void ResetPosition ()
	{
		SetDragAmount(0f, 0f, false);
		UpdateScrollbars(true);
	}

	/// <summary>0 shows the content's start (left, top), 1 its end, on each axis that scrolls.</summary>
	public void SetDragAmount (float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		Vector3 move = Vector3.zero;
		if (scale.x != 0f && b.size.x > cr.z)
		{
			float left = Mathf.Lerp(b.min.x, b.max.x - cr.z, x);
			move.x = (cr.x - cr.z * 0.5f) - left;
		}
		if (scale.y != 0f && b.size.y > cr.w)
		{
			float top = Mathf.Lerp(b.max.y, b.min.y + cr.w, y);
			move.y = (cr.y + cr.w * 0.5f) - top;
		}
		MoveRelative(move);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// <summary>Pulls the content back so it does not leave a gap inside the clip window.</summary>
	public void RestrictWithinBounds (bool instant)
	{
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		Vector3 move = Vector3.zero;
		if (scale.x != 0f)
		{
			float left = cr.x - cr.z * 0.5f, right = cr.x + cr.z * 0.5f;
			if (b.size.x <= cr.z || b.min.x > left) move.x = left - b.min.x;
			else if (b.max.x < right) move.x = right - b.max.x;
		}
		if (scale.y != 0f)
		{
			float top = cr.y + cr.w * 0.5f, bottom = cr.y - cr.w * 0.5f;
			if (b.size.y <= cr.w || b.max.y < top) move.y = top - b.max.y;
			else if (b.min.y > bottom) move.y = bottom - b.min.y;
		}
		if (move == Vector3.zero) return;
		if (instant) MoveRelative(move);
		else SpringPanel.Begin(gameObject, transform.localPosition + move, 13f);
	}

	/// <summary>Shows how much of the content fits (barSize) and where the window stands (scrollValue).</summary>
	public void UpdateScrollbars (bool recalculateBounds)
	{
		if (verticalScrollBar == null) return;
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		float extra = b.size.y - cr.w;
		verticalScrollBar.barSize = b.size.y > 0f ? Mathf.Clamp01(cr.w / b.size.y) : 1f;
		float value = extra > 0f ? Mathf.Clamp01((b.max.y - (cr.y + cr.w * 0.5f)) / extra) : 0f;
		verticalScrollBar.SetValue(value, false);
	}
}

/// <summary>Lays out its children in cells, row by row (or column by column), from the top-left.</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;
	bool mStarted = false;

	void Start ()
	{
		mStarted = true;
		Reposition();
	}

	void Update ()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>Before Start the layout waits for the next frame.</summary>
	public void Reposition ()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}

		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child && (!hideInactive || NGUITools.GetActive(child.gameObject))) list.Add(child);
		}
		if (sorted) list.Sort(delegate (Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });

		int x = 0, y = 0;
		foreach (Transform child in list)
		{
			float depth = child.localPosition.z;
			child.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null) drag.UpdateScrollbars(true);
	}
}

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange (UIScrollBar sb);

	public OnScrollBarChange onChange;
	float mScroll = 0f;
	float mSize = 1f;

	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }

	/// <summary>Setting the value scrolls whatever listens (the draggable panel).</summary>
	public float scrollValue { get { return mScroll; } set { SetValue(value, true); } }

	internal void SetValue (float value, bool notify)
	{
		float val = Mathf.Clamp01(value);
		if (mScroll == val) return;
		mScroll = val;
		if (notify && onChange != null) onChange(this);
	}
}

/// <summary>Shows its value by stretching the foreground along x from its full size.</summary>
public class UISlider : MonoBehaviour
{
	public Transform foreground;
	float mValue = 1f;
	Vector3 mFullSize = Vector3.zero;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			if (foreground == null) return;
			if (mFullSize == Vector3.zero) mFullSize = foreground.localScale;
			foreground.localScale = new Vector3(mFullSize.x * mValue, mFullSize.y, mFullSize.z);
		}
	}
}
