/*
 * Box trigger zone that, when selected in the editor, draws its collider as a translucent orange
 * box with a stronger frame.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TrapTrigger : MonoBehaviour
{
	private Color	    COLOR = new Color(1.0f, 0.6f, 0.3f, 0.5f);
	private Color	    COLOR_FRAME = new Color(1.0f, 0.6f, 0.3f, 0.8f);





	void Awake()
	{
	}
	
	
	public void OnTriggerEnter(Collider other)
	{
	}


	public void OnTriggerExit(Collider other)
	{
	}

	private void OnDrawGizmosSelected()
	{
		BoxCollider	bc = transform.GetComponent<BoxCollider>();
		
		// The local-to-world matrix makes the box follow the object's rotation and scale.
		Gizmos.matrix = transform.localToWorldMatrix;
		
		Gizmos.color = COLOR;
		Gizmos.DrawCube(Vector3.zero, bc.size);
		
		Gizmos.color = COLOR_FRAME;
		Gizmos.DrawWireCube(Vector3.zero, bc.size);
	}
}
