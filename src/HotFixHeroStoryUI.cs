/*
 * Menu-level window that shows a hero's story. Init sets the window level and UI path,
 * InitLoadSucceeObj finds the text and a back button that closes the window, and SetData looks up
 * the hero by nSN in m_aAllHeroData and shows its ltStory.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace HotFix
{
    public class HotFixHeroStoryUI : HotFixUIBase
    {
        private Button m_aStoryUI_ButtonBack;
        private Text m_aStory_Text;

        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();

            m_aStoryUI_ButtonBack = Find("StoryUI_ButtonBack").GetComponent<Button>();

            HotFixTools.ButtonAddListener(m_aStoryUI_ButtonBack, OnStoryUI_ButtonBackClick);

            m_aStory_Text = Find("Story_Text").GetComponent<Text>();
        }

        public void SetData(int nSN)
        {
            DesignPlayerPawnData aDesignPlayerPawnData = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[nSN];
            // The four leading spaces indent the first line of the story.
            m_aStory_Text.text = "    " + aDesignPlayerPawnData.ltStory;
        }

        void OnStoryUI_ButtonBackClick()
        {
            Close();
        }

        public override void Init()
        {
            base.Init();

            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;

            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("hotfixherostoryui");
        }
    }
}
