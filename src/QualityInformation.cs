/*
 * Sets the Unity quality level, the shader LOD cap and the target frame rate from the device
 * level, and picks character texture sizes from that level. Call InitQualitySettings before use;
 * Awake does it for you.
 */
using UnityEngine;

public class QualityInformation : MonoBehaviour 
{
    // Use this for initialization
    private void Awake () 
    {
		InitQualitySettings();
    }
	
	public static void InitQualitySettings()
	{
		int devLevel;
		
		//LOD
		devLevel = GameSettings.Instance.LODSettings.GetDeviceLevel();
		Debug.Log("Level is " + devLevel);
		
		QualitySettings.SetQualityLevel(devLevel,true);
		int[] lod = {150, 250,250, 250,350};
		int lod_debug = 650;
		// For example, device level 3 gives lod[3] = 350, and level 7 is clamped to the last
		// index, so it also gives 350. DebugShader overrides both with 650.
		Shader.globalMaximumLOD = (GameSettings.Instance.DebugShader)?lod_debug:lod[Mathf.Min(devLevel,lod.Length-1)];
		
		//fps
		int fps = GameSettings.Instance.LODSettings.GetTargetFPS();
		Application.targetFrameRate =fps;
	}
	
	public static int GetCharacterTextureSize(CharacterGraphicsQuality quality)
	{
		int[] size = new int[] {
			256,
			256,
			512,
		};

		int[] size_low = new int[] {
			128,
			128,
			256,
		};
        
        int lowest_dev = 0;
        // Device levels at or below 0 use the smaller table, so quality index 2 gives 256 there
        // and 512 otherwise. The quality's int value must be 0 to 2.
        int[] choice = GameSettings.Instance.LODSettings.GetDeviceLevel() <= lowest_dev ? size_low : size;
		
		return choice[(int)quality];
	}
}
