/*
 * The battle camera rig. The level's camera mode picks which camera behaviour (an EWCamera of that
 * name) works out the view each frame from the target it follows; the rig then puts its camera
 * there, looking at the given point. Frozen, it keeps still (while a level loads). Skill cameras
 * play their curves through a SkillCameraCache.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public enum CameraMode
	{
		KCCamera = 0,
		RALNOFENCamera = 1,
		Rot3rdCamera = 2,
		EW2Camera = 3,
		CycleCamera = 4,
		FeatureCamera = 5,
	}

	private static CameraController _instance;

	public SkillCameraList skillCameraList;

	private Camera _camera;
	private EWCamera _currentCamera;
	private Transform _target;
	private bool _frozen = true;
	private SkillCameraCache _skillCameraCache = new SkillCameraCache();
	private List<AvatarController> _shadowCasters = new List<AvatarController>();

	public static CameraController Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		_camera = GetComponent<Camera>();
		if (_camera == null)
		{
			_camera = gameObject.AddComponent<Camera>();
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void SetCurrentCamera(CameraMode mode)
	{
		System.Type type = System.Type.GetType(mode.ToString());
		_currentCamera = GetComponent(type) as EWCamera;
		if (_currentCamera == null)
		{
			_currentCamera = gameObject.AddComponent(type) as EWCamera;
		}
	}

	public void SetTarget(Transform target)
	{
		_target = target;
	}

	public void Defreeze()
	{
		_frozen = false;
	}

	public void RemoveCharacterForShadow(AvatarController avatar)
	{
		_shadowCasters.Remove(avatar);
	}

	public void PreviewSkillCamera(int index)
	{
		if (index >= 0 && index < skillCameraList._skillCameraList.Count)
		{
			skillCameraList._skillCameraList[index].Update(0f, _skillCameraCache);
		}
	}

	void LateUpdate()
	{
		if (_frozen || _target == null || _currentCamera == null)
		{
			return;
		}
		Vector3 pos = transform.position;
		Vector3 lookat = _target.position;
		_currentCamera.UpdatePosAndRotation(_target, null, true, ref pos, ref lookat);
		transform.position = pos;
		if (lookat != pos)
		{
			transform.LookAt(lookat);
		}
	}
}
