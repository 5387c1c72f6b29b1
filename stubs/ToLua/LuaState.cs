// Stand-in for ToLua's LuaState, LuaFunction and LuaException: a Lua VM over MoonSharp, C# objects passed both ways as userdata.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Platforms;
using UnityEngine;

namespace LuaInterface
{
    public class LuaException : Exception
    {
        public LuaException(string msg, Exception inner = null) : base(msg, inner) { }
    }

    public class LuaState : IDisposable
    {
        Script script;

        static LuaState()
        {
            // MoonSharp takes any UnityEngine.* type for a Unity player and would look for the player's
            // script assets: its platform detection is marked done, leaving the plain .NET defaults.
            typeof(PlatformAutoDetector).GetField("m_AutoDetectionsDone", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, true);
            UserData.RegistrationPolicy = new DelegatePolicy();
        }

        public LuaState()
        {
            script = new Script(CoreModules.Preset_Complete);
            script.Options.DebugPrint = s => Debug.Log(s);
        }

        /// <summary>
        /// Start does nothing in this stub, because the constructor already loads MoonSharp's
        /// complete set of core modules. ToLua's Start opens its base Lua libraries.
        /// </summary>
        public void Start() { }

        // MoonSharp keeps no stack open between calls: every call leaves it balanced.
        public void LuaSetTop(int newTop) { }

        /// <summary>
        /// CheckTop does nothing in this stub. ToLua's version throws a LuaException when the Lua
        /// stack top is not zero.
        /// </summary>
        public void CheckTop() { }

        public void DoFile(string fileName)
        {
            byte[] bytes = LuaFileUtils.Instance.ReadFile(fileName);
            if (bytes == null)
            {
                throw new LuaException("cannot open " + fileName);
            }
            DoString(System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'), fileName);
        }

        public void DoString(string chunk, string chunkName = "LuaState.cs")
        {
            Run(() => script.DoString(chunk, null, chunkName));
        }

        // Sets a global; a Type is set as its static class table, as ToLua's wraps register it.
        public object this[string name]
        {
            set { script.Globals[name] = value is Type type ? BindType(type) : DynValue.FromObject(script, value); }
        }

        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            DynValue v = script == null ? null : Find(name);
            if (v != null && (v.Type == DataType.Function || v.Type == DataType.ClrFunction))
            {
                return new LuaFunction(this, v);
            }
            if (beLogMiss)
            {
                Debug.Log("Lua function " + name + " not exists");
            }
            return null;
        }

        /// <summary>
        /// Only LUA_GCCOLLECT has any effect here, and it runs a full CLR collection. The method
        /// always returns 0, whereas ToLua passes what and data to lua_gc and returns its result.
        /// </summary>
        public int LuaGC(LuaGCOptions what, int data = 0)
        {
            // MoonSharp's objects live on the CLR heap.
            if (what == LuaGCOptions.LUA_GCCOLLECT)
            {
                GC.Collect();
            }
            return 0;
        }

        /// <summary>
        /// Dispose only drops the script, so a later GetFunction logs the miss and returns null.
        /// ToLua's Dispose closes the native Lua state instead.
        /// </summary>
        public void Dispose()
        {
            script = null;
        }

        DynValue Find(string fullPath)
        {
            DynValue v = DynValue.NewTable(script.Globals);
            foreach (string part in fullPath.Split('.'))
            {
                if (v.Type != DataType.Table)
                {
                    return null;
                }
                v = v.Table.Get(part);
            }
            return v;
        }

        internal object[] Call(DynValue func, object[] args)
        {
            var dargs = new List<DynValue>();
            foreach (object arg in args ?? new object[0])
            {
                dargs.Add(DynValue.FromObject(script, arg));
            }
            return Run(() => script.Call(func, dargs.ToArray()));
        }

        object[] Run(Func<DynValue> call)
        {
            DynValue r;
            try
            {
                r = call();
            }
            catch (InterpreterException e)
            {
                throw new LuaException(e.DecoratedMessage ?? e.Message, e);
            }
            // As ToLua: no results gives null; numbers come back as double, tables as MoonSharp tables.
            DynValue[] values = r.Type == DataType.Tuple ? r.Tuple : r.Type == DataType.Void ? new DynValue[0] : new[] { r };
            if (values.Length == 0)
            {
                return null;
            }
            object[] results = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                results[i] = values[i].ToObject();
            }
            return results;
        }

        // The static table of a class: ToLua's Class.New() and the statics its base classes declare.
        static DynValue BindType(Type type)
        {
            var desc = UserData.RegisterType(type) as StandardUserDataDescriptor;
            if (desc != null && !desc.HasMember("New"))
            {
                foreach (var m in desc.Members)
                {
                    if (m.Key == "__new")
                    {
                        desc.AddMember("New", m.Value);
                        break;
                    }
                }
                for (Type b = type.BaseType; b != null && b != typeof(object); b = b.BaseType)
                {
                    var flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly;
                    foreach (PropertyInfo p in b.GetProperties(flags))
                    {
                        if (!desc.HasMember(p.Name))
                        {
                            desc.AddMember(p.Name, PropertyMemberDescriptor.TryCreateIfVisible(p, InteropAccessMode.Default));
                        }
                    }
                    foreach (MethodInfo mi in b.GetMethods(flags))
                    {
                        if (!mi.IsSpecialName && !mi.ContainsGenericParameters && !desc.HasMember(mi.Name))
                        {
                            desc.AddMember(mi.Name, MethodMemberDescriptor.TryCreateIfVisible(mi, InteropAccessMode.Default));
                        }
                    }
                }
            }
            return UserData.CreateStatic(type);
        }

        // As ToLua's delegate factory: a Lua function passed where a method of a class that Lua reaches takes a
        // delegate (the handlers the code takes return nothing) becomes that delegate, calling the function with its arguments.
        class DelegatePolicy : MoonSharp.Interpreter.Interop.RegistrationPolicies.IRegistrationPolicy
        {
            public bool AllowTypeAutoRegistration(Type type)
            {
                return true;
            }

            public IUserDataDescriptor HandleRegistration(IUserDataDescriptor newDescriptor, IUserDataDescriptor oldDescriptor)
            {
                foreach (MethodInfo m in newDescriptor.Type.GetMethods())
                {
                    foreach (Type d in m.GetParameters().Select(p => p.ParameterType).Where(t => t.IsSubclassOf(typeof(Delegate)) && !t.ContainsGenericParameters))
                    {
                        Script.GlobalOptions.CustomConverters.SetScriptToClrCustomConversion(DataType.Function, d, v => ToDelegate(v.Function, d));
                    }
                }
                return InteropRegistrationPolicy.Automatic.HandleRegistration(newDescriptor, oldDescriptor);
            }

            static Delegate ToDelegate(Closure f, Type type)
            {
                var args = type.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                Expression call = Expression.Call(Expression.Constant(f), typeof(Closure).GetMethod("Call", new[] { typeof(object[]) }),
                    Expression.NewArrayInit(typeof(object), args.Select(a => Expression.Convert(a, typeof(object)))));
                return Expression.Lambda(type, call, args).Compile();
            }
        }
    }

    public class LuaFunction
    {
        LuaState state;
        DynValue func;

        internal LuaFunction(LuaState state, DynValue func)
        {
            this.state = state;
            this.func = func;
        }

        public object[] Call(params object[] args)
        {
            return state.Call(func, args);
        }
    }
}
