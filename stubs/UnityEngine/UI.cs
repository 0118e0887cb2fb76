// Stand-in for the Unity engine (not rebuilt here): UnityEvents, the UGUI components, Canvas, Camera, AudioSource.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Imitates UnityEvents and a few UGUI components with no drawing or input, so listeners run
    /// only when code calls Invoke or sets a value.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_lCalls = new List<Delegate>();
        public void RemoveAllListeners() => m_lCalls.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_lCalls.Add(call);
        public void RemoveListener(UnityAction call) => m_lCalls.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction a in m_lCalls.ToArray())
                a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_lCalls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_lCalls.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in m_lCalls.ToArray())
                a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float m_fValue;
        /// <summary>
        /// Always clamps to 0..1 and raises no event. Unity clamps to minValue..maxValue, which
        /// default to that range, and fires onValueChanged.
        /// </summary>
        public float value { get => m_fValue; set => m_fValue = Mathf.Clamp01(value); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_bIsOn;
        ToggleGroup m_group;
        public bool isOn { get => m_bIsOn; set => Set(value); }
        public ToggleGroup group { get => m_group; set => SetGroup(value, true); }

        /// <summary>An active toggle is registered with its group; turning it on turns the others off.</summary>
        void SetGroup(ToggleGroup g, bool bMember)
        {
            if (m_group != null) m_group.UnregisterToggle(this);
            if (bMember) m_group = g;
            if (g != null && IsActive())
            {
                g.RegisterToggle(this);
                if (m_bIsOn) g.NotifyToggleOn(this);
            }
        }

        protected override void OnEnable() => SetGroup(m_group, false);
        protected override void OnDisable() => SetGroup(null, false);

        void Set(bool b)
        {
            if (m_bIsOn == b) return;
            m_bIsOn = b;
            // Acts as a group whose allowSwitchOff is false, so turning off the last toggle that
            // is on turns it back on. Unity's ToggleGroup can allow that switch-off.
            if (m_group != null && m_group.isActiveAndEnabled && IsActive() && (m_bIsOn || !m_group.AnyTogglesOn()))
            {
                m_bIsOn = true;
                m_group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(m_bIsOn);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized] readonly List<Toggle> m_lToggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_lToggles.Contains(toggle)) m_lToggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => m_lToggles.Remove(toggle);
        public bool AnyTogglesOn() => m_lToggles.Exists(t => t.isOn);

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_lToggles.ToArray())
                if (t != toggle) t.isOn = false;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class Camera : Behaviour { }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
    }
}
