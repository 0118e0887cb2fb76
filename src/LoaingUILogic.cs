/*
 * Shows the loading screen, setting PublicConst.bShowLoading for as long as it is open. Each open
 * shows a tip and the loading background and resets the progress bar. UpdateTick then fills the
 * bar linearly from 0 to 1 over fAllTime seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

namespace HotFix
{
    public class LoaingUILogic : HotFixUIBase
    {
        public override void Init()
        {
            base.Init();
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Loading;
            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("loading");
        }

        public override void Open()
        {
            base.Open();
            PublicConst.bShowLoading = true;
        }

        /// <summary>
        /// Destroys any sprite animation object before clearing the loading flag.
        /// </summary>
        public override void Close()
        {
            base.Close();

            if (null != m_aCurSpriteAni)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(m_aCurSpriteAni.transform);
                m_aCurSpriteAni = null;
            }
            PublicConst.bShowLoading = false;
        }

        protected override void AddListener()
        {
            base.AddListener();
        }

        public override void OnUIOpen()
        {
            base.OnUIOpen();
            m_aTips.text = Singleton<GameRunTimeData>.Instance.GetTips();
            m_BG.sprite = Singleton<ResouceLoadManager>.Instance.LoadNoInstance<Sprite>("Art/pgbundle/package_loading1/loading2.jpg");
            fTime = 0;
            m_Slider.value = 0;

            // Removes a sprite animation object left over from an earlier open.
            if (null != m_aCurSpriteAni)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(m_aCurSpriteAni.transform);
                m_aCurSpriteAni = null;
            }
        }
        /// <summary>
        /// Seconds for the bar to fill. Example: with 1.0, after 0.5 s of accumulated frame time
        /// the bar is at 0.5, and it stays at 1 after one second.
        /// </summary>
        public float fAllTime = 1.0f;
        public List<Sprite> ltSprite = new List<Sprite>();
        private float fX = 0.0f;
        public override void UpdateTick(float deltaTime)
        {
            base.UpdateTick(deltaTime);
            // Accumulates Unity's frame time, reset to 0 in OnUIOpen.
            fTime += Time.deltaTime;
            float fSpriteTime = fTime / fAllTime;
            fSpriteTime = Mathf.Clamp(fSpriteTime, 0, 1);
            float Pos = MyTools.Lerp(-fX, fX, fSpriteTime);
            m_Slider.value = Mathf.Clamp(fSpriteTime, 0, 1);
        }

        private GameObject m_aCurSpriteAni;
        public RectTransform m_aCurSpriteAniParent;
        public RectTransform m_aFill;

        public override void InitLoadSucceeObj()
        {

            base.InitLoadSucceeObj();
            m_Slider = Find("Slider", null).GetComponent<Slider>();
            m_aTips = Find("Text", null).GetComponent<Text>();
            m_BG = m_aUIObj.transform.GetComponent<Image>();
            m_aCurSpriteAniParent = Find("SpriteAniParent", null).GetComponent<RectTransform>();
            m_aFill = Find("FillArea", null).GetComponent<RectTransform>();
            // Half the width of the fill area, measured once after load.
            fX = m_aFill.rect.size.x / 2.0f;
        }

        public Slider m_Slider;
        public Text m_aTips;
        public Image m_BG;
        public float fTime;
    }
}
