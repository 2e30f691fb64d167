/*
 * An entry of a SoundClipList asset. Nothing in the program reads an entry's fields.
 */
[System.Serializable]
public class SoundClip
{
}
