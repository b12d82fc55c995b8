// Stands in for Unity's audio (AudioClip, AudioSource, AudioListener, UnityEngine.Audio.AudioMixerSnapshot): a plain stand-in, a silent device that records what it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; } // host
        public static AudioClip Create(string name, float length) => new AudioClip(name, length); // host
    }

    public class AudioSource : Behaviour
    {
        public static List<string> Played = new List<string>(); // host: "clipname" for each Play/PlayOneShot, in order

        public AudioClip clip;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public bool mute { get; set; }

        [NonSerialized] bool playing, started;
        [NonSerialized] float position, oneShotLeft;

        public bool isPlaying => playing || oneShotLeft > 0f;
        public float time { get => position; set => position = value; }

        public void Play()
        {
            if (clip == null) return;
            Played.Add(clip.name);
            playing = true;
            position = 0f;
        }

        public void Stop() { playing = false; position = 0f; oneShotLeft = 0f; }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored and nothing is heard, unlike Unity, where it scales the
        /// one-shot's loudness.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Played.Add(clip.name);
            float p = Math.Abs(pitch);
            oneShotLeft = Math.Max(oneShotLeft, p > 0f ? clip.length / p : float.PositiveInfinity);
        }

        // Audio runs on real (unscaled) time, as in Unity; it holds while AudioListener.pause is set.
        internal override void EngineUpdate()
        {
            if (!started) { started = true; if (playOnAwake && !playing) Play(); }
            if (AudioListener.pause) return;
            float dt = Time.unscaledDeltaTime;
            if (oneShotLeft > 0f) oneShotLeft = Math.Max(0f, oneShotLeft - dt);
            if (!playing || clip == null) return;
            position += dt * Math.Abs(pitch);
            if (position < clip.length) return;
            if (loop && clip.length > 0f) position %= clip.length;
            else Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public static List<string> Transitions = new List<string>(); // host: snapshot names, in the order they were transitioned to
        public static string Current => Transitions.Count > 0 ? Transitions[Transitions.Count - 1] : null; // host

        public AudioMixerSnapshot(string name) { this.name = name; } // host
        /// <summary>
        /// timeToReach is ignored and the snapshot only goes on the list at once, unlike Unity,
        /// which blends the mixer toward the snapshot over that many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) => Transitions.Add(name);
    }
}
