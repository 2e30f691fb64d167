/*
 * The deferred renderer's shared state: the frame buffer post-processing draws into and the
 * matrices of the camera it renders for.
 */
using UnityEngine;

public class DeferredShadingRenderer : MonoBehaviour
{
	public static RenderTexture FBuffer;
	public static Matrix4x4 InverseProjectMatrix;
	public static Matrix4x4 CameraMatrix;
}
