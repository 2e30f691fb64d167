/*
 * Pet equipment holding model paths and a spawned model, which is destroyed together with this
 * component.
 */
using System;
using UnityEngine;




public class EWPet : EWEquipmentsBase
{
	
	public string _petPath;
	
	public string[] _evolutionPetPathes;
	
	private GameObject _instance;
	
	public void SetInstance(GameObject go)
	{
		this._instance = go;
	}
	
	protected override void OnDestroy()
	{
		if (this._instance != null)
		{
			UnityEngine.Object.Destroy(this._instance);
		}
	}
}
