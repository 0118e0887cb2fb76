
/*
 * Wraps a prefab button with optional badge children (new, red dot, highlight image, highlight
 * text, lock) and switches which of them are visible for each T_ButtonState. After loading, the
 * button's click is routed to the OnClickEvent callback, so owners set that delegate instead of
 * touching m_aButton. Every optional child is looked up with a null-propagating Find, and every
 * visibility change is null-checked, so a prefab may omit any of them. Only the child named Button
 * must exist.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixStateButton : HotFixUICom
    {
        public Button m_aButton;
        public GameObject m_aNew;
        public GameObject m_aRedDot;
        public GameObject m_aHeightLight;        
        public Text m_aText;        
        public Text m_aHeightLightText;
        public GameObject m_aLock;
        /// <summary>
        /// Invoked on every click when non-null. Assigning a handler replaces any earlier one,
        /// while += chains them.
        /// </summary>
        public Action OnClickEvent = null;
       

        /// <summary>
        /// Holds the last value passed to SetState. InitLoadSucceeObj changes the visuals without
        /// updating it.
        /// </summary>
        public T_ButtonState m_eCurState = T_ButtonState.E_Normal;
        public HotFixStateButton(Transform sTrans) : base(sTrans)
        {

        }

        /// <summary>
        /// Resets the visuals to the normal look, except that the lock child is left as the prefab
        /// has it.
        /// </summary>
        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aButton = Find("Button", null).GetComponent<Button>();
            m_aNew = Find("New", null)?.gameObject;
            m_aRedDot = Find("RedDot", null)?.gameObject;
            m_aHeightLight = Find("HeightImage", null)?.gameObject;
            m_aText = Find("Text", null)?.GetComponent<Text>();
            m_aHeightLightText = Find("Text (1)", null)?.GetComponent<Text>();
            m_aLock = Find("Lock", null)?.gameObject;

            // Registered once when the prefab is loaded. The handler reads OnClickEvent at click
            // time, so the callback can be set before or after this runs.
            m_aButton.onClick.AddListener(OnClickButton);
            if (null != m_aNew)
            {
                m_aNew.SetActive(false);
            }
            if (null != m_aRedDot)
            {
                m_aRedDot.SetActive(false);
            }
            if (null != m_aHeightLight)
            {
                m_aHeightLight.SetActive(false);
            }
            if(null != m_aHeightLightText)
            {
                m_aHeightLightText.gameObject.SetActive(false);
            }
            if (null != m_aText)
            {
                m_aText.gameObject.SetActive(true);
            }
        }

        public void OnClickButton()
        {
            Debug.Log("dddd");
            OnClickEvent?.Invoke();
        }

        /// <summary>
        /// Each branch sets all six optional children explicitly, so the result does not depend on
        /// the previous state. Normal shows only the plain text. RedDot and New both swap the plain
        /// text for the highlight image and highlight text, and differ only in which badge is
        /// shown. Lock shows the plain text plus the lock. Any other value updates m_eCurState but
        /// leaves the visuals unchanged.
        /// </summary>
        public void SetState(T_ButtonState n)
        {
            m_eCurState = n;
            if (n == T_ButtonState.E_Normal)
            {
                if (null != m_aNew)
                {
                    m_aNew.SetActive(false);
                }
                if (null != m_aRedDot)
                {
                    m_aRedDot.SetActive(false);
                }
                if (null != m_aHeightLight)
                {
                    m_aHeightLight.SetActive(false);
                }
                if (null != m_aHeightLightText)
                {
                    m_aHeightLightText.gameObject.SetActive(false);
                }

                if (null != m_aText)
                {
                    m_aText.gameObject.SetActive(true);
                }
                if(null != m_aLock)
                {
                    m_aLock.SetActive(false);
                }
            }
            else if (n == T_ButtonState.E_RedDot)
            {
                if (null != m_aNew)
                {
                    m_aNew.SetActive(false);
                }
                if (null != m_aRedDot)
                {
                    m_aRedDot.SetActive(true);
                }
                if (null != m_aHeightLight)
                {
                    m_aHeightLight.SetActive(true);
                }
                if (null != m_aHeightLightText)
                {
                    m_aHeightLightText.gameObject.SetActive(true);
                }
                if (null != m_aText)
                {
                    m_aText.gameObject.SetActive(false);
                }
                if (null != m_aLock)
                {
                    m_aLock.SetActive(false);
                }
            }
            else if (n == T_ButtonState.E_New)
            {
                if (null != m_aNew)
                {
                    m_aNew.SetActive(true);
                }
                if (null != m_aRedDot)
                {
                    m_aRedDot.SetActive(false);
                }
                if (null != m_aHeightLight)
                {
                    m_aHeightLight.SetActive(true);
                }
                if (null != m_aHeightLightText)
                {
                    m_aHeightLightText.gameObject.SetActive(true);
                }
                if (null != m_aText)
                {
                    m_aText.gameObject.SetActive(false);
                }
                if (null != m_aLock)
                {
                    m_aLock.SetActive(false);
                }
            }
            else if (n == T_ButtonState.E_Lock)
            {
                if (null != m_aNew)
                {
                    m_aNew.SetActive(false);
                }
                if (null != m_aRedDot)
                {
                    m_aRedDot.SetActive(false);
                }
                if (null != m_aHeightLight)
                {
                    m_aHeightLight.SetActive(false);
                }
                if (null != m_aHeightLightText)
                {
                    m_aHeightLightText.gameObject.SetActive(false);
                }
                if (null != m_aText)
                {
                    m_aText.gameObject.SetActive(true);
                }
                if (null != m_aLock)
                {
                    m_aLock.SetActive(true);
                }
            }
        }
    }
}
