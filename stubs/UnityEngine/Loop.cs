// Stand-in for the Unity engine (not rebuilt here): the frame loop and messages, destruction, coroutines, scenes, Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Not Unity: what the engine's player loop does, driven by the host program (or a test).</summary>
    public static class EngineLoop
    {
        /// <summary>
        /// Drives frames by hand. Each Step advances Time, loads a pending scene, sends Start,
        /// FixedUpdate and Update, resumes coroutines and sends LateUpdate, then destroys the
        /// objects queued during the frame.
        /// </summary>
        internal static readonly List<Transform> s_lRoots = new List<Transform>();
        internal static string s_strLoadScene;
        static readonly List<Coroutine> s_lCoroutines = new List<Coroutine>();
        static readonly List<Object> s_lDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_mapMsg = new Dictionary<(Type, string), MethodInfo>();
        static bool s_bInStep;

        /// <summary>Runs one frame of fRealDelta real seconds.</summary>
        public static void Step(float fRealDelta)
        {
            s_bInStep = true;
            try
            {
                Time.deltaTime = fRealDelta * Time.timeScale;
                Time.time += Time.deltaTime;
                Time.frameCount++;
                if (s_strLoadScene != null) SceneManager.LoadNow();
                List<MonoBehaviour> l = Behaviours();
                foreach (MonoBehaviour mb in l)
                {
                    if (mb && mb.isActiveAndEnabled && !mb.m_bStarted)
                    {
                        mb.m_bStarted = true;
                        Send(mb, "Start");
                    }
                }
                // FixedUpdate runs exactly once per Step, before Update and with the same
                // deltaTime. Unity runs it zero or more times per frame on a fixed timestep.
                Phase(l, "FixedUpdate");
                Phase(l, "Update");
                foreach (Coroutine co in s_lCoroutines.ToArray())
                {
                    if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy) co.m_bDone = true;
                    else if (co.m_nFrame != Time.frameCount)
                        Run(co);
                }
                s_lCoroutines.RemoveAll(c => c.m_bDone);
                Phase(Behaviours(), "LateUpdate");
            }
            finally
            {
                s_bInStep = false;
                while (s_lDestroy.Count > 0)
                {
                    Object o = s_lDestroy[0];
                    s_lDestroy.RemoveAt(0);
                    DestroyNow(o);
                }
            }
        }

        /// <summary>Sends OnApplicationQuit to every MonoBehaviour of the active objects.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent and no object is destroyed afterwards. Unity follows
            // quitting with OnDisable and OnDestroy on every object.
            foreach (MonoBehaviour mb in Behaviours())
                Send(mb, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and clears all engine state (for in-process tests).</summary>
        public static void Reset()
        {
            foreach (Transform t in s_lRoots.ToArray())
                DestroyNow(t.gameObject);
            Resources.Reset();
            s_lRoots.Clear();
            s_lCoroutines.Clear();
            s_lDestroy.Clear();
            s_bInStep = false;
            SceneManager.Reset();
            Time.deltaTime = Time.time = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            PlayerPrefs.Reset();
            Application.Reset();
        }

        static List<MonoBehaviour> Behaviours() => GameObject.AllActive().SelectMany(g => g.m_lComps.OfType<MonoBehaviour>()).ToList();

        static void Phase(List<MonoBehaviour> l, string strMsg)
        {
            foreach (MonoBehaviour mb in l)
                if (mb && mb.m_bStarted && mb.isActiveAndEnabled) Send(mb, strMsg);
        }

        /// <summary>Calls a message method (public or not, no arguments) if the behaviour's type has one; exceptions are logged.</summary>
        internal static void Send(MonoBehaviour mb, string strMsg)
        {
            var key = (mb.GetType(), strMsg);
            if (!s_mapMsg.TryGetValue(key, out MethodInfo mi))
            {
                for (Type t = key.Item1; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    mi = t.GetMethod(strMsg, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_mapMsg[key] = mi;
            }
            try
            {
                if (mi?.Invoke(mb, null) is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogEx(ex.InnerException);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_bAwoken)
            {
                mb.m_bAwoken = true;
                Send(mb, "Awake");
            }
            if (mb && mb.isActiveAndEnabled) Send(mb, "OnEnable");
        }

        /// <summary>The subtree of go became active (Awake/OnEnable) or inactive (OnDisable, coroutines stop).</summary>
        internal static void Propagate(GameObject go, bool bOn)
        {
            foreach (MonoBehaviour mb in go.m_lComps.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb) continue;
                if (bOn)
                {
                    Wake(mb);
                    continue;
                }
                mb.StopAllCoroutines();
                if (mb.m_bAwoken && mb.enabled) Send(mb, "OnDisable");
            }
            foreach (Transform t in go.transform.m_lChildren.ToArray())
                if (t.gameObject.m_bActive) Propagate(t.gameObject, bOn);
        }

        /// <summary>Puts a tree built as an asset into the scene (under parent or as a root) and wakes it.</summary>
        internal static void Spawn(GameObject go, Transform parent)
        {
            bool bAsset = parent != null && parent.gameObject.m_bAsset;
            foreach (GameObject g in Tree(go))
                g.m_bAsset = bAsset;
            go.transform.m_parent = parent;
            go.transform.Siblings?.Add(go.transform);
            if (go.activeInHierarchy) Propagate(go, true);
        }

        internal static IEnumerable<GameObject> Tree(GameObject go) => go.transform.m_lChildren.ToArray().SelectMany(t => Tree(t.gameObject)).Prepend(go);

        internal static void Destroy(Object o)
        {
            if (!o) return;
            // Outside a Step, Destroy acts at once, whereas Unity always waits for the end of the
            // current frame. Inside a Step it is queued until the Step's finally block.
            if (!s_bInStep) DestroyNow(o);
            else if (!s_lDestroy.Any(x => ReferenceEquals(x, o)))
                s_lDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                List<GameObject> l = Tree(go).ToList();
                foreach (GameObject g in l)
                {
                    foreach (MonoBehaviour mb in g.m_lComps.OfType<MonoBehaviour>().ToArray())
                        if (mb.m_bAwoken && mb.isActiveAndEnabled) Send(mb, "OnDisable");
                }
                foreach (MonoBehaviour mb in l.SelectMany(g => g.m_lComps.OfType<MonoBehaviour>()).ToArray())
                    if (mb.m_bAwoken) Send(mb, "OnDestroy");
                go.transform.Detach();
                foreach (GameObject g in l)
                {
                    g.m_bDead = true;
                    g.m_lComps.ForEach(c => c.m_bDead = true);
                }
            }
            else if (o is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.m_bAwoken)
                {
                    if (mb.isActiveAndEnabled) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                c.gameObject.m_lComps.RemoveAll(x => ReferenceEquals(x, c));
                c.m_bDead = true;
            }
            else
                o.m_bDead = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = mb };
            co.m_stack.Push(routine);
            s_lCoroutines.Add(co);
            Run(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> fnMatch)
        {
            foreach (Coroutine co in s_lCoroutines)
                if (ReferenceEquals(co.m_owner, mb) && fnMatch(co)) co.m_bDone = true;
        }

        /// <summary>Advances a coroutine until it waits (null: next frame, another coroutine) or ends.</summary>
        static void Run(Coroutine co)
        {
            co.m_nFrame = Time.frameCount;
            while (!co.m_bDone)
            {
                if (co.m_wait != null && !co.m_wait.m_bDone) return;
                co.m_wait = null;
                IEnumerator e = co.m_stack.Peek();
                try
                {
                    if (!e.MoveNext())
                    {
                        co.m_stack.Pop();
                        co.m_bDone = co.m_stack.Count == 0;
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogEx(ex);
                    co.m_bDone = true;
                    return;
                }
                switch (e.Current)
                {
                    case IEnumerator n:
                        co.m_stack.Push(n);
                        break;
                    case Coroutine w:
                        co.m_wait = w;
                        break;
                    default:
                        return;
                }
            }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_map = new Dictionary<string, Object>();

        /// <summary>GameObject: the view at the asset path (a cached prefab, null when missing); other assets: a blank placeholder named by the path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Only GameObjects are read from disk. Any other type gets a cached empty instance
            // named by the path, so it is never null, whereas Unity returns null for a missing
            // asset.
            if (typeof(T) != typeof(GameObject)) return Blank<T>(path);
            // The path is looked up under the program's base directory, then under its Assets
            // folder, not among Unity's Resources folders.
            string strFile = Path.Combine(AppContext.BaseDirectory, path);
            if (!File.Exists(strFile) && !path.StartsWith("Assets/"))
                strFile = Path.Combine(AppContext.BaseDirectory, "Assets", path);
            if (!File.Exists(strFile)) return null;
            strFile = Path.GetFullPath(strFile);
            if (!s_map.TryGetValue(strFile, out Object o) || !o)
                s_map[strFile] = o = Views.LoadView(strFile);
            return (T)o;
        }

        /// <summary>
        /// Does nothing and returns nothing, while Unity frees unreferenced assets and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        internal static T Blank<T>(string strName) where T : Object
        {
            string strKey = typeof(T).Name + ":" + strName;
            if (!s_map.TryGetValue(strKey, out Object o))
            {
                s_map[strKey] = o = (T)Activator.CreateInstance(typeof(T), true);
                o.name = strName;
            }
            return (T)o;
        }

        internal static void Reset()
        {
            foreach (Object o in s_map.Values)
                EngineLoop.DestroyNow(o);
            s_map.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static string s_strActive = "";
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>Loads at the start of the next EngineLoop.Step.</summary>
        public static void LoadScene(string sceneName) => EngineLoop.s_strLoadScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = s_strActive };

        internal static void LoadNow()
        {
            s_strActive = EngineLoop.s_strLoadScene;
            EngineLoop.s_strLoadScene = null;
            foreach (Transform t in EngineLoop.s_lRoots.ToArray())
                if (!t.gameObject.m_bKeep) EngineLoop.DestroyNow(t.gameObject);
            string strFile = Path.Combine(AppContext.BaseDirectory, "Assets", "Scenes", s_strActive + ".scene");
            // A missing scene file leaves an empty scene, since the old roots are already
            // destroyed, and sceneLoaded still fires. Unity logs an error instead and keeps the
            // current scene.
            if (File.Exists(strFile)) Views.Parse(strFile).ForEach(go => EngineLoop.Spawn(go, null));
            try
            {
                sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                Debug.LogEx(e);
            }
        }

        internal static void Reset()
        {
            s_strActive = "";
            sceneLoaded = null;
            EngineLoop.s_strLoadScene = null;
        }
    }
}
