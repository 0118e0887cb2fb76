/*
 * Draws one hero entry in the lobby: its name, a background sprite, and an animation prefab loaded
 * per hero and placed where the template animation sits. SetData destroys any previously loaded
 * animation before loading a new one, and Close destroys it, so each button holds at most one
 * loaded instance. Clicks are forwarded to OnUserButtonEvent along with the button itself, so the
 * owner can read m_nSN and bLock.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixLobbyHeroButton : HotFixUICom
    {
        /// <summary>
        /// Template animation that is kept hidden; only its position is used to place the loaded
        /// per-hero animation.
        /// </summary>
        public PlaySpriteAni m_aSpriteAni;
        public Text m_aName;
        public Button m_aButton;
        public Image m_aBottom;
        [HideInInspector]
        private DesignPlayerPawnData aItem;
        /// <summary>
        /// Instance loaded through ResouceLoadManager for the current hero; it is destroyed on
        /// Close or on the next SetData.
        /// </summary>
        private GameObject m_aCurSpriteAni;
        private Image m_aCurSpriteImage;
        public int m_nSN;
        public int m_eQua;
        [HideInInspector]
        public bool bLock = false;
        /// <summary>
        /// Invoked with this button on click; when it is null, clicks do nothing.
        /// </summary>
        public Action<HotFixLobbyHeroButton> OnUserButtonEvent = null;
        public HotFixLobbyHeroButton(Transform sTrans) : base(sTrans)
        {
        }


        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();


            m_aSpriteAni = Find("SpriteAni_LobbyHeroButton").GetComponent<PlaySpriteAni>();
            m_aSpriteAni.gameObject.SetActive(false);


            m_aName = Find("Name_LobbyHeroButton").GetComponent<Text>();
            m_aBottom = Find("Bottom_LobbyHeroButton").GetComponent<Image>();


            m_aButton = Find("Button").GetComponent<Button>();
            m_aButton.onClick.AddListener(UseButtonOnClick);
        }

        protected override void Init()
        {


            base.Init();
        }


        public override void Close()
        {


            if (null != m_aCurSpriteAni)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(m_aCurSpriteAni.transform);
                m_aCurSpriteAni = null;
            }


            base.Close();
        }


        public override void Release()
        {
            base.Release();
        }

        /// <summary>
        /// Destroys the old animation, then loads the hero's animation prefab and parents it under
        /// the button root at sibling index 1. It then moves the prefab to the template's position.
        /// A locked hero's image is tinted black and an unlocked one white.
        /// </summary>
        public void SetData(int nSN, bool _bLock)
        {
            if (null != m_aCurSpriteAni)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(m_aCurSpriteAni.transform);
                m_aCurSpriteAni = null;
            }


            this.bLock = _bLock;


            aItem = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[nSN];
            // m_nSN is copied from the loaded record's own number, not from the argument.
            m_nSN = aItem.m_nSN;
            m_eQua = (int)aItem.m_eQuality;


            // The background uses the gold quality sprite whatever m_eQua holds.
            m_aBottom.sprite = Singleton<UIManager>.Instance.GetPetBottomSpriteByQuality(T_Quality.E_Quality_Gold);
            m_aName.text = aItem.m_strItemName;


            if (null != m_aCurSpriteAni)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(m_aCurSpriteAni.transform);
            }


            m_aCurSpriteAni = Singleton<ResouceLoadManager>.Instance.LoadObj(aItem.m_astrAni, null);
            // Passing false keeps the prefab's local layout relative to the new parent; the world
            // position is then overwritten to match the template.
            m_aCurSpriteAni.transform.SetParent(m_aObj, false);
            m_aCurSpriteAni.transform.SetSiblingIndex(1);
            m_aCurSpriteAni.transform.position = m_aSpriteAni.transform.position;


            m_aCurSpriteImage = m_aCurSpriteAni.GetComponent<Image>();
            if (bLock)
            {
                m_aCurSpriteImage.color = Color.black;
            }
            else
            {
                m_aCurSpriteImage.color = Color.white;
            }
        }

        public void UseButtonOnClick()
        {
            if (OnUserButtonEvent != null)
            {
                OnUserButtonEvent(this);
            }
        }
    }
}
