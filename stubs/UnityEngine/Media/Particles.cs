// Stands in for UnityEngine.ParticleSystem and AnimationCurve/Keyframe: a plain stand-in; particles are not simulated, curves evaluate linearly between keys.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        MinMaxCurve startLifetime = 5f, startSpeed = 5f;
        [NonSerialized] bool playing, started;

        public bool isPlaying { get { Wake(); return playing; } }
        public MainModule main => new MainModule(this);

        public void Play() { started = true; playing = true; }
        public void Stop() { started = true; playing = false; }
        /// <summary>
        /// This does nothing here, unlike Unity, where Clear removes every live particle.
        /// </summary>
        public void Clear() { }
        void Wake() { if (!started) { started = true; playing = playOnAwake; } }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value; }
            public MinMaxCurve startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])keys.Clone();
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        // Linear between keys, clamped to the first and last key outside them.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                var a = keys[i - 1]; var b = keys[i];
                // Between two keys this is a straight line, unlike Unity, which follows each key's
                // in and out tangents, so the values in between differ unless those tangents make
                // the segment straight.
                if (time <= b.time) return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
