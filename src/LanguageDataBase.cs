/*
 * Asset holding the key and text pairs of one language's strings.
 */
using UnityEngine;

[System.Serializable]
public class LanguageTextEntry
{
    public string key;
    public string text;
}

public class LanguageDataBase : ScriptableObject
{
    public LanguageTextEntry[] stringTable;
}
