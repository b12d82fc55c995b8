// Stands in for DOTween (Demigiant, DG.Tweening): the tween engine. A small working replacement.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// The interface has no members in this stub, unlike DOTween's IDOTweenInit, which offers
    /// SetCapacity.
    /// </summary>
    public interface IDOTweenInit { }

    public static class DOTween
    {
        sealed class InitResult : IDOTweenInit { }

        [NonSerialized] static readonly List<Tween> active = new List<Tween>();
        [NonSerialized] static DOTweenRunner runner;

        public static IDOTweenInit Init()
        {
            EnsureRunner();
            return new InitResult();
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Register(s);
            return s;
        }

        internal static void Register(Tween t)
        {
            EnsureRunner();
            if (!active.Contains(t)) active.Add(t);
        }

        internal static void Unregister(Tween t) { active.Remove(t); }

        // Kills the stand-alone tweens of the target (those inside a sequence play on with it): marked
        // done, they are dropped by the next Update without completing.
        internal static int Kill(UnityEngine.Object target)
        {
            int killed = 0;
            foreach (var t in active)
                if (t is Tweener tw && !t.done && ReferenceEquals(tw.target, target)) { t.done = true; killed++; }
            return killed;
        }

        // The runner lives on a hidden GameObject kept across scene loads; a new one (after an
        // engine reset) starts with an empty list.
        static void EnsureRunner()
        {
            if (runner != null) return;
            active.Clear();
            var go = new GameObject("[DOTween]");
            runner = go.AddComponent<DOTweenRunner>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        internal static void Update(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (t.done) { active.Remove(t); continue; }
                if (!t.Alive) { t.done = true; active.Remove(t); continue; }
                try { t.Advance(dt); }
                catch (Exception e) { t.done = true; Debug.Log("DOTween: " + e); }
                if (t.done) active.Remove(t);
            }
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        internal override void EngineUpdate() { DOTween.Update(Time.deltaTime); }
    }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal bool started, done, inSequence;
        internal TweenCallback onComplete;
        internal AnimationCurve easeCurve;

        internal virtual bool Alive => true;
        internal virtual void OnStart() { }
        internal virtual void Apply(float t) { }

        // Advances by dt; returns the time left over once complete, or -1 while still running.
        internal virtual float Advance(float dt)
        {
            if (!started) { started = true; OnStart(); }
            elapsed += dt;
            if (elapsed < duration) { Apply(Eased(elapsed / duration)); return -1; }
            Apply(1f);
            done = true;
            onComplete?.Invoke();
            return elapsed - duration;
        }

        // Default ease is OutQuad; the end value is always exact (Apply(1)).
        float Eased(float t) => easeCurve != null ? easeCurve.Evaluate(t) : t * (2f - t);
    }

    public abstract class Tweener : Tween
    {
        internal UnityEngine.Object target;
        internal override bool Alive => target != null;
    }

    internal sealed class ValueTweener<TV> : Tweener
    {
        readonly Func<TV> get; readonly Action<TV> set; readonly Func<TV, TV, float, TV> lerp;
        readonly TV end; TV start;

        internal ValueTweener(UnityEngine.Object target, Func<TV> get, Action<TV> set, TV end, float duration, Func<TV, TV, float, TV> lerp)
        {
            this.target = target; this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp;
            DOTween.Register(this);
        }

        internal override void OnStart() { start = get(); }
        internal override void Apply(float t) { set(elapsed >= duration ? end : lerp(start, end, t)); }
    }

    // Shakes a Transform's localPosition around where it started, fading out, and ends there.
    internal sealed class ShakeTweener : Tweener
    {
        /// <summary>
        /// A single generator with a fixed seed serves every shake, so each run of the program
        /// produces the same offsets in the same order. DOTween itself draws its shake directions
        /// from UnityEngine.Random.
        /// </summary>
        static readonly System.Random rng = new System.Random(1234);
        readonly Transform tr; readonly float strength; readonly int points;
        Vector3 start; Vector3[] offsets;

        internal ShakeTweener(Transform tr, float duration, float strength, int vibrato)
        {
            target = tr; this.tr = tr; this.duration = duration; this.strength = strength;
            points = Math.Max(2, (int)Math.Round(vibrato * duration));
            DOTween.Register(this);
        }

        internal override void OnStart()
        {
            start = tr.localPosition;
            offsets = new Vector3[points + 1];
            for (int k = 0; k < points; k++)
            {
                float s = strength * (1f - (float)k / points);
                double x = rng.NextDouble() * 2 - 1, y = rng.NextDouble() * 2 - 1, z = rng.NextDouble() * 2 - 1;
                double len = Math.Sqrt(x * x + y * y + z * z); if (len < 1e-6) { x = 1; len = 1; }
                offsets[k] = new Vector3((float)(x / len) * s, (float)(y / len) * s, (float)(z / len) * s);
            }
            offsets[points] = new Vector3(0, 0, 0);
        }

        internal override float Advance(float dt)
        {
            if (!started) { started = true; OnStart(); }
            elapsed += dt;
            if (elapsed < duration)
            {
                float p = elapsed / duration * points; int k = Math.Min((int)p, points - 1);
                tr.localPosition = Lerp.Add(start, Lerp.V3(offsets[k], offsets[k + 1], p - k));
                return -1;
            }
            tr.localPosition = start;
            done = true;
            onComplete?.Invoke();
            return elapsed - duration;
        }
    }

    internal sealed class CallbackTween : Tween
    {
        readonly TweenCallback callback;
        internal CallbackTween(TweenCallback callback) { this.callback = callback; }
        internal override float Advance(float dt)
        {
            started = done = true;
            callback?.Invoke();
            return dt;
        }
    }

    // Plays its tweens and callbacks one after another.
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        int index;

        internal Sequence() { }

        internal override bool Alive => index >= items.Count || items[index].Alive;

        internal override float Advance(float dt)
        {
            started = true;
            while (index < items.Count)
            {
                var item = items[index];
                if (!item.Alive) { done = true; return -1; }
                dt = item.Advance(dt);
                if (dt < 0) return -1;
                index++;
            }
            done = true;
            onComplete?.Invoke();
            return dt;
        }
    }

    internal static class Lerp
    {
        internal static float F(float a, float b, float t) => a + (b - a) * t;
        internal static Vector3 V3(Vector3 a, Vector3 b, float t) => new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t));
        internal static Vector3 Add(Vector3 a, Vector3 offset) => new Vector3(a.x + offset.x, a.y + offset.y, a.z + offset.z);
        internal static Color C(Color a, Color b, float t) => new Color(F(a.r, b.r, t), F(a.g, b.g, t), F(a.b, b.b, t), F(a.a, b.a, t));
    }
}
