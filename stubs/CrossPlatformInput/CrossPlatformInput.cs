// Stands in for Standard Assets' CrossPlatformInput (CrossPlatformInputManager and the game's modified floating Joystick):
// a small working replacement. Virtual axes and buttons are set by controls (the Joystick) or the host; a virtual axis at 0
// and an unpressed virtual button fall back to UnityEngine.Input.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttons = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) && v != 0f ? v : Input.GetAxis(name);
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out float v) && v != 0f ? v : Input.GetAxisRaw(name);
        public static bool GetButton(string name) => buttons.Contains(name) || Input.GetButton(name);
        public static bool GetButtonDown(string name) => down.Contains(name) || Input.GetButtonDown(name);
        public static bool GetButtonUp(string name) => up.Contains(name) || Input.GetButtonUp(name);

        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButtonDown(string name) { if (buttons.Add(name)) down.Add(name); }
        public static void SetButtonUp(string name) { if (buttons.Remove(name)) up.Add(name); }

        internal static void Clear() { axes.Clear(); buttons.Clear(); down.Clear(); up.Clear(); }

        internal static void EndFrame() { down.Clear(); up.Clear(); }
    }

    // The floating stick: the knob follows the drag within MovementRange of its centre and sets the virtual axes to
    // offset / MovementRange; letting go puts it back at the centre with the axes at 0.
    public class Joystick : MonoBehaviour, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum AxisOption { Both, OnlyHorizontal, OnlyVertical }

        public int MovementRange = 100;
        public AxisOption axesToUse = AxisOption.Both;
        public string horizontalAxisName = "Horizontal";
        public string verticalAxisName = "Vertical";
        // Raised on release; the host wires it to what the game's copy does then (ControleManager.SetUsandoJoystickMobile(false)).
        public UnityEvent onRelease = new UnityEvent(); // host

        private Vector3 m_StartPos;
        [NonSerialized] private bool m_Held;

        private void Start() { m_StartPos = transform.position; }

        private void OnDisable() { if (m_Held) Release(); }

        public void UpdateStartPosition() { m_StartPos = transform.position; }

        private void SetAxes(float x, float y)
        {
            if (axesToUse != AxisOption.OnlyVertical) CrossPlatformInputManager.SetAxis(horizontalAxisName, x);
            if (axesToUse != AxisOption.OnlyHorizontal) CrossPlatformInputManager.SetAxis(verticalAxisName, y);
        }

        public void OnBeginDrag(PointerEventData data) { OnDrag(data); }

        public void OnDrag(PointerEventData data)
        {
            m_Held = true;
            float dx = axesToUse == AxisOption.OnlyVertical ? 0f : data.position.x - m_StartPos.x;
            float dy = axesToUse == AxisOption.OnlyHorizontal ? 0f : data.position.y - m_StartPos.y;
            float m = (float)Math.Sqrt(dx * dx + dy * dy);
            if (m > MovementRange && m > 0f) { dx *= MovementRange / m; dy *= MovementRange / m; }
            transform.position = new Vector3(m_StartPos.x + dx, m_StartPos.y + dy, m_StartPos.z);
            SetAxes(dx / MovementRange, dy / MovementRange);
        }

        public void OnPointerUp(PointerEventData data) { if (m_Held) Release(); }
        public void OnEndDrag(PointerEventData data) { if (m_Held) Release(); }

        private void Release()
        {
            m_Held = false;
            transform.position = m_StartPos;
            SetAxes(0f, 0f);
            onRelease.Invoke();
        }
    }
}
