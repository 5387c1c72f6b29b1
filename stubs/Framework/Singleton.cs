// Stand-in for the vendored framework's Singleton<T> and SingetonMono<T> base classes.
using UnityEngine;

public class Singleton<T> where T : new()
{
    private static T instance;
    private static bool hooked;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                if (!hooked)
                {
                    hooked = true;
                    Engine.Resetting += () => instance = default(T);
                }
                instance = new T();
            }
            return instance;
        }
    }
}

public class SingetonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    private static bool hooked;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                if (!hooked)
                {
                    hooked = true;
                    Engine.Resetting += () => instance = null;
                }
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }
}
