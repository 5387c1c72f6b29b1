// Stand-in for java.util.HashMap as built through AndroidJavaObject for the billing bridge.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidSide
{
    [JavaClass("java.util.HashMap")]
    public class HashMap
    {
        readonly Dictionary<object, object> map = new Dictionary<object, object>();

        /// <summary>
        /// A null key throws here, because Dictionary takes no null key, unlike java.util.HashMap,
        /// which stores it.
        /// </summary>
        public object put(object key, object value)
        {
            map.TryGetValue(key, out object old);
            map[key] = value;
            return old;
        }

        public object get(object key)
        {
            return key != null && map.TryGetValue(key, out object value) ? value : null;
        }
    }
}
