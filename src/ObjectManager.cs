/*
 * Keeps every live battle object by id and knows the local player's character. Clear forgets the
 * level's objects when the level is left.
 */
using System.Collections.Generic;

public class ObjectManager
{
	private static ObjectManager _instance;
	private Dictionary<int, EWObject> _objects = new Dictionary<int, EWObject>();
	private int _nextID = 1;

	public static ObjectManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ObjectManager();
			}
			return _instance;
		}
	}

	public int Register(EWObject obj)
	{
		int id = _nextID++;
		_objects[id] = obj;
		return id;
	}

	public void Unregister(EWObject obj)
	{
		_objects.Remove(obj.ObjectID);
	}

	public EWObject GetObject(int id)
	{
		EWObject obj;
		if (_objects.TryGetValue(id, out obj) && obj != null)
		{
			return obj;
		}
		return null;
	}

	/// <summary>
	/// The character the local player controls, or null outside a battle.
	/// </summary>
	public ActionController GetMyActionController()
	{
		foreach (EWObject obj in _objects.Values)
		{
			ActionController ac = obj as ActionController;
			if (ac != null && ac.IsPlayerSelf)
			{
				return ac;
			}
		}
		return null;
	}

	public void Clear()
	{
		_objects.Clear();
	}
}
