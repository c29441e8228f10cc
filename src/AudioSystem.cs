/*
 * Keeps the game's effect and music volumes in static state and applies each change at once: the
 * sound setter passes it to every pooled EffectSound, and the music setter passes it to the music
 * AudioSource once that exists. Both setters raise _SettingDirty, so the two calls in Init raise
 * it too. PlayBackground creates the looping source on first use and later only swaps its clip.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Effects play through EffectSounds, reused once over; the background music loops on one
/// AudioSource. Volumes are 0 or 1.
/// </summary>
public class AudioSystem
{
    public static bool _SettingDirty;
    static float _SoundVolum;
    static float _MusicVolum;
    static AudioSource _Music;
    static List<EffectSound> _Effects = new List<EffectSound>();

    public static void Init()
    {
        SoundVolum = 1;
        MusicVolum = 1;
    }

    public static float SoundVolum
    {
        get { return _SoundVolum; }
        set
        {
            _SoundVolum = value;
            foreach (EffectSound effect in _Effects)
            {
                effect.Volum(value);
            }
            _SettingDirty = true;
        }
    }

    public static float MusicVolum
    {
        get { return _MusicVolum; }
        set
        {
            _MusicVolum = value;
            if (_Music != null)
            {
                _Music.volume = value;
            }
            _SettingDirty = true;
        }
    }

    public static void PlayEffect(string effect)
    {
        // The first EffectSound with _IsOver set is reused, so the list grows only when no sound
        // in it has _IsOver set.
        EffectSound sound = _Effects.Find(e => e._IsOver);
        if (sound == null)
        {
            sound = new EffectSound();
            _Effects.Add(sound);
        }
        sound.Play(effect);
    }

    public static void PlayBackground(string music)
    {
        if (_Music == null)
        {
            GameObject musicObject = new GameObject();
            _Music = musicObject.AddComponent<AudioSource>();
            Object.DontDestroyOnLoad(musicObject);
        }

        _Music.clip = Resources.Load<AudioClip>(music);
        _Music.loop = true;
        _Music.volume = MusicVolum;
        _Music.Play();
    }
}
