// Stand-in for the Unity engine (not rebuilt here): Object, GameObject, Component, Transform/RectTransform, MonoBehaviour, coroutine types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Models the Unity scene tree: components sit in a GameObject's list with its transform first,
    /// and transforms link parents to children. Activation changes and added behaviours go to
    /// EngineLoop for Awake, OnEnable and OnDisable.
    /// </summary>
    public class Object
    {
        internal bool m_bDead;
        string m_strName;
        public virtual string name { get => m_strName; set => m_strName = value; }

        /// <summary>Unity's fake null: a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool bA = a is null || a.m_bDead, bB = b is null || b.m_bDead;
            return bA || bB ? bA && bB : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.m_bDead;
        public override bool Equals(object o) => o is Object ob ? this == ob : o is null && m_bDead;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => EngineLoop.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go is null) return;
            if (go.transform.m_parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_bKeep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Views.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Views.Instantiate(original, parent);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_lComps = new List<Component>();
        internal bool m_bActive = true, m_bAsset, m_bKeep;
        internal Dictionary<string, string> m_mapKeys;

        public GameObject(string name) : this(name, false) { }

        /// <summary>An asset (prefab) object is outside the scene: never found, ticked nor sent messages.</summary>
        internal GameObject(string strName, bool bAsset)
        {
            name = strName;
            m_bAsset = bAsset;
            // Every GameObject here gets a RectTransform, even outside a canvas. Unity gives a
            // plain Transform unless a UI component needs a RectTransform.
            m_lComps.Add(new RectTransform { m_go = this });
            if (!bAsset) EngineLoop.s_lRoots.Add(transform);
        }

        /// <summary>
        /// Any string can be set as the tag here, while Unity throws when the tag is not defined in
        /// its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)m_lComps[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_bActive;
        internal bool ActiveChain => m_bActive && (transform.m_parent is null || transform.m_parent.gameObject.ActiveChain);
        public bool activeInHierarchy => !m_bAsset && ActiveChain;
        /// <summary>A key of this object's view line that the loader did not consume, else null.</summary>
        public string GetViewKey(string strKey) => m_mapKeys != null && m_mapKeys.TryGetValue(strKey, out string s) ? s : null;

        public void SetActive(bool value)
        {
            if (m_bActive == value) return;
            bool bWas = activeInHierarchy;
            m_bActive = value;
            if (bWas != activeInHierarchy) EngineLoop.Propagate(this, !bWas);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_go = this;
            m_lComps.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) EngineLoop.Wake(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) && !type.IsInterface)
            {
                throw new ArgumentException($"GetComponent requires that the requested component '{type.Name}' derives from MonoBehaviour or Component or is an interface.");
            }
            return m_lComps.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            if (includeInactive || ActiveChain) Collect(this, includeInactive, l);
            return l.ToArray();
        }

        static void Collect<T>(GameObject go, bool bAll, List<T> l)
        {
            l.AddRange(go.m_lComps.OfType<T>());
            foreach (Transform t in go.transform.m_lChildren)
                if (bAll || t.gameObject.m_bActive) Collect(t.gameObject, bAll, l);
        }

        /// <summary>Active objects of the scene and the kept roots, depth first.</summary>
        internal static IEnumerable<GameObject> AllActive() => EngineLoop.s_lRoots.ToArray().SelectMany(t => Active(t.gameObject));

        static IEnumerable<GameObject> Active(GameObject go) =>
            go.m_bActive ? go.transform.m_lChildren.ToArray().SelectMany(t => Active(t.gameObject)).Prepend(go) : Enumerable.Empty<GameObject>();

        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return AllActive().FirstOrDefault(g => g.name == name);
            string[] a = name.TrimStart('/').Split('/', 2);
            return EngineLoop.s_lRoots.ToArray().Select(r => r.name != a[0] ? null : a.Length == 1 ? r : r.Find(a[1]))
                .FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
        }

        /// <summary>
        /// A tag that no object carries gives null here. So does an undefined tag, which Unity
        /// rejects with an exception.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => AllActive().FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go.transform;
        public override string name { get => m_go.name; set => m_go.name = value; }
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_lChildren = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // World position is only the sum of local positions up the parent chain, and parent
            // scale is ignored. Unity also applies parent rotation and scale.
            get => m_parent is null ? localPosition : m_parent.position + localPosition;
            set => localPosition = m_parent is null ? value : value - m_parent.position;
        }

        public Transform parent { get => m_parent; set => SetParent(value); }
        public int childCount => m_lChildren.Count;
        public Transform GetChild(int index) => m_lChildren[index];
        internal List<Transform> Siblings => m_parent?.m_lChildren ?? (gameObject.m_bAsset ? null : EngineLoop.s_lRoots);
        public int GetSiblingIndex() => Siblings?.FindIndex(t => ReferenceEquals(t, this)) ?? 0;
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            GameObject go = gameObject;
            bool bWas = go.activeInHierarchy;
            Vector3 vWorld = position;
            Detach();
            m_parent = p;
            Siblings?.Add(this);
            if (worldPositionStays) position = vWorld;
            if (bWas != go.activeInHierarchy) EngineLoop.Propagate(go, !bWas);
        }

        internal void Detach()
        {
            int i = GetSiblingIndex();
            if (i >= 0) Siblings?.RemoveAt(i);
        }

        /// <summary>Direct child by name, or a path "a/b" of direct children (inactive ones too).</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string s in n.Split('/'))
            {
                t = t.m_lChildren.Find(c => c.name == s);
                if (t is null) return null;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> l = Siblings;
            if (l != null)
            {
                Detach();
                l.Insert(Mathf.Clamp(index, 0, l.Count), this);
            }
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => m_lChildren.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// The rect is always centred and built from sizeDelta alone, as if the anchors met at one
        /// point and the pivot sat in the middle. Unity derives it from anchors, pivot and the
        /// parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        bool m_bEnabled = true;

        public bool enabled
        {
            get => m_bEnabled;
            set
            {
                if (m_bEnabled == value) return;
                m_bEnabled = value;
                if (this is MonoBehaviour mb && mb.m_bAwoken && gameObject.activeInHierarchy)
                    EngineLoop.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => m_bEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_bAwoken, m_bStarted;
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, c => true);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal Coroutine m_wait;
        internal int m_nFrame;
        internal bool m_bDone;
        internal Coroutine() { }
    }
}
