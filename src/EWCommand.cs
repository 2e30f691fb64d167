/*
 * One command for a battle object: what to do, up to three typed parameters, the object it is for,
 * and whether it runs at once or with the next frame's commands.
 */
public class EWCommand
{
	public enum CMD
	{
		NONE,
		STOP,
		MOVE_TO_POINT,
		STOP_IS_ARRIVE_POINT,
		INPUT_KEY_PRESS,
		INPUT_KEY_RELEASE,
		REVIVE,
		MAX,
	}

	public enum STATE
	{
		RIGHTNOW,
		NEXTFRAME,
	}

	public CMD _cmd = CMD.NONE;
	public object _param1;
	public EW_PARAM_TYPE _paramType1;
	public object _param2;
	public EW_PARAM_TYPE _paramType2;
	public object _param3;
	public EW_PARAM_TYPE _paramType3;
	public int _objectID = -1;
	public STATE _state = STATE.RIGHTNOW;
	public bool _isLocal = true;

	public void Set(CMD cmd, object param1, STATE state, bool isLocal)
	{
		Set(cmd, param1, EW_PARAM_TYPE.NONE, null, EW_PARAM_TYPE.NONE, null, EW_PARAM_TYPE.NONE, -1, state, isLocal);
	}

	public void Set(CMD cmd, object param1, EW_PARAM_TYPE type1, object param2, EW_PARAM_TYPE type2, object param3, EW_PARAM_TYPE type3, int objectID, STATE state, bool isLocal)
	{
		_cmd = cmd;
		_param1 = param1;
		_paramType1 = type1;
		_param2 = param2;
		_paramType2 = type2;
		_param3 = param3;
		_paramType3 = type3;
		_objectID = objectID;
		_state = state;
		_isLocal = isLocal;
	}
}
