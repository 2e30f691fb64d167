/*
 * Hands the scene light that lights the heroes to the character shaders: its direction and
 * colour, refreshed when the selection moves the light.
 */
using UnityEngine;

public class LightBinder : MonoBehaviour
{
    public Light _light;

    public void UpdateLightParams()
    {
        Shader.SetGlobalVector("_CharLightDir", -_light.transform.forward);
        Shader.SetGlobalColor("_CharLightColor", _light.color);
    }
}
