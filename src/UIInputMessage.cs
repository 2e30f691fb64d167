/*
 * Forwards an NGUI selection or input-change event as a SendMessage call named by functionName,
 * passing the event's value (the selected bool or the changed input object) to the target, or to
 * the target and every active object under it.
 */
using UnityEngine;

/// <summary>
/// Input Message_Improved sends out a string-based message to all listening scripts.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Input Message")]
public class UIInputMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	/// <summary>
	/// Picks which of the two callbacks forwards its value. The other one does nothing.
	/// </summary>
	public Trigger trigger = Trigger.OnSelect;
	public bool includeChildren = false;

	void Start() { }

	void OnSelect (bool selected)
	{
        if (trigger == Trigger.OnSelect)
        {
            Send(selected);
        }
    }

	void OnInputChanged (object o)
	{
		if (trigger == Trigger.OnInputChanged) Send(o);
	}

	void Send (object o)
	{
		if (string.IsNullOrEmpty(functionName)) return;
		// Once defaulted, the target stays set to this object for later sends.
		if (target == null) target = gameObject;

		if (includeChildren)
		{
			// The result includes the target itself, so it receives the message too.
			// DontRequireReceiver keeps objects without that method silent.
			Transform[] transforms = target.GetComponentsInChildren<Transform>();
			for (int i = 0, imax = transforms.Length; i < imax; ++i)
			{
				Transform t = transforms[i];
				t.gameObject.SendMessage(functionName, o, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, o, SendMessageOptions.DontRequireReceiver);
		}
	}

	public enum Trigger
	{
		OnSelect,
		OnInputChanged
	}
}
