/*
 * Blends a RALNOFENCamera's distance, field of view, angle and look offset from their entry values
 * toward this zone's targets. With activateTime zero, the blend follows the collider's depth in
 * the zone every frame. Otherwise a coroutine runs the blend over time, forward or back. Entry
 * stores the start values minus any blend already applied, so re-entering resumes the blend rather
 * than compounding it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof (Collider))]
public class CameraTuneTrigger : MonoBehaviour
{
	public float deltaDistance;
	public float deltaFOV;
	public Vector2 deltaAngle;
	public bool affectDistance;
	public bool affectFOV;
	public bool affectAngleX;
	public bool affectAngleY;
	public bool affectLookOffset;
	public float distance;
	public float fov;
	public Vector2 angle;
	public Vector3 lookOffset;
	public bool disableOnExit;
	public bool disableOnEnter;
	public float activateTime;
	public float delayTime;
	public bool introMode;
	public AnimationCurve paramChangingSpeed;
	
	private Collider _col;
	private SphereCollider _colSphere;
	private readonly Color COLOR = new Color(0.8f, 0.5f, 0.1f, 0.35f);
	private readonly Color COLOR_TIME = new Color(0.8f, 0.1f, 0.5f, 0.35f);
	private readonly Color COLOR_DISABLED = new Color(0.6f, 0.6f, 0.6f, 0.35f);

	private Collider _other;
	private RALNOFENCamera _cam;

    private float _startDistance;
    private float _startFOV;
    private Vector2 _startAngle;
    private Vector3 _startLookOffset;
	
	private float _curDeltaDistance;
	private float _curDeltaFOV;
	private Vector2 _curDeltaAngle;
	private Vector3 _curLookOffset;
	private float _entryTime;
	private bool _coroutineStarted;
	private float _timeDir = 1f;

	private void Awake()
	{
		_col = transform.GetComponent<Collider>();
		_colSphere = transform.GetComponent<SphereCollider>();
	}

	private void Start()
	{
		CheckCam();
	}

	private void CheckCam()
	{
		if (_cam == null)
		{
			_cam = FindObjectOfType(typeof (RALNOFENCamera)) as RALNOFENCamera;
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (!enabled)
		{
			return;
		}
		CheckCam();
		_other = other;
		// For example, camDistance 12 with a delta of 2 still applied gives a start of 10.
		_startDistance = _cam.camDistance - _curDeltaDistance;
		_startFOV = _cam.fieldOfView - _curDeltaFOV;
		_startAngle = _cam.camAngle - _curDeltaAngle;
		_startLookOffset = _cam.lookOffset - _curLookOffset;
		Tune();
		if (introMode)
		{
			ProcessActivateTime();
		}
		if (disableOnEnter)
		{
			enabled = false;
		}
	}


	public void OnTriggerExit(Collider other)
	{
		if (!enabled)
		{
			return;
		}
		CheckCam();
		Tune();
		ProcessActivateTime();
		if (disableOnExit && CalcDistance() >= 1f)
		{
			enabled = false;
		}
		_other = null;
	}
	
	
	private void ProcessActivateTime()
	{
		if (activateTime > 0f)
		{
			// Leaving past the midpoint (above 0.5) runs time forward toward the targets, and
			// leaving before it runs back toward the start values. Intro mode always runs forward.
			_timeDir = introMode ? 1 : CalcDistance() > 0.5f ? 1 : -1;
			if (!_coroutineStarted)
			{
				StartCoroutine(TuneByTime());
			}
		}		
	}

	private float CalcDistance()
	{
		float dist = 0f;
		if (_colSphere == null)
		{
			var dV = _other.transform.position - transform.position;
			dV.y = 0f;
			float dot = Vector3.Dot(dV, transform.forward);
			// For a box, the offset is projected on forward and divided by the z scale, so the
			// back face gives 0 and the front face 1. With scale z 10 and 2.5 forward, (2.5+5)/10
			// = 0.75.
			float len = dot + _col.transform.localScale.z * 0.5f;
			dist = len / _col.transform.localScale.z;
		}
		else
		{
			var dV = _other.transform.position - transform.position;
			// For a sphere, the value is 1 at the centre and falls to 0 at the scaled radius. With
			// radius 0.5, scale x 4 and distance 1, it gives 1 - 1/2 = 0.5.
			dist = 1.0f - dV.magnitude / (_col.transform.localScale.x*_colSphere.radius);
		}
		return dist;
	}

	private void ApplyChanges(float val)
	{
		var paramFactor = Mathf.Clamp01(val);
		// A curve with at least two keys reshapes the clamped factor; otherwise smoothstep eases
		// it.
		if (paramChangingSpeed.length > 1)
		{
			paramFactor = paramChangingSpeed.Evaluate(paramFactor); 
		}
		else
		{
			paramFactor = Mathf.SmoothStep(0, 1, paramFactor);			
		}
		_curDeltaDistance = (distance - _startDistance) * paramFactor;
		_curDeltaFOV = (fov - _startFOV) * paramFactor;
		_curDeltaAngle = (angle - _startAngle) * paramFactor;
		_curLookOffset = (lookOffset - _startLookOffset) * paramFactor;
		if (affectDistance)
		{
			_cam.camDistance = _startDistance + _curDeltaDistance;
		}
		if (affectFOV)
		{
			_cam.fieldOfView = _startFOV + _curDeltaFOV;
		}
		if(affectAngleX)
			_cam.camAngle.x = _startAngle.x + _curDeltaAngle.x;
		if(affectAngleY)
			_cam.camAngle.y = _startAngle.y + _curDeltaAngle.y;			
		if (affectLookOffset)
		{
			_cam.lookOffset = _startLookOffset + _curLookOffset;
		}
	}

	private void Tune()
	{
		if(activateTime>0f)
			return;
		ApplyChanges(CalcDistance());
	}

	private IEnumerator TuneByTime()
	{
		_coroutineStarted = true;
		do
		{
			// The factor stays 0 for the first delayTime seconds, and _entryTime runs up to
			// activateTime plus twice delayTime, giving a delay on each side of the blend.
			var val = (_entryTime - delayTime) / activateTime;
			val = Mathf.Clamp01(val);
			_entryTime += Time.deltaTime * _timeDir;
			_entryTime = Mathf.Clamp(_entryTime, 0f, activateTime + 2f * delayTime);
			ApplyChanges(val);
			yield return new WaitForEndOfFrame();
		} while (_entryTime > 0f && _entryTime < (activateTime + 2f * delayTime));
		// The final apply lands on the end reached: at 0 the value is negative and clamps to 0,
		// and at the top it exceeds 1 and clamps to 1.
		ApplyChanges((_entryTime - delayTime)/activateTime);
		_coroutineStarted = false;
		yield return null;
	}
	
	
	
	private void Update()
	{
		// Only position-driven zones blend here; timed zones are driven by the coroutine.
		if(_other!=null && activateTime==0f)
			Tune();
	}
}
