/*
 * Login-screen window on the menu layer that shows the first server zone's name and passes
 * enter-button clicks to the scene logic object assigned to it. When networking is enabled, the
 * enter button is hidden on every open and returns only through ShowEnterBtn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixLoginUILogic : HotFixUIBase
    {
        private List<SubRecivezoneGroup> m_ltSubRecivezoneGroup = new List<SubRecivezoneGroup>();

        private Text m_aText;
        private Button m_aButton;
       /// <summary>
       /// The owner must assign this before the enter button can be clicked, because the click
       /// handler calls it without a null check.
       /// </summary>
       public HotFixLoginSceneLogic m_aHotFixLoginSceneLogic;
        public override void Init()
        {
            base.Init();
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("hotfixloginui");         
        }

        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aText = Find("Text_Tips", null).GetComponent<Text>();
            m_aButton = Find("Text_EnterBtn", null).GetComponent<Button>();
            HotFixTools.ButtonAddListener(m_aButton, OnEnterBtnClick);

        }

        private void OnEnterBtnClick()
        {
            m_aHotFixLoginSceneLogic.OnEnterBtnClick();
        }

        /// <summary>
        /// Needs the prefab loaded and a non-empty list, since only element 0's zone name is shown
        /// and an empty list throws on that index.
        /// </summary>
        internal void SetServerData(List<SubRecivezoneGroup> data)
        {
            m_ltSubRecivezoneGroup = data;
            m_aText.text = m_ltSubRecivezoneGroup[0].zoneName;
        }

        public override void OnUIOpen()
        {
            base.OnUIOpen();
            if (PublicConst.bUseNet)
                m_aButton.gameObject.SetActive(false);
        }

        internal void ShowEnterBtn()
        {
            m_aButton.gameObject.SetActive(true);
        }
       
        
    }
}
