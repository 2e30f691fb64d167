/*
 * A character of the running level, made once while the level loads and then switched on and off
 * by triggers: InitCharacter builds it (through CharacterFactory) and hides it, Active places it
 * and wakes it, Deactive hides it again, Unload destroys it.
 */
using UnityEngine;

[System.Serializable]
public class CharacterInstance
{
	public int _index;
	public GameObject _inst;
	public ActionController _actionController;
	public AvatarController _avatarController;

	public void InitCharacter(string label, string ownerId)
	{
		_inst = CharacterFactory.Singleton.CreateCharacter(label, ownerId, this is HeroInstance);
		_actionController = _inst.GetComponent<ActionController>();
		_actionController._characterIndex = _index;
		_avatarController = _actionController._avatarController;
		_inst.SetActive(false);
	}

	public virtual void Active(Vector3 pos, float rotY = 0)
	{
		_actionController.ThisTransform.position = pos;
		_actionController.ThisTransform.rotation = Quaternion.Euler(0f, rotY, 0f);
		_inst.SetActive(true);
		_actionController.AIUse.SetNextState(AIAgent.STATE.IDLE, true);
	}

	public void Deactive()
	{
		if (_inst != null)
		{
			_inst.SetActive(false);
		}
	}

	public void Unload()
	{
		if (_inst != null)
		{
			Object.Destroy(_inst);
			_inst = null;
		}
	}
}
