/*
 * Town tutorial step records are serialized into a ScriptableObject list, each linking to a
 * predecessor id and carrying a level, tip ids and flags.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TutorialTown
{
    public string _id = string.Empty;
    public string _preId = string.Empty;
    public bool _isOpen = false;
    public bool _only_once = false;
    public string _level = string.Empty;
    public string _tipIds = string.Empty;

    public int analyticStepNumber = -1;
}

public class TutorialTownList : ScriptableObject 
{
    public List<TutorialTown> _dataList = new List<TutorialTown>();
}
