/*
 * Holds one record's key-value pairs for data sources to fill and stores to read back. Add throws
 * on a repeated key, so every source filling the same record needs distinct keys. Clear empties
 * the record for reuse.
 */
using System;
using System.Collections.Generic;


public class FPSMemRecord
{
    public IEnumerable<KeyValuePair<string, object>> Data()
    {
        foreach (KeyValuePair<string, object> pair in _dict)
        {
            yield return pair;
        }
    }

    public void Add(string key, object value)
    {
        _dict.Add(key, value);
    }

    public void Clear()
    {
        _dict.Clear();
    }

    private Dictionary<string, System.Object> _dict = new Dictionary<string, object>();
}
