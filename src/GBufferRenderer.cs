/*
 * Before each render, this camera copies the reference camera's field of view and clip planes, and
 * publishes that camera's matrices to DeferredShadingRenderer.
 */
using UnityEngine;

public class GBufferRenderer : MonoBehaviour {
    Camera _coreCamera;
    public Camera _referenceCamera;

    void Awake() {
        _coreCamera = GetComponent<Camera>();
    }

    void OnPreRender() {
        _coreCamera.fieldOfView = _referenceCamera.fieldOfView;
        _coreCamera.nearClipPlane = _referenceCamera.nearClipPlane;
        _coreCamera.farClipPlane = _referenceCamera.farClipPlane;
        // These are static, so the deferred pass reads whichever camera rendered last.
        DeferredShadingRenderer.InverseProjectMatrix = _referenceCamera.projectionMatrix.inverse;
        DeferredShadingRenderer.CameraMatrix = _referenceCamera.worldToCameraMatrix;
    }
}
