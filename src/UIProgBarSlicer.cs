/*
 * Holds one label reference, value, and has no behaviour.
 */
using UnityEngine;

public class UIProgBarSlicer : MonoBehaviour {
	public UILabel value;
}
