/*
 * Builds the materials a character is drawn with (body and equipment). Drawing is not done here:
 * a material instance only keeps what it was given.
 */
using UnityEngine;

public enum CharacterGraphicsQuality
{
	Low = 0,
	Medium = 1,
	High = 2,
}

public class MaterialBuilder : MonoBehaviour
{
	public virtual MaterialInst CreateMaterialForBody(Renderer[] renderers, Material origin, CharacterGraphicsQuality quality)
	{
		return null;
	}

	public virtual void UpdateMaterialOfEquipment(MaterialInst inst, Renderer[] equipments, string[] avatarPartNames, Texture2D source, Texture2D normal, Color blendColor, CharacterGraphicsQuality quality)
	{
	}
}

public class MaterialInst
{
}

/// <summary>
/// One material shared by every renderer it is set on.
/// </summary>
public class SharedTextureMaterialInst : MaterialInst
{
	private Material _material;

	public void InitWithTexAndMat(Material origin)
	{
		_material = origin;
	}

	public void SetMaterialOfRenderer(Renderer renderer)
	{
		renderer.sharedMaterial = _material;
	}
}
