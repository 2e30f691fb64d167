/*
 * Hands the light that lights the heroes on the character select stage to the materials of the
 * models under its root: the light's direction and colour, refreshed when the selection moves it.
 */
using UnityEngine;

public class LightBinder : MonoBehaviour
{
    public Light _light;
    public Transform _modelsRoot;

    public void UpdateLightParams()
    {
        Vector3 direction = -_light.transform.forward;
        foreach (Renderer modelRenderer in _modelsRoot.GetComponentsInChildren<Renderer>())
        {
            if (modelRenderer.sharedMaterial == null)
            {
                continue;
            }
            modelRenderer.sharedMaterial.SetVector("_LightDir", new Vector4(direction.x, direction.y, direction.z, 0f));
            modelRenderer.sharedMaterial.SetColor("_LightColor", _light.color);
        }
    }
}
