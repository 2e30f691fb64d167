/*
 * Enables an OnScreenLog on the same object only in debug builds.
 */
using UnityEngine;

public class ComponentController : MonoBehaviour {

    // Use this for initialization
    void Start () {
		OnScreenLog comp = GetComponent<OnScreenLog>();
		if(comp != null) {
			comp.enabled = Debug.isDebugBuild;
		}
    }
}
