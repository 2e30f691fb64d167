/*
 * Moves an overhead map camera between fixed region anchors in response to fast horizontal swipes.
 * Each frame, Update turns mouse input (in the editor) or touch input into timestamped finger
 * samples. When the horizontal speed over the recent window passes a threshold, a region switch
 * begins: it records the old and new indices, plays the camera animation and sets a moving flag.
 * Move then blends position and rotation between the two anchors along a curve until the
 * animation's length has passed. New switches and swipe samples are ignored during that time.
 * Start chooses the phone or tablet camera and reads that length, so switching relies on Start
 * having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverheadViewController : IgnoreTimeScale
{
	public enum RegionSwitchDirection
	{
		Forward,
		Backward
	}

	/// <summary>
	/// Compared with screen-position change per second of real time, so it is in pixels per second.
	/// </summary>
	public float					switchRegionSpeedThreshold = 3.0f;

	public int						historyLength = 10;

	public float					historyTimeDelay = 0.3f;

	public Transform				cameraTransform;

	public Camera					camera_iPhone;

	public Camera					camera_iPad;

	public Animation				cameraAnimation;

	public Transform[]				regionCameraTransforms = new Transform[0];
	
	public AnimationCurve			cameraSpeedCurve = new AnimationCurve();

	public Transform				cameraRotationPivot;

	public Transform				zoomPivot;

	public Vector2					minRotation = Vector2.zero;

	public Vector2					maxRotation = Vector2.zero;

	public float					rotationSpeed = 1.0f;

	public float					rotationThreshold = 1.0f;

	public AnimationCurve			cameraRotationDamping = new AnimationCurve();

	public float					maxZoomOut = 10.0f;

	public float					maxZoomSpeed = 2.0f;

	public float					zoomAcceleration = 1.0f;

	public float					zoomOutFreezeTime = 3.0f;

	public float					zoomDelay = 1.0f;

	/// <summary>
	/// Index into regionCameraTransforms; during a blend it is the target, and _previosRegion is
	/// the source.
	/// </summary>
	private int						_currentRegion = 0;
	
	private int						_previosRegion = 0;
	
	private float					_switchRegionTime = 0.0f;

	private float					_switchingStartedTime = 0.0f;

	private Vector2					_rotationPitchDamping = Vector2.zero;

	private Vector2					_rotationYawDamping = Vector2.zero;

	private float					_yawDampingThickness = 0.0f;

	private float					_pitchDampingThickness = 0.0f;

	private Vector3					_eulerAnglesBeforeMove = Vector3.zero;
	
	private Vector3					_eulerAnglesAfterMove = Vector3.zero;

	/// <summary>
	/// -1 means no finger is tracked; only the first finger that goes down is followed until it
	/// lifts.
	/// </summary>
	private int						_rightFingerId = -1;

	private float					_lastFingerRelease = 0.0f;

	/// <summary>
	/// True while a blend runs; it blocks new switches and stops swipe samples from being recorded.
	/// </summary>
	private bool					_shouldMove = false;

	private float					_currentZoomAcceleration = 0.0f;

	private float					_currentZoomSpeed = 0.0f;

	private float					_currentZoom = 0.0f;
	
	private float					_stateStartTime = 0.0f;
	
	private float					_stateStartZoom = 0.0f;
	
	private float					_zoomStartTime = 0.0f;
	
	private float					_zoomAccelerationPhasePath = 0.0f;

	private float					_invMaxZoomOut = 0.0f;

	private List<FingerMovementData>	_movementHistory = new List<FingerMovementData>();

	private void Awake()
	{
		// Distance covered while accelerating from rest to maxZoomSpeed (v²/2a); e.g. speed 2 and
		// acceleration 1 give 2. Zoom slows down within this distance of either limit.
		_zoomAccelerationPhasePath	= maxZoomSpeed * maxZoomSpeed / zoomAcceleration / 2.0f;
		_zoomStartTime				= realTime;
		_invMaxZoomOut				= 1.0f / maxZoomOut;
		// Width of the damping band at each edge of the range; e.g. min 0, max 90 and threshold
		// 0.1 give 9, so the undamped core is 9..81.
		_yawDampingThickness   		= (maxRotation.x - minRotation.x) * rotationThreshold;
		_pitchDampingThickness			= (maxRotation.y - minRotation.y) * rotationThreshold;
		_rotationYawDamping			= new Vector2(minRotation.x + _yawDampingThickness, maxRotation.x - _yawDampingThickness);
		_rotationPitchDamping		= new Vector2(minRotation.y + _pitchDampingThickness, maxRotation.y - _pitchDampingThickness);
	}

	private FingerMovementData GetFingerTracking()
	{
		int start	= Mathf.Max(_movementHistory.Count - 1 - historyLength, 0);
		float time	= realTime;
		int end		= _movementHistory.Count - 1;
		// Walks back from the newest sample over at most historyLength samples and stops at the
		// first one older than historyTimeDelay, so end is the oldest sample still inside the
		// window. With a single sample, end stays on it and the result is zero.
		for (int i = _movementHistory.Count - 1; i > start; i--)
		{
			float delay = time - _movementHistory[i].time;
			if (delay > historyTimeDelay)
			{
				break;
			}
			else
			{
				end = i;
			}
		}
		FingerMovementData newData;
		// E.g. samples at t=1.0, x=100 and t=1.2, x=400 give time 0.2 and x 300, which is 1500 per
		// second.
		newData.time		= _movementHistory[_movementHistory.Count - 1].time - _movementHistory[end].time;
		newData.position	= _movementHistory[_movementHistory.Count - 1].position - _movementHistory[end].position;
		return newData;
	}

	private FingerMovementData GetLastMovement()
	{
		int count = _movementHistory.Count;
		if (count < 2)
		{
			FingerMovementData noMovement;
			noMovement.time		= 0.0f;
			noMovement.position	= Vector2.zero;
			return noMovement;
		}
		FingerMovementData data;
		// Difference between only the last two samples; fewer than two samples give zero movement.
		data.time		= _movementHistory[count-1].time - _movementHistory[count-2].time;
		data.position	= _movementHistory[count-1].position - _movementHistory[count-2].position;
		return data;
	}

	private float GetFingerHorizontalSpeed(FingerMovementData track)
	{
		// A zero time with zero movement gives NaN, which never passes the threshold comparison,
		// so the single press sample cannot trigger a switch.
		return Mathf.Abs(track.position.x) / track.time;
	}

	private float GetFingerVerticalSpeed(FingerMovementData track)
	{
		return Mathf.Abs(track.position.y) / track.time;
	}

	/// <summary>
	/// Returns (yaw, pitch) factors that are 0 in the core, grow to 1 at the limit and go above 1
	/// beyond it. E.g. yaw 85 with band 81..90 gives 4/9; yaw 3 with band start 9 and min 0 gives
	/// 6/9. A zero-width band gives 1.
	/// </summary>
	private Vector2 GetDampingValues(float pitch, float yaw)
	{
		float horDmp = 0.0f;
		float verDmp = 0.0f;
		if (_yawDampingThickness != 0.0f)
		{
			if (yaw < _rotationYawDamping.x)
			{
				horDmp = (yaw - _rotationYawDamping.x) / (minRotation.x - _rotationYawDamping.x);
			}
			else if (yaw > _rotationYawDamping.y)
			{
				horDmp = (yaw - _rotationYawDamping.y) / (maxRotation.x - _rotationYawDamping.y);
			}
		}
		else
		{
			horDmp = 1.0f;
		}
		if (_pitchDampingThickness != 0.0f)
		{
			if (pitch < _rotationPitchDamping.x)
			{
				verDmp = (pitch - _rotationPitchDamping.x) / (minRotation.y - _rotationPitchDamping.x);
			}
			else if (pitch > _rotationPitchDamping.y)
			{
				verDmp = (pitch - _rotationPitchDamping.y) / (maxRotation.y - _rotationPitchDamping.y);
			}
		}
		else
		{
			verDmp = 1.0f;
		}
		return new Vector2(horDmp, verDmp);
	}

	private void PushMovementData(FingerMovementData data)
	{
		// At 2×historyLength entries the oldest half is dropped, which still leaves the
		// historyLength samples that GetFingerTracking reads; e.g. 20 entries become 10, then 11
		// after the add.
		if (_movementHistory.Count >= historyLength * 2)
		{
			_movementHistory.RemoveRange(0, historyLength);
		}
		_movementHistory.Add(data);
	}

	private void OnMousePressed(int fingerId, Vector2 pos)
	{
		if (_rightFingerId == -1)
		{
			// Seeds the history with the press position and restarts the hold timer that Zoom
			// measures against zoomDelay.
			_rightFingerId = fingerId;
			
			FingerMovementData data;
			data.time		= realTime;
			data.position	= pos;
			PushMovementData(data);
			_zoomStartTime = realTime;
		}
	}

	private void OnMouseReleased(int fingerId, Vector2 pos)
	{
		if (fingerId == _rightFingerId)
		{
			_rightFingerId		= -1;
			_lastFingerRelease	= realTime;
			// Clearing the history keeps the next swipe from being measured against stale points;
			// the release time starts Zoom's freeze window.
			_movementHistory.Clear();
		}
	}

	private void OnMouseMoved(int fingerId, Vector2 pos)
	{
		if (fingerId == _rightFingerId && !_shouldMove)
		{		
			FingerMovementData data;
			data.time		= realTime;
			data.position	= pos;
			PushMovementData(data);

			FingerMovementData track = GetFingerTracking();

			float hspd = GetFingerHorizontalSpeed(track);
			if (switchRegionSpeedThreshold < hspd)
			{
				// A positive x change (the finger moved right) goes Backward; a negative one goes
				// Forward.
				SwitchRegion((track.position.x > 0.0f ? RegionSwitchDirection.Backward : RegionSwitchDirection.Forward));
			}
		}
	}

	public void SwitchRegion(RegionSwitchDirection dir)
	{
		if (_shouldMove)
		{
			return;
		}
		// Wraps around; e.g. 4 regions, current 0, Backward gives (-1+0+4)%4=3. Adding Length
		// keeps the operand non-negative.
		int newReg = (((int)dir == (int)RegionSwitchDirection.Forward ? 1 : -1) + _currentRegion + regionCameraTransforms.Length) % regionCameraTransforms.Length;
		SwitchRegion(newReg);
	}
	
	public void SwitchRegion(int newRegion)
	{
		if (_shouldMove || _currentRegion == newRegion)
		{
			return;
		}
		_previosRegion = _currentRegion;
		_currentRegion = newRegion % regionCameraTransforms.Length;
		_switchingStartedTime = realTime;
		_eulerAnglesBeforeMove = Utils.NormalizedEulerAngles(cameraRotationPivot.localEulerAngles);

		_eulerAnglesAfterMove = _eulerAnglesBeforeMove;
		
		// The animation plays alongside the blend in Move; both last _switchRegionTime, because
		// that value is the clip's length.
		cameraAnimation.Play();
		_shouldMove = true;
	}
	
	private void Start()
	{
		string modelClass = GameSettings.Instance.LODSettings.GetDeviceModel();
		// Device models starting with "iPad" get the tablet camera; all others get the phone
		// camera.
		bool isIpad = modelClass.StartsWith("iPad");
		camera_iPhone.gameObject.SetActive(!isIpad);
		camera_iPad.gameObject.SetActive(isIpad);

		// Requires a clip named "anim"; Move divides by this length.
		_switchRegionTime = cameraAnimation["anim"].length;
	}

	private void SetCurrentRegion(int region)
	{
		// Jumps to the anchor right away, without a blend.
		region = region % regionCameraTransforms.Length;
		_previosRegion = _currentRegion;
		_currentRegion = region;

		cameraTransform.position	= regionCameraTransforms[_currentRegion].position;
		cameraTransform.rotation	= regionCameraTransforms[_currentRegion].rotation;
	}

	public void FocusOnTheNewestMission()
	{
		PlayerProfile profile = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile;
		string newestMissionID = profile.GetNewestMissionAvailable();

		if (string.IsNullOrEmpty(newestMissionID))
		{
			return;
		}

		LevelData ld = LevelManager.Singleton.LevelsConfig.GetLevelData(newestMissionID);
		LevelRegion nmRegion = ld.GetRegion();
		// The region enum value is used directly as an anchor index, so region order must match
		// regionCameraTransforms; BeastSlayer missions do not move the camera.
		if (nmRegion == LevelRegion.BeastSlayer)
		{
			return;
		}

		SetCurrentRegion((int)nmRegion);
		// Enabling the clip at time 0, sampling it once and disabling it again poses the animated
		// objects at the first frame without playing the clip.
		cameraAnimation["anim"].time = 0.0f;
		cameraAnimation["anim"].enabled = true;
		cameraAnimation.Sample();
		cameraAnimation["anim"].enabled = false;
	}

	private void Update()
	{
		UpdateRealTimeDelta();
		if (Application.isEditor)
		{
			// Pressed and released frames send no move event, but every other frame while held
			// sends one, even when the mouse has not moved.
			if (Input.GetMouseButtonDown(0))
			{
				OnMousePressed(0, Input.mousePosition);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				OnMouseReleased(0, Input.mousePosition);
			}
			else if (_rightFingerId != -1)
			{
				OnMouseMoved(0, Input.mousePosition);
			}
		}
		else
		{
			int c = Input.touchCount;
			for (int i = 0; i < c; i++)
			{
				Touch t = Input.GetTouch(i);
				if (t.phase == TouchPhase.Began)
				{
					OnMousePressed(t.fingerId, t.position);
				}
				else if (t.phase == TouchPhase.Moved)
				{
					OnMouseMoved(t.fingerId, t.position);
				}
				else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					OnMouseReleased(t.fingerId, t.position);
				}
			}
		}
		// Runs after input, so a switch triggered this frame is blended on the same frame with
		// zero elapsed time.
		Move();
	}

	private void Move()
	{
		if (!_shouldMove)
		{
			return;
		}
		// Moving
		float delta			= realTime - _switchingStartedTime;
		// E.g. a 2 s clip with 0.5 s elapsed gives 0.25, which the curve maps to the blend factor;
		// the last frame places the camera exactly on the target anchor.
		float normalizedTime= delta / _switchRegionTime;
		float spd			= cameraSpeedCurve.Evaluate(normalizedTime);
		if (delta >= _switchRegionTime)
		{
			cameraTransform.position			= regionCameraTransforms[_currentRegion].position;
			cameraTransform.rotation			= regionCameraTransforms[_currentRegion].rotation;
			_shouldMove							= false;
			return;
		}
		
		cameraTransform.position = Vector3.Lerp(regionCameraTransforms[_previosRegion].position, regionCameraTransforms[_currentRegion].position, spd);
		cameraTransform.rotation = Quaternion.Slerp(regionCameraTransforms[_previosRegion].rotation, regionCameraTransforms[_currentRegion].rotation, spd);
	}

	private void Zoom()
	{
		float time = realTime;
		// Holding a finger longer than zoomDelay accelerates the zoom outward; otherwise it
		// accelerates back in.
		if (_rightFingerId != -1 && time - _zoomStartTime > zoomDelay)
		{
			_currentZoomAcceleration	= zoomAcceleration;
		}
		else
		{
			_currentZoomAcceleration	= -zoomAcceleration;
		}

		float oldSpeed				= _currentZoomSpeed;
		_currentZoomSpeed			+= _currentZoomAcceleration * realTimeDelta;

		// After a release, the frame the speed changes sign while zoomed out sets the speed to
		// zero. Mathf.Sign(0) is 1, so the test keeps passing on later frames and the zoom holds
		// until zoomOutFreezeTime has passed.
		if (_currentZoom > 0.0f && _rightFingerId == -1 && Mathf.Sign(oldSpeed) == -Mathf.Sign(_currentZoomSpeed) && realTime - _lastFingerRelease < zoomOutFreezeTime)
		{
			_currentZoomSpeed = 0.0f;
		}
		else
		{	
			float speedMultiplier = 0.0f;
			if (_currentZoomSpeed > 0.0f)
			{
				// The speed cap shrinks as the remaining distance falls below the acceleration
				// path; e.g. max 10, path 2, zoom 9 give a factor of 0.5.
				speedMultiplier = (maxZoomOut - _currentZoom) / _zoomAccelerationPhasePath;
			}
			else if (_currentZoomSpeed < 0.0f)
			{
				speedMultiplier = _currentZoom / _zoomAccelerationPhasePath;
			}
			speedMultiplier = Mathf.Clamp01(speedMultiplier);

			_currentZoomSpeed = Mathf.Clamp(_currentZoomSpeed, -maxZoomSpeed * speedMultiplier, maxZoomSpeed * speedMultiplier);
		}

		_currentZoom = _currentZoom + _currentZoomSpeed * realTimeDelta;
		_currentZoom = Mathf.Clamp(_currentZoom, 0.0f, maxZoomOut);
		
		// Zoom pulls the pivot back along its local negative z axis.
		zoomPivot.localPosition = new Vector3(0.0f, 0.0f, -_currentZoom);
	}

	/// <summary>
	/// Holds either one absolute sample (time and screen position) or the difference between two
	/// samples.
	/// </summary>
	private struct FingerMovementData
	{
		public float time;
		public Vector2 position;
	};
}
