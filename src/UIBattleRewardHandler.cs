/*
 * Shows a battle reward icon by loading a texture from asset bundles into the icon renderer's
 * material.
 */
using UnityEngine;
using Zenmetor.AssetBundles;

public class UIBattleRewardHandler : MonoBehaviour
{
	
	public MeshRenderer _background;
	public MeshRenderer _icon;
	
	
	private void Start(){
	}
	
	public void SetIcon(string icon){
		var tex = AssetBundles.Load(icon) as Texture;
		// Accessing .material gives this renderer its own material instance, so other renderers
		// keep their texture.
		_icon.material.mainTexture = tex;
	}
	
}
