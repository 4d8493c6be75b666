// Stand-in for the engine's audio device: nothing is heard; each clip played writes one line.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public readonly float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        [NonSerialized] double startedAt = double.NegativeInfinity;

        // True while the clip's length has not run out since Play, on unscaled time.
        public bool isPlaying => clip != null && Engine.realTime - startedAt < clip.length;

        public void Play()
        {
            startedAt = Engine.realTime;
            Console.WriteLine($"[audio] {clip?.name} volume {volume:0.##} pitch {pitch:0.##}");
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup(string name) { this.name = name; }
    }

    public class AudioMixer : Object
    {
        public AudioMixerGroup[] groups = new AudioMixerGroup[0];

        // Groups whose path contains the sub-path, as the engine's mixer matches them.
        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            Array.FindAll(groups, g => g.name.Contains(subPath));
    }
}
