/*
 * Base for UI windows that wrap an existing Transform. The constructor stores the transform and
 * calls InitLoadSucceeObj. Open shows the object, sets the open flag and calls Init on every open.
 * Close cancels pending delayed events and hides the object. Release runs the base release and
 * then Close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace HotFix
{
    /// <summary>
    /// UI窗口出现基类，右键基类就继承与它
    /// </summary>
    public class HotFixUICom : HotFixBase
    {
        #region  -------------------- A 成员变量 -----------------
        public Transform m_aObj;
        public bool IsOpen
        {
            get
            {
                return m_bOpen;
            }
        }
        protected bool m_bOpen = false;
        #endregion

        #region ---------- B 构造函数 ----------
        public HotFixUICom(Transform aTran)
        {
            m_aObj = aTran;
            // This is a virtual call made from a constructor. A subclass override runs before the
            // subclass constructor body, so fields set there are not yet assigned.
            InitLoadSucceeObj();
        }
        /// <summary>
        /// 初始化ui
        /// </summary>
        protected virtual void InitLoadSucceeObj()
        {
        }
        #endregion ---------- B 构造函数 ----------


        public override void UpdateTick(float deltaTime)
        {
            base.UpdateTick(deltaTime);
        }

        //打开窗口
        public void Open()
        {
            m_aObj.gameObject.SetActive(true);
            m_bOpen = true;
            // Init runs after the object is active and the flag is set, on each Open, not only the
            // first.
            Init();
        }

        //窗口初始化
        protected virtual void Init()
        {
        }

        //关闭窗口
        public virtual void Close()
        {
            // Pending delayed events are cancelled so their callbacks do not fire on a hidden
            // window.
            DelAllDelayTimeEvent();
            m_aObj.gameObject.SetActive(false);
            m_bOpen = false;
        }

        //释放函数
        public override void Release()
        {
            base.Release();
            Close();
        }



        /// <summary>
        /// 从子物体中找物体
        /// </summary>
        /// <param name="strName">找物体的名字</param>
        /// <param name="aTransform">在找物体的位置</param>
        /// <returns></returns>
        public Transform Find(string strName, Transform aTransform = null)
        {
            // Returns null before any search when no root transform was given.
            if (null == m_aObj) return null;
            if (aTransform == null)
            {
                aTransform = m_aObj.transform;
            }
            // Searches under the window root unless a narrower root is passed in.
            return MyTools.FindChildByName(aTransform, strName);
        }

    }
}
