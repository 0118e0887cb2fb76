// Stand-in for the Unity engine (not rebuilt here): prefabs and scenes read from the plain view files, Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Views
    {
        static readonly Dictionary<string, Type> s_mapTypes = new Dictionary<string, Type>();
        static bool s_bGameLoaded;

        internal static GameObject LoadView(string strFile)
        {
            List<GameObject> l = Parse(strFile);
            return l.Count == 1 ? l[0] : throw new FormatException($"{strFile}: a view has exactly one root object");
        }

        static readonly Regex s_rxLine = new Regex(@"^(?<n>[^\s\[=](?:[^\[=]*[^\s\[=])?) *(\[(?<c>[^\]]*)\])?(?<k>( +[^\s=]+=(""[^""]*""|[^\s""]*))*)$");
        static readonly Regex s_rxKey = new Regex(@"([^\s=]+)=(?:""([^""]*)""|(\S*))");

        /// <summary>Builds the root objects of a view or scene file as assets (no messages).</summary>
        internal static List<GameObject> Parse(string strFile)
        {
            var lRoots = new List<GameObject>();
            var lStack = new List<GameObject>();
            var lGroups = new List<(Toggle, string, string)>();
            string[] a = File.ReadAllLines(strFile);
            for (int i = 0; i < a.Length; i++)
            {
                string s = a[i].TrimEnd(), t = s.TrimStart(' '), strWhere = $"{strFile}:{i + 1}";
                if (t.Length == 0 || t[0] == '#') continue;
                int nIndent = s.Length - t.Length, nLevel = nIndent / 2;
                Match m = s_rxLine.Match(t);
                if (nIndent % 2 != 0 || nLevel > lStack.Count || !m.Success)
                    throw new FormatException($"{strWhere}: bad {(m.Success ? "indentation" : "line")}");
                lStack.RemoveRange(nLevel, lStack.Count - nLevel);
                var go = new GameObject(m.Groups["n"].Value, true);
                if (nLevel == 0) lRoots.Add(go);
                else
                    go.transform.SetParent(lStack[nLevel - 1].transform, false);
                lStack.Add(go);
                foreach (string c in m.Groups["c"].Value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                    go.AddComponent(FindType(c) ?? throw new FormatException($"{strWhere}: unknown component '{c}'"));
                foreach (Match k in s_rxKey.Matches(m.Groups["k"].Value))
                {
                    string strKey = k.Groups[1].Value, strVal = k.Groups[2].Success ? k.Groups[2].Value : k.Groups[3].Value;
                    try
                    {
                        Apply(go, strKey, strVal, strWhere, lGroups);
                    }
                    catch (Exception ex)
                    {
                        throw new FormatException($"{strWhere}: {strKey}={strVal}: {ex.Message}");
                    }
                }
            }
            foreach ((Toggle tg, string strName, string strWhere) in lGroups)
            {
                ToggleGroup g = lRoots.SelectMany(r => r.GetComponentsInChildren<ToggleGroup>(true)).FirstOrDefault(x => x.name == strName);
                tg.group = g ?? throw new FormatException($"{strWhere}: no ToggleGroup on an object named '{strName}'");
            }
            return lRoots;
        }

        static void Apply(GameObject go, string k, string v, string strWhere, List<(Toggle, string, string)> lGroups)
        {
            var rt = (RectTransform)go.transform;
            switch (k)
            {
                case "tag": go.tag = v; break;
                case "active": go.m_bActive = bool.Parse(v); break;
                case "width": rt.sizeDelta = new Vector2(F(v), rt.sizeDelta.y); break;
                case "height": rt.sizeDelta = new Vector2(rt.sizeDelta.x, F(v)); break;
                case "pos": string[] a = v.Split(','); rt.localPosition = new Vector3(F(a[0]), F(a[1]), 0); break;
                case "text": Need<Text>(go).text = v; break;
                case "isOn": Need<Toggle>(go).isOn = bool.Parse(v); break;
                case "group": lGroups.Add((Need<Toggle>(go), v, strWhere)); break;
                default: (go.m_mapKeys ??= new Dictionary<string, string>())[k] = v; break;
            }
        }

        static T Need<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? throw new InvalidOperationException($"the object has no {typeof(T).Name}");
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Component type by simple name: the engine's namespaces first, then every loaded assembly.</summary>
        static Type FindType(string strName)
        {
            if (s_mapTypes.TryGetValue(strName, out Type t)) return t;
            Assembly asm = typeof(GameObject).Assembly;
            t = new[] { "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems.", "UnityEngine.U2D." }
                .Select(ns => asm.GetType(ns + strName)).FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
            if (t == null)
            {
                if (!s_bGameLoaded)
                {
                    s_bGameLoaded = true;
                    try
                    {
                        Assembly.Load("Game");
                    }
                    catch (Exception)
                    {
                    }
                }
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(x => x.Name == strName && typeof(Component).IsAssignableFrom(x));
            }
            if (t != null) s_mapTypes[strName] = t;
            return t;
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(x => x != null);
            }
        }

        /// <summary>Deep copy of original's object tree; Awake/OnEnable run on the copy when it is active.</summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original is Component c ? c.gameObject : original as GameObject;
            // In this stub an original that is neither a GameObject nor a Component comes back as
            // the same object, while Unity's Instantiate returns a new copy of such an object too.
            if (src is null) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var lPairs = new List<(Component, Component)>();
            GameObject go = Copy(src, map, lPairs);
            go.name = src.name + "(Clone)";
            foreach ((Component a, Component b) in lPairs)
                CopyFields(a, b, map);
            if (parent == null)
                go.transform.localPosition = src.transform.position;
            EngineLoop.Spawn(go, parent);
            return (T)map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<object, object> map, List<(Component, Component)> lPairs)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, m_bActive = src.m_bActive };
            if (src.m_mapKeys != null) go.m_mapKeys = new Dictionary<string, string>(src.m_mapKeys);
            var a = (RectTransform)src.transform;
            var b = (RectTransform)go.transform;
            b.localPosition = a.localPosition;
            b.localScale = a.localScale;
            b.sizeDelta = a.sizeDelta;
            map[src] = go;
            map[a] = b;
            foreach (Component c in src.m_lComps.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_go = go;
                go.m_lComps.Add(n);
                map[c] = n;
                lPairs.Add((c, n));
            }
            foreach (Transform t in src.transform.m_lChildren)
            {
                Transform ch = Copy(t.gameObject, map, lPairs).transform;
                ch.m_parent = b;
                b.m_lChildren.Add(ch);
            }
            return go;
        }

        /// <summary>Copies the fields below Component; events stay fresh, delegates and unserialisable collections stay the copy's own.</summary>
        static void CopyFields(Component a, Component b, Dictionary<object, object> map)
        {
            for (Type t = a.GetType(); t != typeof(Component); t = t.BaseType)
            {
                // Every instance field of the component is copied here, private fields without
                // SerializeField included, unless marked NonSerialized. Unity copies only the
                // fields it serialises, so such a private field keeps the original's value here
                // but starts at its default in a Unity copy.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(a);
                    bool bList = v is Array || v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>);
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || v is Delegate || v is IEnumerable && !(v is string) && !bList)
                        continue;
                    if (v is UnityEventBase)
                    {
                        // The copy keeps its own event, so it carries nothing over from the
                        // original. Unity, by contrast, copies an event's persistent listeners to
                        // the copy.
                        f.SetValue(b, f.GetValue(b) ?? Activator.CreateInstance(v.GetType()));
                        continue;
                    }
                    f.SetValue(b, CopyValue(v, map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Array a)
            {
                var c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++)
                    c.SetValue(CopyValue(c.GetValue(i), map), i);
                return c;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l)
                    n.Add(CopyValue(e, map));
                return n;
            }
            // Any other reference, such as an object of a plain serialisable class, is shared by
            // the original and the copy here. Unity instead gives the copy its own instance of a
            // serialised class field.
            return v;
        }
    }
}
