// Stands in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture) and their UIAtlas/UIFont: they hold their state.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A widget's size is its transform's local scale times relativeSize, placed around its pivot,
/// as in NGUI 2.x.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	Texture mTexture;
	Transform mTrans;

	public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>Rounds the position and scale to whole pixels.</summary>
	public virtual void MakePixelPerfect ()
	{
		Transform t = cachedTransform;
		Vector3 scale = t.localScale;
		t.localScale = new Vector3(Mathf.Max(1f, Mathf.Round(scale.x)), Mathf.Max(1f, Mathf.Round(scale.y)), 1f);
		Vector3 pos = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}

	/// <summary>The widget's rectangle in the space of relativeTo (lower-left and upper-right corners).</summary>
	internal void GetCorners (Transform relativeTo, out Vector3 min, out Vector3 max)
	{
		int p = (int)pivot;
		Vector2 size = relativeSize;
		float x0 = -(p % 3) * 0.5f * size.x;
		float y1 = (p / 3) * 0.5f * size.y;
		Vector3 a = relativeTo.InverseTransformPoint(cachedTransform.TransformPoint(new Vector3(x0, y1 - size.y, 0f)));
		Vector3 b = relativeTo.InverseTransformPoint(cachedTransform.TransformPoint(new Vector3(x0 + size.x, y1, 0f)));
		min = Vector3.Min(a, b);
		max = Vector3.Max(a, b);
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	public int lineWidth = 0;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>
	/// The printed size in font heights: the stand-in's font gives every glyph half a height,
	/// and lines wrap at lineWidth (in the label's own pixels) when it is set.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			float height = Mathf.Max(1f, cachedTransform.localScale.y);
			float wrap = lineWidth > 0 ? lineWidth / height : float.MaxValue;
			float width = 0f;
			int lines = 0;
			foreach (string line in NGUITools.StripSymbols(mText).Split('\n'))
			{
				float w = line.Length * 0.5f;
				int wrapped = Mathf.Max(1, Mathf.CeilToInt(w / wrap));
				lines += wrapped;
				width = Mathf.Max(width, Mathf.Min(w, wrap));
			}
			return new Vector2(width, lines);
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
	UIAtlas mAtlas;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	/// <summary>The atlas entry of spriteName; missing art gives a blank entry.</summary>
	public UIAtlas.Sprite GetAtlasSprite ()
	{
		UIAtlas.Sprite sp = mAtlas != null ? mAtlas.GetSprite(spriteName) : null;
		return sp ?? new UIAtlas.Sprite { name = spriteName };
	}

	public override void MakePixelPerfect ()
	{
		Rect outer = GetAtlasSprite().outer;
		cachedTransform.localScale = new Vector3(outer.width, outer.height, 1f);
		base.MakePixelPerfect();
	}
}

public class UITexture : UIWidget
{
	public Shader shader;

	public override void MakePixelPerfect ()
	{
		Texture tex = mainTexture;
		if (tex != null) cachedTransform.localScale = new Vector3(tex.width, tex.height, 1f);
		base.MakePixelPerfect();
	}
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
		public Rect outer;
		public Rect inner;
	}

	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite (string name)
	{
		foreach (Sprite sp in spriteList) if (sp.name == name) return sp;
		return null;
	}
}

public class UIFont : MonoBehaviour
{
}
