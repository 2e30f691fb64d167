/*
 * Holds an animation index, its action type and a context-dependent parameter.
 */
using UnityEngine;

public class AniSwitch
{
    //애니 인덱스
    public EW_All_ANI_ENUM _aniIdx;
    //액션 타입
    public AvatarController.AnimType _type;
    //문맥에 따른 파라메터.
    public int _parameter;
}
