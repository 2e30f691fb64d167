/*
 * Follows the target at the fixed offset translation from a look-at point that sits heightOffset
 * above it.
 */
using UnityEngine;

public class EW2Camera : EWCamera
{
    public Vector3 translation;
    public override void UpdatePosAndRotation(Transform target, Transform target2, bool enableClamp, ref Vector3 pos,
        ref Vector3 lookat)
    {
        Vector3 oldLookat = lookat;
        lookat = target.position + Vector3.up*heightOffset;
        if (enableClamp)
        {
            Vector3 delta = lookat - oldLookat;
            float length = delta.magnitude;
            if (length > float.Epsilon)
            {
                // The curve turns the distance moved into an allowed step, and Min keeps that step
                // no longer than the real move.
                length = Mathf.Min(_targetSpeedCurve.Evaluate(length), length);
                lookat = oldLookat + delta.normalized*length;
            }
        }
        pos = lookat + translation;
    }
}
