/*
 * One effect an attack shows at an event (a particle, a sound). Effects are pictures and sounds
 * only and are not played here.
 */
using System;

[Serializable]
public class MMediaEffectInfo
{
	public void PlayEffect()
	{
	}

	public void StopEffect()
	{
	}
}
