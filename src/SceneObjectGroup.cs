/*
 * Marks a group of scene objects with settings and draws a coloured box gizmo; in Awake, also in
 * edit mode, it adds a SceneAssemblerSetup to its root if the scene has none.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SceneObjectGroup : MonoBehaviour {

	public int			priority;

	public bool			assembleVolume;
	public bool			assembleChildren = true;

	public GameObject[]	additionalTrees = new GameObject[0];

	public GameObject[]	ignoreList = new GameObject[0];


	public Color		gizmoColor = new Color( 0.9f, 0.7f, 0.6f, 0.8f);

	public SceneObjectGroup() {

	}

	void OnDrawGizmos() {
		Gizmos.color = gizmoColor;
		Gizmos.DrawCube( this.transform.position, transform.lossyScale );
	}

	void Awake() {
		SceneAssemblerSetup sas = GameObject.FindObjectOfType<SceneAssemblerSetup>();
		if( sas == null ) {
			transform.root.gameObject.AddComponent<SceneAssemblerSetup>();
		}
	}
}
