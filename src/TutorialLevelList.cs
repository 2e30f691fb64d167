/*
 * Tutorial step records are serialized into a ScriptableObject list. Each step holds separate
 * start and finish id strings for three classes. StartIds and FinishIds return the set for the
 * player's current role.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TutorialLevel
{
    public string _id = string.Empty;
    public string _preId = string.Empty;
    public string _startIds_mage = string.Empty;
    public string _startIds_warrior = string.Empty;
    public string _startIds_monk = string.Empty;
    public string _finishIds_mage = string.Empty;
    public string _finishIds_warrior = string.Empty;
    public string _finishIds_monk = string.Empty;

    /// <summary>
    /// These are defaults for new entries, and values stored in the asset replace them.
    /// </summary>
    public float _start_time = 100000f;
    public float _finish_time = 3f;
    public bool _only_once = false;
    public int analyticStepNumber = -1;

    public string StartIds
    {
        get
        {
            // Role 0 reads the mage field and 1 the warrior field. Any other value, negative ones
            // included, falls back to the monk field.
            int curRole = PlayerInfoManager.Singleton.AccountProfile._curRole;
            if (curRole == 0)
                return _startIds_mage;
            else if (curRole == 1)
                return _startIds_warrior;
            else
                return _startIds_monk;
        }
    }

    public string FinishIds
    {
        get
        {
            int curRole = PlayerInfoManager.Singleton.AccountProfile._curRole;
            if (curRole == 0)
                return _finishIds_mage;
            else if (curRole == 1)
                return _finishIds_warrior;
            else
                return _finishIds_monk;
        }
    }
}

public class TutorialLevelList : ScriptableObject
{
    public List<TutorialLevel> _dataList = new List<TutorialLevel>();
}
