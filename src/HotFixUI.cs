/*
 * Test window on the menu layer that loads the prefab at the fixed key HotFixUI and logs a message
 * when its Button1 child is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixUI : HotFixUIBase
    {
        public Button m_aButton;
        public override void Init()
        {
            base.Init();
            
            // Passed straight to the resource loader, unlike windows that look up their path
            // through HotFixUIManager.GetUIPath.
            UI_PATH = "HotFixUI";
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
        }

        public override void Open()
        {
            base.Open();      
        }

        protected override void AddListener()
        {
            base.AddListener();        
        }


        void OnHandleTestCMD(IEngineCommandData cmd)
        {

        }

        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();

            // Transform.Find matches only a direct child name or a slash-separated path.
            m_aButton = m_UIObj.transform.Find("Button1")?.GetComponent<Button>();
            m_aButton.onClick.AddListener(OnClick);
            
        }

        void OnClick()
        {
            Debug.Log("HotFixUI OnClick Button1 ");
        }

        public void OnClick2()
        {
            Debug.Log("OnClick2 Button1 ");
        }

        public override void OnUIOpen()
        {
            base.OnUIOpen();

        }
    }
}
