/*
 * Ignores the passed targets and frames _realTarget from the fixed offset _translation, looking at
 * a point heightOffset above it.
 */
using UnityEngine;

public class FeatureCamera : EWCamera
{
    public Transform _realTarget;
    public Vector3 _translation;

    public override void UpdatePosAndRotation(Transform target, Transform target2, bool enableClamp, ref Vector3 pos,
        ref Vector3 lookat)
    {
        lookat = _realTarget.position + Vector3.up*heightOffset;
        pos = lookat + _translation;
    }
}
