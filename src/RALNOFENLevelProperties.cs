/*
 * Per-level camera clip plane values, defaulting to 2 and 150 for x and y.
 */
using UnityEngine;

public class RALNOFENLevelProperties : MonoBehaviour 
{
	public Vector2 clipPlanes = new Vector2(2, 150);
}
