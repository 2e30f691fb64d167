/*
 * Keeps the camera on a level circle of _radius around the target, raised by _camHeight, and keeps
 * its current bearing.
 */
using UnityEngine;

public class CycleCamera : EWCamera
{
    public float _radius;
    public float _camHeight;
    public override void UpdatePosAndRotation(Transform target, Transform target2, bool enableClamp, ref Vector3 pos,
        ref Vector3 lookat)
    {
        lookat = target.position + Vector3.up*heightOffset;
        Vector3 d = pos - lookat;
        d.y = 0;
        pos = lookat + d.normalized*_radius + Vector3.up*_camHeight;
    }
}
