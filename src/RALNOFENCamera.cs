/*
 * Third-person camera that follows a target, shifting its look point ahead of the target after
 * sustained movement and easing the camera between two distances for a zoom. The camera system
 * calls UpdatePosAndRotation each frame with the current look point; it returns a position of look
 * point plus translation. translation is rebuilt from camAngle, camDistance, camZoomDistance and
 * zoomProgress, while the zoom coroutines only animate zoomProgress.
 */
using UnityEngine;
using System.Collections;

public class RALNOFENCamera : EWCamera
{	
	public Vector2 camAngle;	
	public float camDistance;	
	public Vector3 translation;	
	public Vector3 lookOffset;
	/// <summary>
	/// Current forward offset added to the look point; it is subtracted from the incoming lookat
	/// each frame before the new offset is added.
	/// </summary>
	private Vector3 _offsetLookPos;			
	public float distanceLookPos;
	/// <summary>
	/// Compared against squared speed, so 0.05 means about 0.22 units per second.
	/// </summary>
	public float distanceLookActivationThreshold = 0.05f;
	/// <summary>
	/// Progress gained per second of movement: at 0.1 it takes ten seconds above the threshold
	/// before the look-ahead starts.
	/// </summary>
	public float distanceLookActivationSpeed = 0.1f;
	/// <summary>
	/// Lerp factor applied once per frame, so the easing speed depends on frame rate.
	/// </summary>
	public float speedLookPos1;		
	public float camZoomDistance;
	public float zoomProgress;
	/// <summary>
	/// One-shot flag: UpdatePosAndRotation clears it and starts the zoom-in, hold, zoom-out
	/// sequence.
	/// </summary>
	public bool needStartZoom;		
	private Vector3 _oldTargetPos;
	private float _distanceLookProgress;


	/// <summary>
	/// Lets a RALNOFENCameraOverrider in the scene apply its settings to this camera at startup.
	/// </summary>
	void Awake()
	{
		RALNOFENCameraOverrider camOverrider = FindObjectOfType<RALNOFENCameraOverrider>();
		if(camOverrider != null)
		{
			camOverrider.Override(this);
		}
	}


	public void StartZoomInOut()
	{
		StartCoroutine(StartZoomInOutSequence());
	}

	public void StartZoomInOut(bool zoomIn)
	{
		StartCoroutine(StartZoomInOutSequence(zoomIn));
	}

	/// <summary>
	/// Eases zoomProgress to 1 (zoom in) or back to 0 over one second of real time, so it runs even
	/// when the time scale is zero.
	/// </summary>
	public IEnumerator StartZoomInOutSequence(bool zoomIn)
	{
		float startTime = Time.realtimeSinceStartup;
		bool finished = false;
		float dur = 1;
		do{
			float t = Time.realtimeSinceStartup - startTime;
			if( t >= dur)
			{
				t = dur;
				finished = true;
			}

			float val = Mathf.SmoothStep(0, 1, t/dur);
			zoomProgress = zoomIn ? val : (1-val);

			yield return new WaitForEndOfFrame();
		}while(!finished);


		yield return null;
	}

	/// <summary>
	/// Zooms in over one second, holds for two seconds and zooms back out over one second, all in
	/// real time.
	/// </summary>
	public IEnumerator StartZoomInOutSequence()
	{
		float startTime = Time.realtimeSinceStartup;
		bool finished = false;
		float dur = 1;
		do{
			float t = Time.realtimeSinceStartup - startTime;
			if( t >= dur)
			{
				t = dur;
				finished = true;
			}

			zoomProgress = Mathf.SmoothStep(0, 1, t/dur);

			yield return new WaitForEndOfFrame();
		}while(!finished);

		startTime = Time.realtimeSinceStartup;
		finished = false;
		dur = 2;
		do{
			float t = Time.realtimeSinceStartup - startTime;
			if( t >= dur)
			{
				t = dur;
				finished = true;
			}

			yield return new WaitForEndOfFrame();
		}while(!finished);

		startTime = Time.realtimeSinceStartup;
		finished = false;
		dur = 1;
		do{
			float t = Time.realtimeSinceStartup - startTime;
			if( t >= dur)
			{
				t = dur;
				finished = true;
			}

			zoomProgress = Mathf.SmoothStep(1, 0, t/dur);

			yield return new WaitForEndOfFrame();
		}while(!finished);


		yield return null;
	}


	//this method returns the position and look-at point of the camera 
	public override void UpdatePosAndRotation(Transform target, Transform target2, bool enableClamp, ref Vector3 pos, ref Vector3 lookat)
	{
		Vector3 newLookat = target.position;

		float dt = Time.deltaTime;
		// Squared target speed from the position change this frame; any frame below the threshold
		// resets progress to 0.
		float sqrDistToTarget = (_oldTargetPos-target.position).sqrMagnitude;
		float speedToTargetSqr = sqrDistToTarget/(dt*dt);
		_oldTargetPos = target.position;

		_distanceLookProgress = speedToTargetSqr > distanceLookActivationThreshold ? _distanceLookProgress + dt*distanceLookActivationSpeed : 0;
		_distanceLookProgress = Mathf.Clamp01(_distanceLookProgress);
		// The look-ahead is all or nothing: no offset until progress reaches 1, then the full
		// distanceLookPos.
		float newDistancePos = _distanceLookProgress >= 1 ? distanceLookPos : 0;

		//Undo _offsetLookPos for clampToSpeedCurve
		lookat -= _offsetLookPos;

		_offsetLookPos = Vector3.Lerp(_offsetLookPos, target.transform.forward*newDistancePos, speedLookPos1);
		lookat += _offsetLookPos;

		//Use new lookat just for target's new position
		newLookat += _offsetLookPos;

		//Now using target position override for all further params
		Vector3 origLookAt = lookat;
		// From here the target's own position plus lookOffset replaces the incoming look point.
		lookat = newLookat + lookOffset;


		//Now using target overrided for pos calculation
		if(enableClamp)
		{
			// When clamping, the move from the old look point is shortened to what
			// _targetSpeedCurve allows for that distance, never lengthened.
			Vector3 toTarget = lookat - origLookAt;
			float dist = toTarget.magnitude;
			if(dist > float.Epsilon)
			{
				dist = Mathf.Min(_targetSpeedCurve.Evaluate(dist), dist);
				lookat = origLookAt + toTarget.normalized*dist;
			}
		}											

		//Switch between params
		if(camDistance != 0)
		{
			// A zero camDistance skips this, leaving translation as set and ignoring zoom.
			RecalculateTranslation();
		}			

		//Switch between modes
		if(needStartZoom)
		{
			needStartZoom = false;
			StartZoomInOut();
		}

		pos = lookat + translation;
	}

	/// <summary>
	/// Inverse of RecalculateTranslation: translation (0, 5, -5) gives camDistance 7.07, camAngle.x
	/// 0 and camAngle.y 45. Asin cannot tell front from back, so only translations with z at or
	/// below zero survive the round trip.
	/// </summary>
	public void RecalculateParams()
	{
		camDistance = translation.magnitude;
		float rxz = Mathf.Sqrt(translation.x*translation.x+translation.z*translation.z);
		camAngle.x = Mathf.Rad2Deg*Mathf.Asin(translation.x/rxz);
		camAngle.y = Mathf.Rad2Deg*Mathf.Asin(translation.y/camDistance);
	}

	public void RecalculateTranslation()
	{
		// zoomProgress 0 uses camDistance, 1 uses camZoomDistance, and values between blend
		// linearly.
		float dist = Mathf.Lerp(camDistance, camZoomDistance, zoomProgress);
		float x = Mathf.Deg2Rad*camAngle.x;
		float y = Mathf.Deg2Rad*camAngle.y;

		// Pitch splits the distance into height and horizontal reach; yaw then splits the reach
		// into x and a negative z.
		float xzdist = Mathf.Cos(y)*dist;

		translation.x = Mathf.Sin(x)*xzdist;
		translation.y = Mathf.Sin(y)*dist;
		translation.z = -Mathf.Cos(x)*xzdist;
	}
}
