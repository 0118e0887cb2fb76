/*
 * Small hero icon button. SetData looks up the hero's icon sprite, and a click reports the hero
 * number and the button to OnButtonEvent. PlayeShake starts or stops a TweenPlayer found on the
 * parent of the button root, so that parent must carry the component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace HotFix
{
    public class HotFixLobbyMiniHeroButton : HotFixUICom
    {
        public Image m_aIcon;
        public Button m_aHero_SelectHero;
        private TweenPlayer m_aTweenPlayer;
        [HideInInspector]
        public int m_nSN;
        private DesignPlayerPawnData aItem;
        public Action<int, HotFixLobbyMiniHeroButton> OnButtonEvent = null;


        public HotFixLobbyMiniHeroButton(Transform sTrans) : base(sTrans)
        {
        }


        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();


            // The tween is read from the parent object, not from this root.
            m_aTweenPlayer = m_aObj.parent.GetComponent<TweenPlayer>();


            m_aIcon = Find("Image (1)").GetComponent<Image>();
            m_aHero_SelectHero = Find("Hero_SelectHero").GetComponent<Button>();
            m_aHero_SelectHero.onClick.AddListener(ButtonClick);
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void Release()
        {
            base.Release();
        }

        public override void Close()
        {
            base.Close();
        }


        /// <summary>
        /// m_nSN is stored before the lookup, so a click still reports the number when the hero
        /// entry is null and the icon is left unchanged.
        /// </summary>
        public void SetData(int nSN)
        {
            m_nSN = nSN;
            aItem = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[nSN];
            if (aItem == null)
                return;
            m_aIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aItem.m_aStrIcon);
            m_aIcon.gameObject.SetActive(true);
        }

        public void ButtonClick()
        {
            if (OnButtonEvent != null)
            {
                OnButtonEvent(m_nSN, this);
            }
        }


        /// <summary>
        /// true plays the tween and false stops it.
        /// </summary>
        public void PlayeShake(bool bShake)
        {
            if (bShake)
            {
                m_aTweenPlayer.Play();
            }
            else
            {
                m_aTweenPlayer.Stop();
            }
        }

    }
}
