/*
 * Base for camera behaviours: lens, height and speed-curve settings plus a virtual hook, empty
 * here, that subclasses override to write position and look-at.
 */
using UnityEngine;

public class EWCamera : MonoBehaviour
{
    public float fieldOfView;
    public float fovFactorOnPhone;
    public float heightOffset;
    public Vector2 clipPlanes;
    public AnimationCurve _cameraSpeedCurve;
    public AnimationCurve _targetSpeedCurve;

    public bool NeedRotateBlend
    {
        get { return _needRotateBlend; }
        set { _needRotateBlend = value; }
    }

    protected bool _needRotateBlend = true;

    public virtual void UpdatePosAndRotation(Transform target, Transform target2, bool enableClamp, ref Vector3 pos,
        ref Vector3 lookat)
    {
    }

    private void Start()
    {
        RALNOFENLevelProperties sceneData = FindObjectOfType<RALNOFENLevelProperties>();
        // When the scene has one, its clip planes replace the inspector value.
        if (sceneData != null)
        {
            clipPlanes = sceneData.clipPlanes;
        }
    }
}
