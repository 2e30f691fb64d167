using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

#if UNITY_EDITOR
using UnityEditor;
#endif


/*
 * 애니명과 매칭되는 해쉬.
 */
[Serializable]
public class EWAnimationInfoDetails
{
    public String _animationName;
    public int _nameHashCode;
    public float _speed;
    public bool _haveJumpCondition;
    public int _jumpCondition = -1;
	public String _uidString = String.Empty;
}


[Serializable]
public class EWAnimationInfo : ScriptableObject
{
    public int z;
    
    public List<EWAnimationInfoDetails> _animationInfo;

    public static int SortByName(EWAnimationInfoDetails a, EWAnimationInfoDetails b)
    {
        return string.Compare(a._animationName, b._animationName);
    }

    public void RefreshList()
    {
        _animationInfo.Sort(SortByName);
    }
}
