/*
 * Groups effect lists by event position, so one PlayEffect call plays every effect in every list
 * registered for that position, and StopEffect stops every effect in every list. _mmEffectInfoList
 * must be assigned before either call, or the loops throw.
 */
using UnityEngine;
using System;

[Serializable]
public class MMediaEffectInfoMap
{
    public MMediaEffectInfoList[] _mmEffectInfoList;

    public MMediaEffectInfoMap()
    {
    }

    public void PlayEffect(EW_EFFECT_EVENT_POS eeep, ActionController ac, System.Object param1)
    {
        // 기타 플레이어의 이펙트는 발생시키지 않는다
        if (null != ac && true == ac.IsPlayer && false == ac.IsPlayerSelf)
            return;

        // Only AT_FIREBULLET reads param1, which is cast to the fire port name; for every other
        // position param1 is ignored.
        string portname = string.Empty;
        if (eeep == EW_EFFECT_EVENT_POS.AT_FIREBULLET)
            portname = (string)param1;

        for (int i = 0; i < _mmEffectInfoList.Length; ++i)
        {
            // For example, with portname "L", an AT_FIREBULLET list whose _firePortName is "L" or
            // empty plays, while one with "R" is skipped.
            if (_mmEffectInfoList[i]._effectPos == eeep)
            {
                // AT_FIREBULLET 이펙트의 경우,
                // 이펙트 위치값이 들어있으면서 매칭되는 포트이름을 발견하거나
                // 이펙트 위치값은 들어있는데 이펙트 리스트의 포트명이 공백인 경우에만 발동시킨다.
                if (_mmEffectInfoList[i]._effectPos != EW_EFFECT_EVENT_POS.AT_FIREBULLET
                 || (_mmEffectInfoList[i]._effectPos == EW_EFFECT_EVENT_POS.AT_FIREBULLET && (portname == _mmEffectInfoList[i]._firePortName || _mmEffectInfoList[i]._firePortName == string.Empty)))
                {

                    MMediaEffectInfo[] aaa = _mmEffectInfoList[i]._effectInfos;
                    foreach (MMediaEffectInfo bbb in aaa)
                    {
                        bbb.PlayEffect();
                    }
                }
            }
        }
    }

    public void StopEffect()
    {
        foreach (MMediaEffectInfoList mInfoList in _mmEffectInfoList)
        {
            foreach (MMediaEffectInfo mEffectList in mInfoList._effectInfos)
            {
                mEffectList.StopEffect();
            }
        }
    }
}
