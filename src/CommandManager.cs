/*
 * Delivers commands to battle objects by id. RIGHTNOW commands run at once; the others wait for
 * Flush, which the player's input runs once a frame. A command for an id nobody holds is dropped.
 */
using System.Collections.Generic;

public class CommandManager
{
	private static CommandManager _instance;
	private List<EWCommand> _queue = new List<EWCommand>();

	public static CommandManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CommandManager();
			}
			return _instance;
		}
	}

	public void Send(EWCommand.CMD cmd, object param1, EW_PARAM_TYPE type1, int objectID, EWCommand.STATE state, bool isLocal)
	{
		Send(cmd, param1, type1, null, EW_PARAM_TYPE.NONE, null, EW_PARAM_TYPE.NONE, objectID, state, isLocal);
	}

	public void Send(EWCommand.CMD cmd, object param1, EW_PARAM_TYPE type1, object param2, EW_PARAM_TYPE type2, object param3, EW_PARAM_TYPE type3, int objectID, EWCommand.STATE state, bool isLocal)
	{
		EWCommand command = new EWCommand();
		command.Set(cmd, param1, type1, param2, type2, param3, type3, objectID, state, isLocal);
		if (state == EWCommand.STATE.RIGHTNOW)
		{
			Deliver(command);
		}
		else
		{
			_queue.Add(command);
		}
	}

	public void Flush()
	{
		List<EWCommand> commands = _queue;
		_queue = new List<EWCommand>();
		foreach (EWCommand command in commands)
		{
			Deliver(command);
		}
	}

	private void Deliver(EWCommand command)
	{
		EWObject target = ObjectManager.Instance.GetObject(command._objectID);
		if (target != null)
		{
			target.HandleCommand(command);
		}
	}
}
