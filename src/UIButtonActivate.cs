/*
 * On click, sets the target's active state to state: true shows the target, false hides it, and
 * nothing happens when there is no target.
 */
using UnityEngine;

/// <summary>
/// This script allows buttons or collider click events to be connected.
/// Example: When the parent node's collider is clicked on, this script will activate the specified target object.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick()
    {
        if (target != null)
        {
            NGUITools.SetActive(target, state);
        }
    }
}
