/*
 * The game's global key/value settings. The asset holds one list per value type; initMap puts
 * them into one table read by getConfig. Live-ops values set through SetValue override an entry
 * until Reset puts the asset's values back.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalConfig : ScriptableObject
{
    public List<IntConfigData> _intConfigs = new List<IntConfigData>();
    public List<FloatConfigData> _floatConfigs = new List<FloatConfigData>();
    public List<BoolConfigData> _boolConfigs = new List<BoolConfigData>();
    public List<StringConfigData> _stringConfigs = new List<StringConfigData>();

    private Dictionary<string, object> _map = new Dictionary<string, object>();

    public void initMap()
    {
        _map.Clear();
        foreach (IntConfigData data in _intConfigs) _map[data._id] = data._value;
        foreach (FloatConfigData data in _floatConfigs) _map[data._id] = data._value;
        foreach (BoolConfigData data in _boolConfigs) _map[data._id] = data._value;
        foreach (StringConfigData data in _stringConfigs) _map[data._id] = data._value;
    }

    /// <summary>
    /// The value (int, float, bool or string) for the key, or null when there is none.
    /// </summary>
    public object getConfig(string key)
    {
        object value;
        return _map.TryGetValue(key, out value) ? value : null;
    }

    public void SetValue(BaseConfigData data)
    {
        if (data is IntConfigData) _map[data._id] = ((IntConfigData)data)._value;
        else if (data is FloatConfigData) _map[data._id] = ((FloatConfigData)data)._value;
        else if (data is BoolConfigData) _map[data._id] = ((BoolConfigData)data)._value;
        else if (data is StringConfigData) _map[data._id] = ((StringConfigData)data)._value;
    }

    public void Reset()
    {
        initMap();
    }
}
