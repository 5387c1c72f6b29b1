// Stands in for Unity's engine types: JsonUtility over public and [SerializeField] fields, SerializeField.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            if (t == null || t == typeof(object) || t == typeof(ValueType)) yield break;
            foreach (var f in Fields(t.BaseType)) yield return f;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType)) yield return f;
        }
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // A field of a nested container type such as List<List<int>> or int[][] passes here,
            // because the element type is tested by this same method, so such fields are written
            // and read. Unity's serializer skips fields of nested list or array types.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Only types marked [Serializable] count as nested objects. This stub's Vector2,
            // Vector3, Quaternion and Color carry no such attribute, so fields of those types are
            // left out of the JSON here. Unity writes and reads them as objects of their float
            // fields.
            return t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj);
            return sb.ToString();
        }
        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Fields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType);
            }
            sb.Append('}');
        }
        static void WriteValue(StringBuilder sb, object v, Type t)
        {
            if (t == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(System.Convert.ToInt64(v));
            else if (t == typeof(float)) sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t.IsPrimitive) sb.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                int i = 0;
                if (v != null) foreach (var e in (IList)v) { if (i++ > 0) sb.Append(','); WriteValue(sb, e, et); }
                sb.Append(']');
            }
            else WriteObject(sb, v ?? RuntimeHelpers.GetUninitializedObject(t));
        }
        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\n");
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\t') sb.Append("\\t");
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            sb.Append('"');
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            int i = 0;
            var tree = Parse(json, ref i);
            if (!(tree is Dictionary<string, object>)) throw new ArgumentException("JSON parse error: not an object");
            return Read(tree, type);
        }

        static object Read(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v as string ?? System.Convert.ToString(v, CultureInfo.InvariantCulture);
            if (t.IsEnum) return Enum.ToObject(t, System.Convert.ToInt64(v, CultureInfo.InvariantCulture));
            if (t.IsPrimitive) return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                var src = v as List<object> ?? new List<object>();
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(et, src.Count);
                    for (int k = 0; k < src.Count; k++) arr.SetValue(Read(src[k], et), k);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in src) list.Add(Read(e, et));
                return list;
            }
            var obj = RuntimeHelpers.GetUninitializedObject(t);
            if (v is Dictionary<string, object> d) Fill(obj, d);
            return obj;
        }
        static void Fill(object obj, Dictionary<string, object> d)
        {
            foreach (var f in Fields(obj.GetType()))
                if (d.TryGetValue(f.Name, out var v)) f.SetValue(obj, Read(v, f.FieldType));
        }

        static object Parse(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length) throw new ArgumentException("JSON parse error: unexpected end");
            char c = s[i];
            if (c == '{')
            {
                var d = new Dictionary<string, object>();
                i++; Skip(s, ref i);
                if (s[i] == '}') { i++; return d; }
                while (true)
                {
                    Skip(s, ref i);
                    var key = (string)Parse(s, ref i);
                    Skip(s, ref i); Expect(s, ref i, ':');
                    d[key] = Parse(s, ref i);
                    Skip(s, ref i);
                    if (s[i] == '}') { i++; return d; }
                    Expect(s, ref i, ',');
                }
            }
            if (c == '[')
            {
                var l = new List<object>();
                i++; Skip(s, ref i);
                if (s[i] == ']') { i++; return l; }
                while (true)
                {
                    l.Add(Parse(s, ref i));
                    Skip(s, ref i);
                    if (s[i] == ']') { i++; return l; }
                    Expect(s, ref i, ',');
                }
            }
            if (c == '"')
            {
                var sb = new StringBuilder();
                for (i++; s[i] != '"'; i++)
                {
                    if (s[i] != '\\') { sb.Append(s[i]); continue; }
                    char e = s[++i];
                    if (e == 'u') { sb.Append((char)System.Convert.ToInt32(s.Substring(i + 1, 4), 16)); i += 4; }
                    else sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
                }
                i++;
                return sb.ToString();
            }
            int start = i;
            while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
            var word = s.Substring(start, i - start);
            if (word == "true" || word == "false") return word == "true";
            if (word == "null") return null;
            if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var n)) return n;
            throw new ArgumentException("JSON parse error: invalid value '" + word + "'");
        }
        static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
        static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c) throw new ArgumentException("JSON parse error: '" + c + "' expected at " + i);
            i++;
        }
    }
}
