/*
 * Holds serializable settings for a bound character effect: the effect id (INVALID by default), a
 * start/end pair defaulting to 0 and 1, and an optional parent slot override, plus two runtime
 * flags.
 */
using System;

[Serializable]
public class BindEffectInfo
{
    public EW_CHARACTER_EFFECT _bindEffect = EW_CHARACTER_EFFECT.INVALID;
    public float _startPercent = 0;
    public float _endPercent = 1;

    public bool _useParentSlotOverride = false;   // if set, use _parentSlotOverride as links(default)
    public EnumEquipSlot _parentSlotOverride = EnumEquipSlot.belt;

    /// <summary>
    /// Plain runtime flags, read and written only through the properties below.
    /// </summary>
    private bool _isPlaying = false;
    private bool _hasPlayed = false;

    public bool IsPlaying
    {
        get { return _isPlaying; }
        set { _isPlaying = value; }
    }

    public bool HasPlayed
    {
        get
        {
            return _hasPlayed;
        }
        set
        {
            _hasPlayed = value;
        }
    }
}
