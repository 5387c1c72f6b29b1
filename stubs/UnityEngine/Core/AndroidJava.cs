// Stands in for Unity's engine types: AndroidJavaClass/AndroidJavaObject, dispatching to classes marked [JavaClass].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // Marks a stand-in class as the Java class of the given name (not a Unity type).
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    public class AndroidJavaObject
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
        internal readonly Type type;
        internal readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            if (this is AndroidJavaClass) return;
            var a = Unwrap(args);
            // Takes the first public constructor whose parameter count matches the argument count,
            // whereas Unity's AndroidJavaObject picks a Java constructor by the JNI signature
            // built from the argument types, so overloads of equal length are not told apart here.
            var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == a.Length)
                ?? throw new MissingMethodException(className + ".<init> with " + a.Length + " arguments");
            instance = Invoke(ctor, null, a);
        }
        internal AndroidJavaObject(object instance) { this.instance = instance; type = instance.GetType(); }

        static Type FindClass(string name)
        {
            lock (classes)
            {
                if (!classes.ContainsKey(name))
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        foreach (var t in types)
                            if (t.GetCustomAttribute<JavaClassAttribute>() is JavaClassAttribute j) classes[j.Name] = t;
                    }
                if (classes.TryGetValue(name, out var type)) return type;
            }
            // Unity reports a missing Java class by throwing AndroidJavaException; this stub
            // throws InvalidOperationException with the same Java-style message.
            throw new InvalidOperationException("java.lang.ClassNotFoundException: " + name);
        }

        static object[] Unwrap(object[] args)
        {
            return (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.instance : a).ToArray();
        }
        static object Invoke(MethodBase m, object target, object[] args)
        {
            var ps = m.GetParameters();
            for (int i = 0; i < args.Length; i++)
            {
                var pt = ps[i].ParameterType;
                if (args[i] is IConvertible && !pt.IsInstanceOfType(args[i]) && (pt.IsPrimitive || pt == typeof(string)))
                    args[i] = Convert.ChangeType(args[i], pt);
            }
            try { return m is ConstructorInfo c ? c.Invoke(args) : m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); throw; }
        }
        object CallMethod(string name, bool isStatic, object[] args)
        {
            var a = Unwrap(args);
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            // As with constructors, the first public method with this name and argument count
            // wins, where Unity would select the overload by its JNI signature.
            var m = type.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == a.Length)
                ?? throw new MissingMethodException(type.Name + "." + name + " with " + a.Length + " arguments");
            return Invoke(m, isStatic ? null : instance, a);
        }
        static T Result<T>(object r)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)(r == null ? null : r as AndroidJavaObject ?? new AndroidJavaObject(r));
            if (r == null) return default(T);
            if (r is T t) return t;
            return (T)Convert.ChangeType(r, typeof(T));
        }

        public void Call(string methodName, params object[] args) { CallMethod(methodName, false, args); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(CallMethod(methodName, false, args)); }
        public void CallStatic(string methodName, params object[] args) { CallMethod(methodName, true, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(CallMethod(methodName, true, args)); }
        public T GetStatic<T>(string fieldName)
        {
            var f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f != null) return Result<T>(f.GetValue(null));
            var p = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static)
                ?? throw new MissingFieldException(type.Name + "." + fieldName);
            return Result<T>(p.GetValue(null));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
