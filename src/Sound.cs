/*
 * Inspector entry for one sound; AudioManager builds its AudioSource at runtime, and mix selects
 * which volume setting applies.
 */
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class Sound
{
    public AudioClip clip;
    public string name;
    [Range(0f, 1f)]
    public float volume;
    [Range(0.3f, 3f)]
    public float pitch = 1f;
    public bool loop;
    public Mixer mix;
    public enum Mixer
    {
        Music,
        Effect
    }
    [HideInInspector]
    public AudioSource source;


}
