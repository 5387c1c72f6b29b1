// Stands in for Unity's engine types: GameObject (components, activity, Find, SendMessage, tree copies).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        bool active = true;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        GameObject(string name, bool isAsset)
        {
            this.name = name;
            asset = isAsset;
            tr = new Transform();
            tr.gameObject = this;
            this.components.Add(tr);
            all.Add(this);
        }

        // A GameObject outside the scene (prefab template): no messages, not found by Find.
        internal static GameObject NewAsset(string name) { return new GameObject(name, true); }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
        internal bool InScene { get { return !destroyed && !tr.root.gameObject.asset; } }
        internal bool Live { get { return InScene && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = new List<GameObject>();
            Walk(this, before, false);
            var was = before.ConvertAll(g => g.activeInHierarchy);
            active = value;
            for (int i = 0; i < before.Count; i++)
                if (before[i].activeInHierarchy != was[i]) before[i].ActivationChanged(!was[i]);
        }

        internal void ActivationChanged(bool nowActive)
        {
            if (!InScene) return;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    if (nowActive) mb.Activate();
                    else mb.Deactivate();
                }
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(tr)) return tr;
                var nt = (Transform)Activator.CreateInstance(type, true);
                nt.gameObject = this;
                nt.TakeOver(tr);
                components[components.IndexOf(tr)] = nt;
                tr.destroyed = true;
                tr = nt;
                return nt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && Live) mb.Activate();
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.FindAll(c => !c.destroyed && c is T).ConvertAll(c => (T)(object)c).ToArray(); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Gather(type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Gather(type, includeInactive, found, false);
            return found.ToArray();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }

        bool Gather(Type type, bool includeInactive, List<Component> found, bool first)
        {
            if (!includeInactive && !activeInHierarchy) return false;
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) { found.Add(c); if (first) return true; }
            foreach (var ch in tr.children)
                if (ch.gameObject.Gather(type, includeInactive, found, first) && first) return true;
            return false;
        }

        // Scene objects in tree order (roots in creation order, children in sibling order).
        internal static List<GameObject> SceneObjects(bool activeOnly)
        {
            var list = new List<GameObject>();
            foreach (var g in all.ToArray())
                if (g.tr.parent == null && g.InScene) Walk(g, list, activeOnly);
            return list;
        }
        static void Walk(GameObject g, List<GameObject> list, bool activeOnly)
        {
            if (activeOnly && !g.active) return;
            list.Add(g);
            foreach (var c in g.tr.children) Walk(c.gameObject, list, activeOnly);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            int slash = name.IndexOf('/');
            string first = slash < 0 ? name : name.Substring(0, slash);
            foreach (var g in SceneObjects(true))
            {
                if (g.name != first) continue;
                if (slash < 0) return g;
                var t = g.tr.Find(name.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                var m = FindMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                found = true;
                try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
        static MethodInfo FindMethod(Type t, string name, object value)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))) return m;
                }
            return null;
        }

        internal override Object CloneObject(Transform parent) { return CloneTree(this, parent); }

        // Copies a whole tree into the scene: components shallow-copied, references into the tree re-pointed.
        internal static GameObject CloneTree(GameObject src, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyNode(src, map);
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) Repoint(c, map);
            copy.tr.SetParent(parent, false);
            if (copy.activeInHierarchy)
            {
                var list = new List<GameObject>();
                Walk(copy, list, false);
                foreach (var g in list) if (g.activeInHierarchy) g.ActivationChanged(true);
            }
            return copy;
        }
        static GameObject CopyNode(GameObject src, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name unchanged, whereas Unity's Instantiate appends
            // "(Clone)" to the name of the copied root.
            var g = new GameObject(src.name) { active = src.active };
            map[src] = g;
            g.AddComponent(src.tr.GetType());
            g.tr.CopyFrom(src.tr);
            map[src.tr] = g.tr;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = c.CloneComponent();
                cc.gameObject = g;
                g.components.Add(cc);
                map[c] = cc;
            }
            foreach (var ch in src.tr.children)
                CopyNode(ch.gameObject, map).tr.SetParent(g.tr, false);
            return g;
        }
        static void Repoint(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    var nv = RepointValue(v, map);
                    if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
                }
        }
        /// <summary>
        /// Only a direct Object field, an Object array or a generic list of Objects is re-pointed
        /// into the copied tree; references held inside other classes, structs or collection kinds
        /// keep pointing at the source, unlike Unity, which remaps references inside nested
        /// serialised data too.
        /// </summary>
        static object RepointValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            if (v is Object[] arr)
            {
                var na = (Object[])arr.Clone();
                for (int i = 0; i < na.Length; i++) if (na[i] is Object e && map.TryGetValue(e, out var me)) na[i] = me;
                return na;
            }
            if (v is System.Collections.IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                var nl = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) nl.Add(e is Object eo && map.TryGetValue(eo, out var me) ? me : e);
                return nl;
            }
            return v;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var ch in tr.children.ToArray()) ch.gameObject.DestroyNow();
            bool live = Live;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Destroyed(live);
            foreach (var c in components) c.destroyed = true;
            if (tr.parent != null) tr.parent.children.Remove(tr);
            destroyed = true;
            all.Remove(this);
        }
    }
}
