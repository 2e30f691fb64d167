/*
 * Puts the camera behind target as seen from target2, or from the origin if target2 is null,
 * _distance beyond target and _birdView above target2, with optional speed clamping.
 */
using UnityEngine;

public class Rot3rdCamera : EWCamera
{
    public float _distance;
    public float _birdView;

    public override void UpdatePosAndRotation(Transform target, Transform target2, bool enableClamp, ref Vector3 pos,
        ref Vector3 lookat)
    {
        Vector3 oldPos = pos;
        Vector3 toward = target2 == null ? Vector3.zero : target2.position;
        Vector3 toPos = toward - target.position;
        toPos.y = 0;
        Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, toPos);
        Vector3 toOfs = rotation*(Vector3.back*(_distance + toPos.magnitude));
        toOfs.y = _birdView;
        lookat = toward + Vector3.up*heightOffset;
        pos = toward + toOfs;
        if (enableClamp)
        {
            Vector3 delta = pos - oldPos;
            delta.y = 0;
            float a = delta.magnitude;
            // a becomes minus the excess, so the horizontal step is capped: a move of 3 with curve
            // value 1 moves 1.
            a = Mathf.Min(_cameraSpeedCurve.Evaluate(a), a) - a;
            pos = pos + a*delta.normalized;
            Vector3 distevect = pos - toward;
            distevect.y = 0;
            // Pushes the camera outward to at least gap plus _distance from toward, and never
            // pulls it inward.
            pos = pos + distevect.normalized*Mathf.Max(0, toPos.magnitude + _distance - distevect.magnitude);
        }
    }
}
