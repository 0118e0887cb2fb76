/*
 * Base lifecycle for hot-fix windows. Init sets the path and layer; Open loads the prefab on first
 * use or reparents the loaded one under its layer; Close moves it under a hide parent without
 * destroying it. Only Release destroys the instance. Open and Close keep the manager's list of
 * open windows current. Subclasses hook InitLoadSucceeObj to find children once per load and
 * OnUIOpen to refresh on each open.
 */
using UnityEngine;

namespace HotFix
{
    public abstract class HotFixUIBase : HotFixBase
    {
        public virtual void Init()
        {
            IsInit = true;
        }

        /// <summary>
        /// Closes first so the window leaves the manager's list and drops its listeners, then
        /// destroys the instance through the resource loader and clears the reference.
        /// </summary>
        public override void Release()
        {
            base.Release();
            Close();
            if (null != m_UIObj)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(m_UIObj.transform);
                m_UIObj = null;
            }
        }

        public virtual void OnUIOpen()
        {

        }

        public virtual void InitLoadSucceeObj()
        {
            // Leaves bLoadObj false when nothing was loaded, so the next Open tries loading again.
            if (m_UIObj == null)
                return;
            bLoadObj = true;
        }

        protected virtual void AddListener()
        {

        }

        protected virtual void RemoveListener()
        {

        }

        public virtual void Open()
        {
            // A second Open while already open does nothing, so listeners and the manager entry
            // are added once per open/close cycle.
            if (bOpen)
                return;
            bOpen = true;
            m_bHasSubUI = false;
            AddListener();
            if (!bLoadObj)
            {
                LoadResource();
            }
            else
            {
                m_UIObj.transform.SetParent(HotFixSingleton<HotFixUIManager>.Instance.GetUILevelParent(m_eLevel), false);
                // Moves the window to the front of its layer's siblings so it draws above the ones
                // opened earlier.
                m_UIObj.transform.SetAsLastSibling();               
                OnUIOpen();
            }
            HotFixSingleton<HotFixUIManager>.Instance.AddUI(this);
        }

        private void LoadResource()
        {
            // Loads synchronously. Init must have set UI_PATH and m_eLevel before Open, because
            // both the load and the choice of parent depend on them.
            GameObject rootObj = Singleton<ResouceLoadManager>.Instance.LoadObj(UI_PATH, null);
            m_UIObj = rootObj;
            m_UIObj.transform.SetParent(HotFixSingleton<HotFixUIManager>.Instance.GetUILevelParent(m_eLevel), false);
            m_UIObj.transform.localPosition = Vector3.zero;
            m_UIObj.transform.localScale = Vector3.one;           
            InitLoadSucceeObj();
            OnUIOpen();
        }

        public virtual void Close()
        {
            bOpen = false;
            m_bHasSubUI = false;
            HotFixSingleton<HotFixUIManager>.Instance.RemoveUI(this);
            RemoveListener();
            DelAllDelayTimeEvent();
            if (null != m_UIObj)
            {
                // Parents the window under UIManager's hide transform, not under this hot-fix
                // manager's own m_aHideParent.
                m_UIObj.transform.SetParent(Singleton<UIManager>.Instance.m_aHideParent, false);
            }
        }

        public override void UpdateTick(float deltaTime)
        {
            base.UpdateTick(deltaTime);
        }

        public virtual void Show(bool show)
        {
            if (null != m_UIObj)
            {
                m_UIObj.SetActive(show);
            }
        }

        /// <summary>
        /// Returns null when no prefab is loaded; otherwise searches from the given transform,
        /// defaulting to the window root.
        /// </summary>
        public Transform Find(string strName, Transform aTransform = null)
        {
            if (null == m_aUIObj)
                return null;
            if (aTransform == null)
            {
                aTransform = m_aUIObj.transform;
            }
            return MyTools.FindChildByName(aTransform, strName);
        }


        bool m_bOpen = false;
        public bool bOpen
        {
            get { return m_bOpen; }
            protected set { m_bOpen = value; }
        }
         
        protected bool bLoadObj = false;
        public bool IsInit = false;

        public HotFixE_UIWindow_Level GetUIWindowLevel
        {
            get { return m_eLevel; }
        }


        protected HotFixE_UIWindow_Level m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_HUD;
        protected string UI_PATH;
        protected GameObject m_aUIObj;
        protected bool m_bHasSubUI = false;
        protected GameObject m_UIObj {
            get { return m_aUIObj; }
            set { m_aUIObj = value; }
        }
        public bool GetHasSubUI
        {
            get { return m_bHasSubUI; }
        }
    }
}
