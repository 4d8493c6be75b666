/*
 * Plays named sounds, each through its own AudioSource. Awake builds the sources and routes them
 * to the mixer's Master group, and Start applies the saved or default volumes before starting the
 * scene's track. VolumeEffects and VolumeMusic overwrite every source of their mix and keep the
 * value for the getters. Playlist helpers pick random music without repeats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    public Sound[] sounds;
    public AudioMixer audioMixer;
    private float volEffect;
    private float volMusic;
    private List<Sound> playlist;
    private List<Sound> played;
    private AudioSource musicPlayer;
    private int clipNumber;
    private bool playing = false;

    void Awake()
    {
        if (instance != null)
        {
            Debug.LogWarning("More than one GameRule???");
        }
        instance = this;
        // Each source copies the Sound's clip, volume, pitch and loop flag; the mixer needs a
        // group matching "Master" or the [0] index fails.
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            s.source.outputAudioMixerGroup = audioMixer.FindMatchingGroups("Master")[0];
        }
    }

    private void Start()
    {
        playlist = new List<Sound>();
        played = new List<Sound>();
        // Volumes are set before Play so the track starts at the saved level; the track is the
        // Sound named after build index 1, 2 or 3.
        ApplySettings();

        // PlayList vvvvvv
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            Play("1");
        }

        if (SceneManager.GetActiveScene().buildIndex == 2)
        {
            Play("2");
        }

        if (SceneManager.GetActiveScene().buildIndex == 3)
        {
            Play("3");
        }
        // PlayList ^^^^^^
    }
    /// <summary>
    /// CubeCollisions raises this by 0.05 per destroyed cube before applying it to "bam"; from 0.6,
    /// the third cube plays at 0.75.
    /// </summary>
    public float cubeDestroyPitch=0.6f;
    bool empty = true;
    private void Update()
    {
    }

    // PlayList functions vvvvvvvv
    void PickNextSong()
    {
        // Once all entries have played, the history is cleared and the pick restarts; random draws
        // repeat until an unplayed entry comes up.
        if (played.Count == playlist.Count)
        {
            played.Clear();
            PickNextSong();
            return;
        }
        clipNumber = RandomizeSongs();
        while (played.Contains(playlist[clipNumber]))
        {

            clipNumber = RandomizeSongs();
        }
        played.Add(playlist[clipNumber]);
    }
    void StartPlayingPlaylist()
    {
        if (!playlist[clipNumber].source.isPlaying)
        {

            // The first silent check plays clipNumber as it is; later checks pick a new song
            // first.
            if (playing)
            {
                PickNextSong();
            }

            playlist[clipNumber].source.Play();
            playing = true;
        }
    }
    int RandomizeSongs()
    {
        if (playlist.Count <= 1)
        {
            return 0;
        }
            return UnityEngine.Random.Range(0, playlist.Count);
    }
    /// <summary>
    /// Returns true only when no Music-mix sound was added; this local shadows the field of the
    /// same name.
    /// </summary>
    bool MakePlaylist()
    {
        bool empty = true;
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].mix == Sound.Mixer.Music)
            {
                playlist.Add(sounds[i]);
                empty = false;
            }
        }
        return empty;
    }
    // ^^^^^^^^^^^^^^^^^^^^^^^^^

    void ApplySettings()
    {
        Setting setting;
        // With no settings file, 0.8 defaults are written and then applied, so LoadSettings below
        // only runs when the file exists.
        if (SettingsSystem.FirstLaunch())
        {
            setting = new Setting(0.8f, 0.8f);
            SettingsSystem.ApplyAudio(setting);
            VolumeEffects(setting.effectVol);
            VolumeMusic(setting.musicVol);
            return;
        }
        setting = SettingsSystem.LoadSettings();
        VolumeEffects(setting.effectVol);
        VolumeMusic(setting.musicVol);
        

    }
    public void Play(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        // Unknown names are ignored here; Pitch and Volume need a name that exists.
        if (s != null)
        {
            s.source.Play();
        }
    }
    public void Pitch(string name, float pitch)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        s.source.pitch = pitch;

    }
    public void Volume(string name, float vol)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        s.source.volume = vol;
    }
    public void VolumeEffects(float vol)
    {
        volEffect = vol;
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].mix == Sound.Mixer.Effect)
            {
                sounds[i].source.volume = vol;

            }
        }
        
    }
    public void VolumeMusic(float vol)
    {
        volMusic = vol;
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].mix == Sound.Mixer.Music)
            {
                sounds[i].source.volume = vol;
            }
        }
    }
    public float GetVolumeMusic()
    {
        return volMusic;
    }
    public float GetVolumeEffect()
    {
        return volEffect;
    }
}
