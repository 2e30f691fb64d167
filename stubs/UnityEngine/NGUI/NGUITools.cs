// Stands in for NGUI's NGUITools and NGUIMath helpers (the members the game calls).
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent, on the parent's layer, its local transform reset.</summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		return Place(parent, Object.Instantiate(prefab) as GameObject, false);
	}

	/// <summary>
	/// The maker's form: true instantiates the prefab, keeping its own local position, rotation and scale
	/// under the parent; false adds the object itself (a copy the caller made and filled) under the parent.
	/// </summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab, bool instantiate)
	{
		return Place(parent, instantiate ? Object.Instantiate(prefab) as GameObject : prefab, instantiate);
	}

	static GameObject Place (GameObject parent, GameObject go, bool keepTransform)
	{
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			Vector3 pos = t.localPosition;
			Quaternion rot = t.localRotation;
			Vector3 scale = t.localScale;
			t.parent = parent.transform;
			t.localPosition = keepTransform ? pos : Vector3.zero;
			t.localRotation = keepTransform ? rot : Quaternion.identity;
			t.localScale = keepTransform ? scale : Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Destroys the object; a game object leaves its parent at once so layouts stop counting it.</summary>
	public static void Destroy (Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static bool GetActive (GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive (GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>Sound is silent in a headless run: nothing plays.</summary>
	public static AudioSource PlaySound (AudioClip clip)
	{
		return null;
	}

	public static T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		return go.GetComponentInParent<T>();   // a search: it adds nothing to a placeholder
	}

	public static void SetLayer (GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	/// <summary>Removes the label markup: colour codes like [ff0000] and the [-] that ends them.</summary>
	public static string StripSymbols (string text)
	{
		if (text == null) return null;
		for (int i = 0; i < text.Length; )
		{
			if (text[i] == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
				{
					text = text.Remove(i, 3);
					continue;
				}
				if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text.Substring(i + 1, 6)))
				{
					text = text.Remove(i, 8);
					continue;
				}
			}
			++i;
		}
		return text;
	}

	static bool IsHex (string s)
	{
		foreach (char c in s) if (!System.Uri.IsHexDigit(c)) return false;
		return true;
	}
}

public static class NGUIMath
{
	/// <summary>
	/// Direct3D 9 (the Windows players) samples texels half a pixel off, so odd-sized widgets move
	/// half a pixel there. Other platforms get the position back as it is.
	/// </summary>
	public static Vector3 ApplyHalfPixelOffset (Vector3 pos, Vector3 scale)
	{
		RuntimePlatform platform = Application.platform;
		if (platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor)
		{
			if (Mathf.RoundToInt(scale.x) % 2 == 1) pos.x -= 0.5f;
			if (Mathf.RoundToInt(scale.y) % 2 == 1) pos.y += 0.5f;
		}
		return pos;
	}
}
