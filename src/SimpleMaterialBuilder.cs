/*
 * Builds one SharedTextureMaterialInst from the origin material and assigns it to every body
 * renderer. Equipment renderers later go through the same instance, so body and equipment share
 * it.
 */
using UnityEngine;

public class SimpleMaterialBuilder : MaterialBuilder {
    public SimpleMaterialBuilder() {
    }
    public override MaterialInst CreateMaterialForBody(Renderer[] renderers, Material origin, CharacterGraphicsQuality quality) {
        SharedTextureMaterialInst inst = new SharedTextureMaterialInst();
        inst.InitWithTexAndMat(origin);
        foreach (var r in renderers) {
            inst.SetMaterialOfRenderer(r);
        }
        return inst;
    }

    public override void UpdateMaterialOfEquipment(MaterialInst inst, Renderer[] equipments, string[] avatarPartNames, Texture2D source, Texture2D normal, Color blendColor, CharacterGraphicsQuality quality) {
        // Expects the instance made by CreateMaterialForBody. Part names, textures, tint and
        // quality are unused here.
        SharedTextureMaterialInst stMat = inst as SharedTextureMaterialInst;
        foreach (var eq in equipments) {
            stMat.SetMaterialOfRenderer(eq);
        }
    }
}
