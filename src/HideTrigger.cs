using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class HideTrigger : MonoBehaviour
{
	///
	/// Just Renderer and materials
	/// 
	public class RendMat
	{
		public Renderer r;
		public Material backupMat;
		public Material camouflageMat;
		public RendMat(Renderer r, Material backupMat, Material camouflageMat)
		{
			this.r = r;
			this.backupMat = backupMat;
			this.camouflageMat = camouflageMat;
		}
		public RendMat(Renderer r)
		{
			this.r = r;
			backupMat = null;
			camouflageMat = null;
		}
		public void Substitute(bool substitute)
		{
			r.material = substitute ? camouflageMat : backupMat;
		}
	}

	///
	/// Geometry which appears when we're inside the trigger
	/// 
	public GameObject[] _camouflageGeometry;

	///
	/// Using this shader for all geometry
	/// 
	public Shader shader;

	///
	/// Change speed from 0 (invisible) to 1 (visible)
	/// 
	public float camouflageSpeed = 0.1f;

	///
	/// Camouflage copies of the _camouflageGeometry materials (one per distinct material)
	/// 
	List<Material> _camouflageMats = new List<Material>();

	///
	/// Renderers are children of _camouflageGeometry
	/// 
    public List<RendMat> _renderers = new List<RendMat>();
	float _progress = 1;
	Color _color = Color.white;
	int _dir = 0;

	void OnEnable()
	{
		// A re-enable puts the originals back and drops the last enable's entries and copies first.
		Substitute(false);
		foreach (Material mat in _camouflageMats)
		{
			Destroy(mat);
		}
		_camouflageMats.Clear();
		_renderers.Clear();
		ClearEmptyLinks();
		for (int i = 0; i < _camouflageGeometry.Length; ++i)
		{
			Renderer[] rends = _camouflageGeometry[i].GetComponentsInChildren<Renderer>();
			foreach (Renderer rend in rends)
			{
				// OnEnable appends to the lists it has just emptied.
				_renderers.Add(new RendMat(rend));
			}
		}

		List<Material> oldMats = new List<Material>();
        for (int i = 0; i < _renderers.Count; ++i)
        {
			RendMat rendMat = _renderers[i];
            // Renderers that share a material share one camouflage copy, so a single tint update
            // reaches all of them.
            Material oldMat = rendMat.r.sharedMaterial;
            Material newMat = null;
            bool found = false;

			// search exisiting camouflage material
			for (int j = 0; j < oldMats.Count; ++j)
            {
                if (oldMats[j] == oldMat)
                {
                    newMat = _camouflageMats[j];
                    found = true;
                    break;
                }
            }
            if (!found)
            {
				oldMats.Add(oldMat);
                newMat = new Material(oldMat);
                newMat.shader = shader;
                _camouflageMats.Add(newMat);
            }

			rendMat.backupMat = oldMat;
			rendMat.camouflageMat = newMat;
        }

		// Inside the trigger or fading, the camouflage goes back on.
		if (_dir != 0 || _progress < 1f)
		{
			Substitute(true);
		}
	}

	void OnDestroy()
	{
		foreach (Material mat in _camouflageMats)
		{
			Destroy(mat);
		}
	}

	void SetActivity(bool visible)
	{
		for (int i = 0; i < _camouflageGeometry.Length; ++i)
		{
			_camouflageGeometry[i].SetActive(visible);
		}
	}

	void Substitute(bool substitute)
	{
		foreach (RendMat rendMat in _renderers)
		{
			rendMat.Substitute(substitute);
		}
	}

	void Update()
	{
		if (_dir != 0)
		{
			// At a speed of 0.1, a full fade takes 10 seconds.
			_progress += Time.deltaTime * camouflageSpeed * _dir;
			if (_progress > 1f)
			{
				_progress = 1f;
				_dir = 0;
				// The original materials come back only once the fade-in has finished.
				Substitute(false);
			} else if (_progress < 0f)
			{
				_progress = 0f;
				_dir = 0;
				// Fully faded geometry is deactivated, so it does not render at all.
				SetActivity(false);
			}

			_color.a = _progress;
			foreach (Material mat in _camouflageMats)
			{
				mat.SetColor("_TintColor", _color);
			}
		}
	}

	public void OnTriggerEnter(Collider other)
	{   
		ActionController ac = other.gameObject.GetComponent<ActionController>();
		if (ac != null && ac.IsPlayerSelf)
		{
			_dir = -1;
			Substitute(true);
		}
	}

	public void OnTriggerExit(Collider other)
	{
		ActionController ac = other.gameObject.GetComponent<ActionController>();
		if (ac != null && ac.IsPlayerSelf)
		{
			// The geometry must be reactivated before the fade-in, because it may have been
			// deactivated at zero alpha.
			SetActivity(true);
			_dir = 1;
		}
	}

	/// <summary>
	/// Remove null links from _camouflageGeometry array
	/// </summary>
	public void ClearEmptyLinks()
	{
		bool isCorrect = true;
		for (int i = 0; i < _camouflageGeometry.Length; ++i)
		{
			if (_camouflageGeometry[i] == null)
			{
				isCorrect = false;
				break;
			}
		}

		if (!isCorrect)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in _camouflageGeometry)
			{
				if (go != null)
				{
					list.Add(go);
				}
			}
			_camouflageGeometry = list.ToArray();
		}
	}

	/// <summary>
	/// Toggle activity of the camouflage geometry objects
	/// </summary>
	public void ToggleObjectVisibility()
	{
        for (int i = 0; i < _camouflageGeometry.Length; ++i)
        {
			if (_camouflageGeometry[i] != null)
			{
				_camouflageGeometry[i].SetActive(!_camouflageGeometry[i].activeSelf);
			}
        }
	}
}
