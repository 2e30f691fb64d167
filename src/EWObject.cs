/*
 * Base of every object that takes part in a battle: it gets an id from ObjectManager when it wakes
 * and gives it back when destroyed, so commands can be sent to it by id. ACOwner is the character
 * the object belongs to (a character is its own owner).
 */
using UnityEngine;

public class EWObject : MonoBehaviour
{
	protected int _objectID = -1;
	protected ActionController _acOwner;
	public bool _beActive = true;

	public int ObjectID
	{
		get { return _objectID; }
	}

	public ActionController ACOwner
	{
		get { return _acOwner; }
		set { _acOwner = value; }
	}

	protected virtual void Awake()
	{
		_objectID = ObjectManager.Instance.Register(this);
	}

	protected virtual void OnDestroy()
	{
		ObjectManager.Instance.Unregister(this);
	}

	/// <summary>
	/// Runs a command CommandManager delivered to this object; plain objects ignore commands.
	/// </summary>
	public virtual void HandleCommand(EWCommand cmd)
	{
	}
}

/// <summary>
/// A part of a battle object (brain, jump, effects ...) that is set up with the object it serves.
/// </summary>
public interface EWAgent
{
	void Init(EWObject owner);
}
