/*
 * Creates one AudioSource on this GameObject for each configured sound during Awake and copies the
 * Sound's clip, volume, pitch and loop settings onto it. Start then plays every playOnStart sound.
 * PlayWin and PlayLose stop the playOnStart sources and play the win or lose source. The sources
 * exist only after Awake, so the Play methods rely on Awake having run first.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Serializable]
    public class Sound
    {
        public string name;
        public AudioClip clip;
        [HideInInspector]
        public AudioSource source;
        public float volume = 1.0f;
        public float pitch = 1.0f;
        /// <summary>
        /// Loop defaults to true, so the win and lose sounds also repeat unless this is turned off
        /// in the Inspector.
        /// </summary>
        public bool loop = true;
    }
    public Sound[] playOnStart;
    public Sound win;
    public Sound lose;

    private void Awake()
    {
        foreach (Sound _sound in playOnStart)
        {
            _sound.source = gameObject.AddComponent<AudioSource>();
            _sound.source.clip = _sound.clip;
            _sound.source.volume = _sound.volume;
            _sound.source.pitch = _sound.pitch;
            _sound.source.loop = _sound.loop;
        }
        win.source = gameObject.AddComponent<AudioSource>();
        win.source.clip = win.clip;
        win.source.volume = win.volume;
        win.source.pitch = win.pitch;
        win.source.loop = win.loop;

        lose.source = gameObject.AddComponent<AudioSource>();
        lose.source.clip = lose.clip;
        lose.source.volume = lose.volume;
        lose.source.pitch = lose.pitch;
        lose.source.loop = lose.loop;
    }

    private void Start()
    {
        foreach (Sound _sound in playOnStart)
        {
            _sound.source.Play();
        }
    }

    /// <summary>
    /// Only the playOnStart sources are stopped here, so a lose sound that is already playing keeps
    /// playing alongside the win sound.
    /// </summary>
    public void PlayWin()
    {
        foreach (Sound _sound in playOnStart)
        {
            _sound.source.Stop();
        }
        win.source.Play();
    }

    public void PlayLose()
    {
        foreach (Sound _sound in playOnStart)
        {
            _sound.source.Stop();
        }
        lose.source.Play();
    }
}
