/*
 * Serializable group of effect settings sharing one event position and fire port name.
 */
using System;
using UnityEngine;

[Serializable]
public class MMediaEffectInfoList
{
    public EW_EFFECT_EVENT_POS _effectPos;
	public String _firePortName = String.Empty;
    public MMediaEffectInfo[] _effectInfos;
}
