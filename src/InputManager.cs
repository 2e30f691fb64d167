/*
 * The player's input in a battle. Its clients are the characters the player controls (the local
 * hero, taken on once it is in). A touch going down presses the attack key for them, lifting it
 * releases the key; commands go out through CommandManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private static InputManager _instance;
	private List<EWObject> _clients = new List<EWObject>();

	public static InputManager Instance
	{
		get { return _instance; }
	}

	public List<EWObject> Clients
	{
		get { return _clients; }
	}

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	void Update()
	{
		_clients.RemoveAll(delegate(EWObject client) { return client == null; });
		if (_clients.Count == 0)
		{
			ActionController hero = ObjectManager.Instance.GetMyActionController();
			if (hero != null)
			{
				_clients.Add(hero);
			}
		}
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				SendKey(EWCommand.CMD.INPUT_KEY_PRESS);
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				SendKey(EWCommand.CMD.INPUT_KEY_RELEASE);
			}
		}
		CommandManager.Instance.Flush();
	}

	private void SendKey(EWCommand.CMD cmd)
	{
		foreach (EWObject client in _clients)
		{
			CommandManager.Instance.Send(cmd, (int)EW_KEY_BIND.ATTACK_1, EW_PARAM_TYPE.INT, client.ObjectID, EWCommand.STATE.RIGHTNOW, true);
		}
	}
}
