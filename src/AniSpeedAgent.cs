/*
 * The hit-stop of a blow: when a weapon bites into something hard, the attacker's animation runs
 * at hitSpeed for the minimum time plus the minimum last time, then at full speed again.
 */
public class AniSpeedAgent
{
	private float _speed = 1f;
	private float _slowTime;

	public float Speed
	{
		get { return _speed; }
	}

	public void SlowDownAnimation(float slowDownOfSlow, float slowDownOfSole, float hitSpeed, float hitSpeedMinTime, float hitSpeedMinLastTime, float dumpReduce)
	{
		_speed = hitSpeed;
		_slowTime = hitSpeedMinTime + hitSpeedMinLastTime;
	}

	public void Update(float deltaTime)
	{
		if (_slowTime > 0f)
		{
			_slowTime -= deltaTime;
			if (_slowTime <= 0f)
			{
				_speed = 1f;
			}
		}
	}
}
