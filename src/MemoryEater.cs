/*
 * Empty component; it carries no fields or behaviour of its own.
 */
using UnityEngine;

public class MemoryEater : MonoBehaviour {

	public MemoryEater() {
	}
}
