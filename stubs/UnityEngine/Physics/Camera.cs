// Stands in for UnityEngine.Camera, Screen, Cursor and Gizmos: a plain stand-in (projection math for a 1920x1080 screen, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();

        public float fieldOfView = 60f;       // host
        public bool orthographic;             // host
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;    // host
        DepthTextureMode m_DepthTextureMode;

        public Camera() { s_All.Add(this); }

        // The enabled live camera tagged "MainCamera", else the first enabled live one.
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c.m_Destroyed);
                Camera first = null;
                foreach (Camera c in s_All)
                {
                    if (!c.m_Enabled || c.go == null || !c.go.Live) continue;
                    if (c.go.CompareTag("MainCamera")) return c;
                    // Unity's Camera.main returns null when no enabled camera has the MainCamera
                    // tag; this fallback to the first enabled untagged camera is stub-only.
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;
        public DepthTextureMode depthTextureMode { get => m_DepthTextureMode; set => m_DepthTextureMode = value; }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Transform t = transform;
            float vx = pos.x / Screen.width * 2f - 1f, vy = pos.y / Screen.height * 2f - 1f;
            Quaternion q = t.rotation;
            if (orthographic)
            {
                Vector3 local = new Vector3(vx * orthographicSize * aspect, vy * orthographicSize, nearClipPlane);
                return new Ray(t.position + q * local, q * Vector3.forward);
            }
            float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3(vx * tan * aspect, vy * tan, 1f);
            return new Ray(t.position + q * (dir * nearClipPlane), q * dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float vx, vy;
            if (orthographic)
            {
                vx = local.x / (orthographicSize * aspect);
                vy = local.y / orthographicSize;
            }
            else
            {
                float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = MathF.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                vx = local.x / (z * tan * aspect);
                vy = local.y / (z * tan);
            }
            return new Vector3((vx + 1f) * 0.5f * Screen.width, (vy + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here, unlike Unity, where Screen.width and Screen.height report
        /// the real window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        /// <summary>
        /// Nothing happens here, unlike Unity, which swaps the cursor image for the texture.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
