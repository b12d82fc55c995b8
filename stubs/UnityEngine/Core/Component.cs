// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour (Invoke, coroutines). A small working replacement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool m_Awoken, m_OnEnabled, m_Started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.tr; } }
        public string tag { get { return go.m_Tag; } set { go.m_Tag = value; } }
        /// <summary>
        /// This is a plain string comparison: a tag that is not defined just gives false here,
        /// while Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return go.m_Tag == tag; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

        // Engine hooks for components that act by themselves (see the contract).
        internal virtual void EngineUpdate() { }
        internal virtual void EngineFixedUpdate() { }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
    }
}
