// Stands in for Unity's engine types: Object (null rule, Instantiate, Destroy, DontDestroyOnLoad).
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        internal bool keepOnLoad;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // Copy of a non-scene object (textures, clips, ...); GameObject and Component copy whole trees.
        internal virtual Object CloneObject(Transform parent) { var c = (Object)MemberwiseClone(); c.keepOnLoad = false; return c; }

        /// <summary>
        /// For types that do not override CloneObject, the copy is a memberwise copy. It keeps the
        /// original's name and its id, so GetHashCode gives the same value for both. Unity appends
        /// "(Clone)" to the name and gives every copy its own instance ID.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return original.CloneObject(null);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            var t = target is GameObject g ? g.transform : (target as Component)?.transform;
            if (t != null) t.root.gameObject.keepOnLoad = true; else target.keepOnLoad = true;
        }
    }
}
