/*
 * Pop-up window whose prefab path comes from the manager's table under the key chuangguang. Once
 * the prefab is loaded, it hooks a back button and a start button and caches the star-count and
 * level texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class ChuangGuangUILogic : HotFixUIBase
    {
        Text m_aLv;
        Text m_aStar;

        public override void Init()
        {
            base.Init();
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_PopUI;
            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("chuangguang");
        }

        public override void Close()
        {
            base.Close();
        }

        protected override void AddListener()
        {
            base.AddListener();

        }

        public override void OnUIOpen()
        {
            base.OnUIOpen();

        }

        public override void InitLoadSucceeObj()
        {
            // This runs once per loaded prefab, not on every open. Listeners added here are
            // therefore not duplicated when the window is reopened.
            base.InitLoadSucceeObj();

            Button back = Find("CommonBackBtn", null)?.Find("Button").GetComponent<Button>();
            back.onClick.AddListener(OnClickBack);
            m_aStar = Find("StarNum", null).GetComponent<Text>();
            m_aLv = Find("LvImage", null)?.Find("Text").GetComponent<Text>();
            Button play = Find("StartPlay", null).GetComponent<Button>();
            play.onClick.AddListener(OnStartPlay);

        }

        void OnClickBack()
        {
      
        }

        void OnStartPlay()
        {
      
        }
    }
}
