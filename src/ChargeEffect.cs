/*
 * Serializable wrapper around an array of character effect values for charging.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class ChargeEffect
{
	public EW_CHARACTER_EFFECT[] _chargeEffect;
	
	public ChargeEffect()
	{
	}
}
