// Stand-in for the Unity engine: animator, audio, sprite and particle components that only keep
// what was set on them or played, so the host can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public void SetBool(string name, bool value) { _bools[name] = value; }
        public void SetTrigger(string name) { _bools[name] = true; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public bool GetBool(string name) { return _bools.GetValueOrDefault(name); }
        public int GetInteger(string name) { return _ints.GetValueOrDefault(name); }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        /// <summary>
        /// Every clip played, in order; not an engine member.
        /// </summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play() { played.Add(clip); }
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public class SpriteRenderer : Component
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true) { isPlaying = true; }
    }
}
