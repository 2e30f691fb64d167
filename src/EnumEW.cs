/*
 * Holds the numbers an attack carries and the defence arrays a character holds, and picks one
 * elemental damage type at random from the attack's positive element points.
 */
using System.Collections.Generic;

public class AttackInfo
{
    public float _damageScale = 1f;
    public float[] _attackPoints;
    public float[] _bufferData;
    public float _criticalChance;
    public float _criticalPercents;
    public EW_HIT_TYPE _hitType;
    public float _effectTime;
    public string _skillName = string.Empty;
    public bool _isFromSkill;
    public int _pushStrength;
    public float _pushTime;
    public float _pushAngle;
    public bool _pushByPoint;

    //实际伤害类型
    public EW_DAMAGE_TYPE _damageType;

    /// <summary>
    /// 获得攻击的元素类型，随机选择一个元素
    /// </summary>
    public EW_DAMAGE_TYPE GetElementDamageType()
    {
        List<int> indexList = new List<int>();

        //从物理攻击点后开始，按照元素属性计算
        for (int i = 1; i < _attackPoints.Length; ++i)
        {
            if (_attackPoints[i] > 0.0f)
            {
                indexList.Add(i);
            }
        }

        // An attack with no positive points past slot 0 gets NONE, and so does a one-slot array.
        if (indexList.Count == 0)
        {
            return EW_DAMAGE_TYPE.NONE;
        }

        EW_DAMAGE_TYPE damageTypeResult = EW_DAMAGE_TYPE.NONE;
        int randomIndex = UnityEngine.Random.Range(0, indexList.Count);
        // Slot 0 is skipped and the chosen slot is shifted by one before the cast. Example: points
        // {10, 0, 5, 3} give list {2, 3}; Range(0, 2) returns 0 or 1, so the result is
        // (EW_DAMAGE_TYPE)3 or 4.
        int indexResult = indexList[randomIndex] + 1;
        damageTypeResult = (EW_DAMAGE_TYPE)indexResult;

        return damageTypeResult;
    }
}

public class DefenseInfo
{
    public float[] _defensePoints;
    public float[] _defensePercents;

    public DefenseInfo()
    {
        _defensePoints = new float[5];
        _defensePercents = new float[5];
    }
}
