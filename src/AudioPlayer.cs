using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds and music by name, or by index into soundNames. Each sound has its own
/// AudioSource, so one can be stopped by name; the clips are blank placeholders named after the
/// Global.GameSound and Global.GameMusic members. While sound is off no sound is played; while
/// music is off the music is stopped and comes back when it is switched on again.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    public static AudioPlayer instance;
    public static List<string> soundNames = new List<string>(Enum.GetNames(typeof(Global.GameSound)));

    private Dictionary<string, AudioSource> sounds = new Dictionary<string, AudioSource>();
    private AudioSource music;

    static AudioPlayer()
    {
        soundNames.AddRange(Enum.GetNames(typeof(Global.GameMusic)));
    }

    void Awake()
    {
        instance = this;
        foreach (string name in soundNames)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = new AudioClip();
            source.clip.name = name;
            sounds[name] = source;
        }
        music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
    }

    public void playSound(string name)
    {
        AudioSource source;
        if (sounds.TryGetValue(name, out source) && !source.mute)
        {
            source.Play();
        }
    }

    public void playSound(int index)
    {
        playSound(soundNames[index]);
    }

    /// <summary>
    /// The music loops; while music is off it is only remembered.
    /// </summary>
    public void playMusic(string name)
    {
        AudioSource source;
        if (!sounds.TryGetValue(name, out source))
        {
            return;
        }
        music.clip = source.clip;
        if (!music.mute)
        {
            music.Play();
        }
    }

    public void playMusic(int index)
    {
        playMusic(soundNames[index]);
    }

    public void stopSound(string name)
    {
        AudioSource source;
        if (sounds.TryGetValue(name, out source))
        {
            source.Stop();
        }
    }

    public void updateSoundState(bool on)
    {
        foreach (AudioSource source in sounds.Values)
        {
            source.mute = !on;
        }
    }

    public void updateMusicState(bool on)
    {
        music.mute = !on;
        if (!on)
        {
            music.Stop();
        }
        else if (music.clip != null && !music.isPlaying)
        {
            music.Play();
        }
    }
}
