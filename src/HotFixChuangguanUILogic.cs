/*
 * Defines a data class for the unlock state, reward and display data of one entry, and the
 * chuangguan window. The window shows the saved main level and star level and starts a run.
 * Pressing start points the shared PublicConst scene state at the ordinary wujing scene at index
 * 0. Only then does it hand control to the lobby held in m_aHotFixLobbyUILogic and close the
 * window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HotFix
{
    public class ChuangGuanUnLockData
    {
        public bool bUnLock;  //是否解锁
        public bool bGetReward;  //是否获得奖励
        public int nUnLockLayer; // 解锁层数
        public string m_aIconPath;
        public string strName;//名称
        public int nRewardType; //显示类型
        /// <summary>
        /// Reward payload, kept as a parsed JSON node.
        /// </summary>
        public SimpleJSON.JSONNode m_aReward;
    }

    public class HotFixChuangguanUILogic : HotFixUIBase
    {
        
        /// <summary>
        /// Lobby logic called by OnStartGameEvent; nothing in this class assigns it.
        /// </summary>
        public HotFixLobbyUILogic_2 m_aHotFixLobbyUILogic;

        public Text m_aMainLv;
        public Text m_aLv;

        public GameObject CommonBackBtn;
        public GameObject StartPlay;

        private int m_nCurCopeSceneIndex;
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            base.Init();
            //设置层级
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            //获得UI预制体地址
            UI_PATH =  Singleton<UIManager>.Instance.GetUIPath("chuangguanui");
            return;
        }

        /// <summary>
        /// UI对象加载成功
        /// </summary>
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();

            m_aMainLv = Find("Chuangguan_MainLv").GetComponent<Text>();
            m_aLv = Find("Chuangguan_Lv").GetComponent<Text>();

            CommonBackBtn = Find("Chuangguan_CommonBackBtn").gameObject;
            StartPlay = Find("Chuangguan_StartPlay").gameObject;

            var backButton = Find("Button", CommonBackBtn.transform).GetComponent<Button>();
            backButton.onClick.AddListener(OnClickBackButton);

            backButton = StartPlay.GetComponent<Button>();
            backButton.onClick.AddListener(OnClickStartGame);
        }
        /// <summary>
        /// 添加回调函数
        /// </summary>
        protected override void AddListener()
        {
            base.AddListener();
        }

        /// <summary>
        /// 移除回调函数
        /// </summary>
        protected override void RemoveListener()
        {
            base.RemoveListener();

        }
        /// <summary>
        /// 开始游戏 回调
        /// </summary>
        void OnStartGameEvent()
        {
            m_aHotFixLobbyUILogic.StartGameEvent();
            Close();
        }
        /// <summary>
        /// 界面返回按钮
        /// </summary>
        void OnBackEvent()
        {
            Close();
        }

        /// <summary>
        /// 界面打开时调用
        /// </summary>
        public override void OnUIOpen()
        {
            base.OnUIOpen();

            DevInit();
            
        }


        public void DevInit()
        {
            // Both labels read the save data on each open, so they reflect progress made since the
            // last open.
            m_aMainLv.text = Singleton<GameData>.Instance.m_aSaveData.m_aChuangguanLv.nMainLv.ToString()  + "阶";
            m_aLv.text = Singleton<GameData>.Instance.m_aSaveData.m_aChuangguanLv.nLv.ToString() +"星";
        }

        public void OnClickBackButton()
        {
            OnBackEvent();
        }

        public void OnClickStartGame()
        {
            StartGame(0);
        }

        /// <summary>
        /// Sets the scene state for the given index, then starts the game; the only caller passes
        /// 0.
        /// </summary>
        void StartGame(int nIndex)
        {
            Debug.Log("进入游戏！");
            PublicConst.m_aCurCopeScene = Singleton<GameRunTimeData>.Instance.ltWujingCopeSceneData.Find((a) => a.m_eCopeSceneType == T_CopeSceneType.E_Ordinary);
            // PublicConst is fully set before OnStartGameEvent hands over to the lobby.
            PublicConst.m_eCurSceneType = PublicConst.m_aCurCopeScene.m_eCopeSceneType;
            PublicConst.m_nCurCopeSceneIndex = nIndex;
            OnStartGameEvent();
        }
    }
}
