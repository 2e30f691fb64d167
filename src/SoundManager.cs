/*
 * Plays the game's sound effects by name and keeps the player's effects and music switches
 * (saved in PlayerPrefs). Each effect is an AudioClip under Resources "Sounds/<name>", played on
 * an AudioSource of its own so one can be stopped by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour, IRestartable
{
    /// <summary>
    /// A key that was never saved reads as 1, so effects and music are on until the player turns
    /// one off.
    /// </summary>
    const string k_sfxKey = "EnableSFX";
    const string k_bgmKey = "EnableBGM";
    const string k_openSound = "button_normal";

    public AudioSource _bgmSource;

    /// <summary>
    /// One AudioSource per effect name, added to this object the first time that name loads and
    /// reused after; a name whose clip fails to load is not stored, so each later call tries the
    /// load again.
    /// </summary>
    private Dictionary<string, AudioSource> _effects = new Dictionary<string, AudioSource>();

    private static SoundManager _instance = null;
    public static SoundManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        RestartManager.Instance.RegisterRestartable(this);
    }

    void Start()
    {
        // The music follows the kept switch from the start.
        if (_bgmSource != null)
        {
            _bgmSource.enabled = EnableBGM;
        }
    }

    public void Restart()
    {
        _instance = null;
    }

    /// <summary>
    /// Clears the instance only when it is this one, so a newer manager that set itself in Awake
    /// keeps its place.
    /// </summary>
    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public bool EnableSFX
    {
        get { return PlayerPrefs.GetInt(k_sfxKey, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(k_sfxKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool EnableBGM
    {
        get { return PlayerPrefs.GetInt(k_bgmKey, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(k_bgmKey, value ? 1 : 0);
            PlayerPrefs.Save();
            // The music source is switched on or off at once, as well as from Start on the next
            // run.
            if (_bgmSource != null)
            {
                _bgmSource.enabled = value;
            }
        }
    }

    /// <summary>
    /// With effects off, nothing is loaded or played.
    /// </summary>
    public void PlaySoundEffect(string name)
    {
        if (!EnableSFX)
        {
            return;
        }
        AudioSource source;
        if (!_effects.TryGetValue(name, out source))
        {
            AudioClip clip = Resources.Load("Sounds/" + name) as AudioClip;
            if (clip == null)
            {
                return;
            }
            source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            _effects[name] = source;
        }
        // Playing a name again restarts its own source, so one effect never overlaps itself, while
        // different names can sound together.
        source.Play();
    }

    public void PlayOpenSoundEffect()
    {
        PlaySoundEffect(k_openSound);
    }

    public void StopSoundEffect(string name)
    {
        AudioSource source;
        if (_effects.TryGetValue(name, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Sources stay in the dictionary after stopping, so later plays reuse them.
    /// </summary>
    public void StopAllSoundEffect()
    {
        foreach (AudioSource source in _effects.Values)
        {
            source.Stop();
        }
    }
}
