/*
 * Holds a list of materials, materialsWithNormals, and nothing else.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneAssemblerSetup : MonoBehaviour {

	public List<Material>	materialsWithNormals = new List<Material>();


	public SceneAssemblerSetup() {
	}
}
