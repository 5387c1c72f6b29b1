// Stands in for Unity's engine types: Component, Behaviour, MonoBehaviour (messages by reflection, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        internal override Object CloneObject(Transform parent)
        {
            var copy = GameObject.CloneTree(go, parent);
            return copy.components[go.components.IndexOf(this)];
        }
        /// <summary>
        /// Copies every field, private and unserialised ones included, and leaves collection fields
        /// shared with the source, whereas Unity's Instantiate copies only serialised fields and
        /// duplicates their collections.
        /// </summary>
        internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }

        internal override void DestroyNow()
        {
            // Removing a Transform is silently ignored here; Unity refuses it too but logs an
            // error.
            if (destroyed || this is Transform) return;
            if (this is MonoBehaviour mb) mb.Destroyed(go.Live);
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set { if (on == value) return; on = value; EnabledChanged(); }
        }
        public bool isActiveAndEnabled { get { return on && go != null && go.activeInHierarchy; } }
        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;
        internal List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Message(Type type, string name)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, name), out var m)) return m;
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                return messages[(type, name)] = m;
            }
        }

        // Calls a message by reflection; an exception is logged and the frame goes on.
        internal void Call(string message)
        {
            var m = Message(GetType(), message);
            if (m == null) return;
            try
            {
                var r = m.Invoke(this, null);
                if (r is IEnumerator e) StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.behaviours.Add(this);
                Call("Awake");
            }
            if (enabled && !enableSent && !destroyed && go.activeInHierarchy) { enableSent = true; Call("OnEnable"); }
        }
        internal void Deactivate()
        {
            if (enableSent) { enableSent = false; Call("OnDisable"); }
            StopAllCoroutines();
        }
        internal override void EnabledChanged()
        {
            if (!awoken || destroyed || !go.Live) return;
            if (enabled) Activate();
            else if (enableSent) { enableSent = false; Call("OnDisable"); }
        }
        internal void Destroyed(bool live)
        {
            if (destroyed) return;
            if (live) Deactivate();
            StopAllCoroutines();
            if (awoken) Call("OnDestroy");
        }
        internal override Component CloneComponent()
        {
            var c = (MonoBehaviour)base.CloneComponent();
            c.awoken = c.started = c.enableSent = false;
            c.routines = new List<Coroutine>();
            return c;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            routines.Add(co);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in routines.ToArray()) if (co.Runs(routine)) co.Stop();
        }
        public void StopAllCoroutines() { foreach (var co in routines.ToArray()) co.Stop(); }
    }
}
