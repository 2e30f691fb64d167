/// <summary>
/// Trigger callback that reports true only once the trigger info shows zero living enemies.
/// </summary>
public class KillAllBornPoint : BornPointCallback
{	
	public override bool OnCallback(ActivedTriggerInfo info)
	{
		return info._alived == 0;
	}	
}
