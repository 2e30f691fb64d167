/*
 * Typed configuration entries: each shares an id and a type string from the base class and adds
 * one value, of type int, bool, string or float.
 */
using UnityEngine;

[System.Serializable]
public class BaseConfigData{
	public string _id;
	public string _type;
}

[System.Serializable]
public class IntConfigData: BaseConfigData{
	public int _value;
}

[System.Serializable]
public class BoolConfigData: BaseConfigData{
	public bool _value;
}

[System.Serializable]
public class StringConfigData: BaseConfigData{
	public string _value;
}

[System.Serializable]
public class FloatConfigData: BaseConfigData{
	public float _value;
}
