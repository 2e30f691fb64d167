/*
 * Keeps key/value parameters in a Hashtable that starts empty or is JSON-decoded from a string,
 * grows through addParam, and is serialized back by encode.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenmetor.Utils;

public class MailBody  {
    private Hashtable _table;

    public MailBody() {
        _table = new Hashtable();
    }

    public MailBody(string info) {
        _table = (Hashtable)EW3Json.jsonDecode(info);
    }

    public void addParam(string key, object value) {
        // Hashtable.Add throws ArgumentException for a key already present, so each key can be
        // added only once.
        _table.Add(key, value);
    }

    public string encode() {
        return EW3Json.jsonEncode(_table);
    }

    /// <summary>
    /// Returns null both for an absent key and for a key stored with a null value.
    /// </summary>
    public object getValue(string key, Hashtable table) {
        if (table.Contains(key)) {
            return table[key];
        }
        return null;
    }

    public object getValue(string key) {
        return getValue(key, _table);
    }
}
