/*
 * The camera values a skill camera's curves give at one moment: turn around and over the target,
 * distance and field of view.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillCameraCache
{
	public float _rotationH;
	public float _rotationV;
	public float _distance;
	public float _fieldOfView;

	public void SetParameter(float rotationH, float rotationV, float distance, float fieldOfView)
	{
		_rotationH = rotationH;
		_rotationV = rotationV;
		_distance = distance;
		_fieldOfView = fieldOfView;
	}
}

/// <summary>
/// The skill cameras of the game, found by name.
/// </summary>
public class SkillCameraList : ScriptableObject
{
	public List<SkillCamera> _skillCameraList = new List<SkillCamera>();

	public int GetIndex(string cameraName)
	{
		return _skillCameraList.FindIndex(delegate(SkillCamera c) { return c.cameraName == cameraName; });
	}
}
