/*
 * Gives cached handles to the Java side: the billing bridge class and the Unity player's current
 * activity. Each is made on its first read and reused after that. It also copies a string
 * dictionary into a java.util.HashMap for Java calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelreTec.SDK.Pay
{
    /// <summary>
    /// Access to the Java side: the billing bridge, the activity, and Java maps for its calls.
    /// </summary>
    public static class UnityToAndroidUnility
    {
        public const string SDKClassName = "com.valvobex.sdk.gartatia.GartaTiaAdapter";

        private static AndroidJavaClass sdkInstance;
        private static AndroidJavaObject context;

        public static AndroidJavaClass SDKInstace
        {
            get
            {
                if (sdkInstance == null)
                {
                    sdkInstance = new AndroidJavaClass(SDKClassName);
                }
                return sdkInstance;
            }
        }

        public static AndroidJavaObject Context
        {
            get
            {
                if (context == null)
                {
                    // The activity is read once. A later change of currentActivity is not picked
                    // up while the cached object is non-null.
                    context = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                }
                return context;
            }
        }

        public static AndroidJavaObject ToJavaHashMap(Dictionary<string, string> values)
        {
            AndroidJavaObject map = new AndroidJavaObject("java.util.HashMap");
            foreach (KeyValuePair<string, string> item in values)
            {
                // Calls put once per entry, in the dictionary's enumeration order. A null
                // dictionary throws at the foreach.
                map.Call("put", item.Key, item.Value);
            }
            return map;
        }
    }
}
