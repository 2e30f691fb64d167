/*
 * Lays cover objects on an arc around this object's position and turns the arc so the chosen index
 * sits at a fixed angle, either tweened with iTween or set at once. Initialize clears the current
 * index, and LoadImages then centres the arc on the middle entry. The slider and step helpers both
 * end in MoveSlider, which notifies _OnCoverChanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircleCoverFlow : MonoBehaviour {
	public delegate void OnCoverChanged(int index);
	
	protected List<GameObject> photos = new List<GameObject>();
	protected int photosCount;
	public int radiu = 20;
	public int angle = 180;
	public int angleOffset = 110;

	protected int currentIndex;

	public float time = 0.7f;
	public bool tweenFlag = true;

	public OnCoverChanged _OnCoverChanged;

	// Use this for initialization
	void Start () {
	
	}
	
	public virtual void Initialize () 
	{
		// -1 keeps the first MoveSlider from hitting the same-index early return.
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
		// Centres on the middle entry, e.g. 5 photos gives index 2.
		MoveSlider(photos.Count / 2);
	}

	private float angleSpeed = 0.0f;

	public void MoveSlider (int id)
	{
		if (currentIndex == id)
			return ;
		
		currentIndex = id;
		OnCoverFlowed(currentIndex);

		// Grows by 10 on every change but is only added when tweenFlag is false, turning the whole
		// ring further on each move.
		angleSpeed += 10.0f;

		// Loops to photosCount but indexes photos, so photosCount must not exceed photos.Count.
		for (int i = 0; i < photosCount; ++i)
		{
			float offsetX = transform.position.x;
			float offsetZ = transform.position.z;
			
			// All operands are int, so the division truncates. With angle 180, 7 photos, i 0 and
			// id 3 this gives -540/7 = -77; adding 180, taking %180 and adding 110 gives 213
			// degrees. The selected photo always lands at 110.
			float turnAngle = angle * (i - id) / photosCount;

			if( tweenFlag == false )
				turnAngle += angleSpeed;
			
			float cAngle = turnAngle;
			cAngle += angle;
			cAngle %= angle;
			cAngle += angleOffset;
			
			float radi = Mathf.Deg2Rad * cAngle;

			offsetX += radiu * Mathf.Sin(radi);
			offsetZ += radiu * Mathf.Cos(radi);
			
			GameObject photo = photos[i];
			
			if( tweenFlag )
			{
				iTween.MoveTo(photo, new Vector3(offsetX, 0, offsetZ), time);	
				iTween.RotateTo( photo, new Vector3( 270.0f, cAngle, 0.0f), time);
			}
			else
			{
				photo.transform.localPosition = new Vector3(offsetX, 0, offsetZ);
				photo.transform.localRotation = Quaternion.Euler(new Vector3( 270.0f, cAngle, 0.0f ));
			}
		}
	}

	public void OnSliderChange(float value)
	{
		MoveSlider((int)(value * photosCount));
	}
	
	public void FlowCover(int delta)
	{
		int id = currentIndex + delta;
		// Clamped into 0..photos.Count-1. With an empty list the clamp yields 0, the range check
		// fails and nothing moves.
		id = Mathf.Min(id, photos.Count - 1);
		id = Mathf.Max(id, 0);
		if (id >= 0 && id < photos.Count)
			MoveSlider(id);
	}

	public int GetCurrentCover()
	{
		return currentIndex;
	}
}
