/*
 * Curve-driven skill camera move: Update samples the horizontal rotation, vertical rotation,
 * distance and field-of-view curves at one time value and hands all four to the cache's
 * SetParameter in that order.
 */
using System;
using UnityEngine;

/// <summary>
/// single skill camera data
/// </summary>
[Serializable]
public class SkillCamera
{
    public string cameraName;
    public float duration;
    public AnimationCurve horizontalRotation;
    public AnimationCurve verticalRotation;
    public AnimationCurve distance;
    public AnimationCurve fieldOfView;

    public void Update(float time, SkillCameraCache skillcam)
    {
        float rotH = horizontalRotation.Evaluate(time);
        float rotV = verticalRotation.Evaluate(time);
        float dist = distance.Evaluate(time);
        float fov = fieldOfView.Evaluate(time);
        skillcam.SetParameter(rotH, rotV, dist, fov);
    }
}
