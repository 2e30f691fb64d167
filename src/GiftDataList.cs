/*
 * ScriptableObject asset holding an ordered list of GiftData entries, editable in Unity.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftDataList : ScriptableObject
{
    public List<GiftData> _dataList = new List<GiftData>();
}
