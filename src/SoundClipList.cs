/*
 * A ScriptableObject asset that holds an array of SoundClip entries.
 */
using UnityEngine;

public class SoundClipList : ScriptableObject
{
    public SoundClip[] _soundList;
}
