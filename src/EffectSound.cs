/*
 * Plays one sound effect at a time on a lazily created AudioSource that survives scene loads; a
 * Timer set to the clip's length stops it and sets _IsOver.
 */
using UnityEngine;

public class EffectSound
{
    public AudioSource _EffectSound;
    public bool _IsOver;


    public void Play(string effect)
    {
        // Empty names and clips that fail to load are ignored, leaving any current sound
        // untouched.
        if (string.IsNullOrEmpty(effect))
        {
            return;
        }

        AudioClip clip = Resources.Load<AudioClip>(effect);
        if (clip == null)
        {
            return;
        }

        if (_EffectSound == null)
        {
            GameObject soundObject = new GameObject();
            _EffectSound = soundObject.AddComponent<AudioSource>();
            Object.DontDestroyOnLoad(soundObject);
        }
        _IsOver = false;

        _EffectSound.clip = clip;
        _EffectSound.loop = false;
        _EffectSound.pitch = 1;
        _EffectSound.volume = AudioSystem.SoundVolum;
        _EffectSound.Play();

        new Timer().Start(_EffectSound.clip.length, () => {
            if (_EffectSound != null)
            {
                _EffectSound.Stop();
            }
            _IsOver = true;
        });
    }

    public void Volum(float volum)
    {
        // Volume changes reach only a sound still playing; the next Play reads
        // AudioSystem.SoundVolum anyway.
        if (_IsOver == false && _EffectSound != null)
        {
            _EffectSound.volume = volum;
        }
    }
}
