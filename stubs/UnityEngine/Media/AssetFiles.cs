// Stand-in for Unity's asset import: turns an asset file's bytes into an asset (view, texture, clip or text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class AssetFiles
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // By extension: .prefab view, .png texture, .wav/.mp3 clip, anything else text.
        public static Object Read(string assetPath, byte[] data)
        {
            string name = Path.GetFileNameWithoutExtension(assetPath ?? "");
            switch (Path.GetExtension(assetPath ?? "").ToLowerInvariant())
            {
                case ".prefab":
                    return ReadView(name, Encoding.UTF8.GetString(data).TrimStart('\uFEFF'));
                case ".png":
                    var tex = new Texture2D(8, 8) { name = name };
                    if (!tex.LoadImage(data)) Debug.LogWarning("Image " + assetPath + " could not be read; an 8x8 placeholder is used");
                    return tex;
                case ".wav":
                case ".mp3":
                    return new AudioClip(name, AudioClip.LengthOf(data));
                default:
                    return new TextAsset(data) { name = name };
            }
        }

        // The view format: one object a line, "<path from the root> <Component[:value]> ... [inactive]".
        // The root is named by the first line; objects are assets (outside the scene).
        static GameObject ReadView(string fileName, string text)
        {
            GameObject root = null;
            string rootPath = null;
            var made = new Dictionary<string, GameObject>();
            var inactive = new List<GameObject>();
            int lineNo = 0;
            foreach (var raw in text.Split('\n'))
            {
                lineNo++;
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                var tokens = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                GameObject go;
                if (root == null)
                {
                    rootPath = tokens[0];
                    go = root = GameObject.NewAsset(rootPath.Substring(rootPath.LastIndexOf('/') + 1));
                    made[""] = root;
                }
                else
                {
                    // A path may repeat the root's path or be relative to it; either way it
                    // becomes relative, and Node creates any missing parents. With root path
                    // Canvas, the lines Canvas/Panel/Ok and Panel/Ok reach the same object.
                    var path = tokens[0] == rootPath ? "" : tokens[0].StartsWith(rootPath + "/") ? tokens[0].Substring(rootPath.Length + 1) : tokens[0];
                    go = Node(made, path.Trim('/'));
                }
                for (int i = 1; i < tokens.Length; i++)
                {
                    if (tokens[i] == "inactive") inactive.Add(go);
                    else AddComponent(go, tokens[i], fileName, lineNo);
                }
            }
            if (root == null) return GameObject.NewAsset(fileName);
            foreach (var g in inactive) g.SetActive(false);
            return root;
        }

        static GameObject Node(Dictionary<string, GameObject> made, string path)
        {
            if (made.TryGetValue(path, out var go)) return go;
            int slash = path.LastIndexOf('/');
            var parent = Node(made, slash < 0 ? "" : path.Substring(0, slash));
            go = GameObject.NewAsset(path.Substring(slash + 1));
            go.transform.SetParent(parent.transform, false);
            return made[path] = go;
        }

        static void AddComponent(GameObject go, string token, string fileName, int lineNo)
        {
            int colon = token.IndexOf(':');
            string typeName = colon < 0 ? token : token.Substring(0, colon);
            string value = colon < 0 ? null : token.Substring(colon + 1);
            var type = FindType(typeName);
            if (type == null)
            {
                Debug.LogWarning("View " + fileName + " line " + lineNo + ": no component type " + typeName);
                return;
            }
            var c = go.GetComponent(type) ?? go.AddComponent(type);
            if (value == null) return;
            var f = Floats(value);
            switch (c)
            {
                case RectTransform rt:
                    if (f.Length >= 4) rt.sizeDelta = new Vector2(f[2], f[3]);
                    rt.anchoredPosition = new Vector2(At(f, 0), At(f, 1));
                    break;
                case Animator a:
                    foreach (var state in value.Split(','))
                    {
                        var kv = state.Split('=');
                        a.states.Add(new AnimationClip(kv[0], kv.Length > 1 ? Num(kv[1]) : 1f));
                    }
                    break;
                case AudioSource s:
                    s.clip = new AudioClip(go.name, At(f, 0));
                    break;
                case GridLayoutGroup g:
                    var sizes = value.Split(',');
                    g.cellSize = Pair(sizes[0]);
                    if (sizes.Length > 1) g.spacing = Pair(sizes[1]);
                    break;
                case Text tx:
                    tx.text = value.Replace('_', ' ');
                    break;
                case Selectable se when type == typeof(Selectable):
                    se.navigation = new Navigation { mode = (Navigation.Mode)Enum.Parse(typeof(Navigation.Mode), value) };
                    break;
                case Slider sl:
                    sl.value = At(f, 0);
                    break;
                default:
                    Debug.LogWarning("View " + fileName + " line " + lineNo + ": " + typeName + " takes no value");
                    break;
            }
        }

        static float Num(string s)
        {
            // Text that does not parse gives 0.
            float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v);
            return v;
        }
        static float[] Floats(string s) { return Array.ConvertAll(s.Split(','), Num); }
        static float At(float[] f, int i) { return i < f.Length ? f[i] : 0f; }
        static Vector2 Pair(string s) { var p = s.Split('x'); return new Vector2(Num(p[0]), p.Length > 1 ? Num(p[1]) : 0f); }

        // Simple type name, looked up in UnityEngine, UnityEngine.UI, UnityEngine.EventSystems, then anywhere.
        static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var t)) return t;
                var asm = typeof(AssetFiles).Assembly;
                t = asm.GetType("UnityEngine." + name) ?? asm.GetType("UnityEngine.UI." + name) ?? asm.GetType("UnityEngine.EventSystems." + name);
                if (t == null)
                    foreach (var c in asm.GetTypes())
                        if (c.Name == name && typeof(Component).IsAssignableFrom(c) && !c.IsAbstract) { t = c; break; }
                if (t != null && !typeof(Component).IsAssignableFrom(t)) t = null;
                return types[name] = t;
            }
        }
    }
}
