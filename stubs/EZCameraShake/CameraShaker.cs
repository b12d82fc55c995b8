// Stands in for EZCameraShake (CameraShaker, CameraShakeInstance). A small working replacement.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    // Each frame moves the transform's localPosition by the sum of the live shakes, taking back
    // the previous frame's offset first, so the transform is back where it was when none remain.
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        // How far a shake of magnitude 1 moves the camera on each axis.
        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);

        [NonSerialized] List<CameraShakeInstance> shakes;
        [NonSerialized] Vector3 applied;

        void Awake() { Instance = this; }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            var s = new CameraShakeInstance(magnitude, roughness, fadeInTime) { fadeOutAfterIn = fadeOutTime };
            Shakes.Add(s);
            return s;
        }

        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
        {
            var s = new CameraShakeInstance(magnitude, roughness, fadeInTime);
            Shakes.Add(s);
            return s;
        }

        List<CameraShakeInstance> Shakes => shakes ??= new List<CameraShakeInstance>();

        internal override void EngineUpdate()
        {
            if (shakes == null || (shakes.Count == 0 && applied.x == 0 && applied.y == 0 && applied.z == 0)) return;
            float x = 0, y = 0, z = 0, dt = Time.deltaTime;
            foreach (var s in shakes)
            {
                s.Update(dt, out float sx, out float sy, out float sz);
                x += sx * DefaultPosInfluence.x; y += sy * DefaultPosInfluence.y; z += sz * DefaultPosInfluence.z;
            }
            shakes.RemoveAll(s => s.Finished);
            if (shakes.Count == 0) x = y = z = 0;
            var p = transform.localPosition;
            transform.localPosition = new Vector3(p.x - applied.x + x, p.y - applied.y + y, p.z - applied.z + z);
            applied = new Vector3(x, y, z);
        }
    }

    public class CameraShakeInstance
    {
        readonly float magnitude, roughness;
        float fadeInTime, fadeOutTime, fade, tick;
        bool fadingOut;
        internal float fadeOutAfterIn = -1f; // ShakeOnce: fades out as soon as fully in
        readonly float seed;
        static int count;

        internal CameraShakeInstance(float magnitude, float roughness, float fadeInTime)
        {
            this.magnitude = magnitude; this.roughness = roughness; this.fadeInTime = fadeInTime;
            fade = fadeInTime > 0 ? 0f : 1f;
            seed = 17.3f * ++count;
        }

        internal bool Finished => fadingOut && fade <= 0f;

        public void StartFadeOut(float fadeOutTime)
        {
            if (fadeOutTime <= 0) { fade = 0; }
            this.fadeOutTime = fadeOutTime;
            fadingOut = true;
        }

        // Pseudo-random offset in [-1, 1] per axis, scaled by magnitude and the current fade.
        internal void Update(float dt, out float x, out float y, out float z)
        {
            if (fadingOut) fade = fadeOutTime > 0 ? Math.Max(0f, fade - dt / fadeOutTime) : 0f;
            else if (fade < 1f) fade = fadeInTime > 0 ? Math.Min(1f, fade + dt / fadeInTime) : 1f;
            if (!fadingOut && fade >= 1f && fadeOutAfterIn >= 0f) StartFadeOut(fadeOutAfterIn);
            tick += dt * roughness * 10f;
            float a = magnitude * fade;
            x = a * Noise(tick + seed); y = a * Noise(tick + seed + 31.7f); z = a * Noise(tick + seed + 63.1f);
        }

        static float Noise(float t) => (float)(Math.Sin(t * 1.7) * 0.6 + Math.Sin(t * 3.1 + 1.3) * 0.4);
    }
}
