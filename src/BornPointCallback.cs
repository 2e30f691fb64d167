/*
 * Base callback for activated born-point triggers; by default it never reports the trigger's
 * condition as met.
 */
using UnityEngine;

public class BornPointCallback
{
	public virtual bool OnCallback(ActivedTriggerInfo info)
	{
		return false;
	}
}
