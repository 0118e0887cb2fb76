/*
 * Wraps a hero icon button: it finds the realImage child, shows a given sprite or a fallback icon,
 * and forwards clicks to OnButtonClickEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixHeroIconComDev : HotFixUICom
    {
        /// <summary>
        /// Invoked on each click of the button on the root object; while null, clicks do nothing.
        /// </summary>
        public Action OnButtonClickEvent = null;
        public Image m_aImage;
        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aImage = Find("realImage").GetComponent<Image>();

            Button uiButton = m_aObj.GetComponent<Button>();
            uiButton.onClick.AddListener(OnButtonClick);
        }

        public void SetImage(Sprite aSprite)
        {
            // A null sprite switches to the atlas empty icon without changing the image's active
            // state. A real sprite also activates the image object.
            if(null == aSprite)
            {
                m_aImage.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(PublicConst.Commone2EmpetIcon);
            }
            else
            {
                Debug.Log("aSprite.name  " + aSprite.name);
                Debug.Log("m_aImage.name  " + m_aImage.name);
                m_aImage.gameObject.SetActive(true);
                m_aImage.sprite = aSprite;
            }
            
        }

        public void OnButtonClick()
        {
            OnButtonClickEvent?.Invoke();
        }

        public HotFixHeroIconComDev(Transform sTrans):base(sTrans)
        {

        }

        public override void Release()
        {
            base.Release();
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void Close()
        {
            base.Close();
        }
    }
}
