/*
 * Asset of named shake presets, each an animation name with a scale and a time.
 */
using System;
using UnityEngine;

[Serializable]
public class SHAKE
{
    public string _name;
    public string _animation;
    public float _scale;
    public float _time;
}

public class ShakeData : ScriptableObject
{
    public SHAKE[] _shakeData;
}
