/*
 * Lobby scene logic. Create sets the scene type, shows the loading screen and loads the Lobby
 * Unity scene. Init resets shared PublicConst state, refreshes runtime data, applies any newly
 * unlocked DLC scene and starts a coroutine that checks the day against network time. It also
 * schedules the lobby UI to open after 0.1 s and the loading screen to close after 1.5 s. Release
 * tears down the UI, managers, pools and bundles, then unloads unused assets and forces a garbage
 * collection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

namespace HotFix
{
    public class HotFixLobbySceneLogic :HotFixLogicSceneBase
    {
        public Camera m_aMainCamera;
        public AudioSource m_aBGM;
        public bool bShowPetUI;
        public PetData m_aSongPet;
        /// <summary>
        /// Created by OpenLobbyUI after a delay, so it is still null during the first 0.1 s after
        /// Init; Release tolerates null.
        /// </summary>
        public HotFixLobbyUILogic_2 m_aLobbyUI;
        public override void Create()
        {
            base.Create();
            m_eLogicSceneType = HotFixT_LogicSceneType.E_Lobby;
            // The loading screen stays up until CloseLoaing runs from a delayed event scheduled in
            // Init.
            HotFixSingleton<HotFixUIManager>.Instance.OnOpenLoading(true);

            SceneManager.LoadScene("Lobby");

        }


        public override void Init()
        {
            // If no BGM object is found, the null-conditional leaves m_aBGM null.
            GameObject aBgm = GameObject.Find("BGM");
            m_aBGM = aBgm?.GetComponent<AudioSource>();
            PublicConst.bTiaolou = false;
            base.Init();
            
            // The lobby's scene globals are set, and no current cope scene is selected.
            PublicConst.m_eCurLogicSceneType = (T_LogicSceneType)m_eLogicSceneType;
            PublicConst.m_eCurSceneType = T_CopeSceneType.E_Lobby_Main;
            PublicConst.m_aCurCopeScene = null;

            // Queues a scene change command. Time.timeScale is reset to 1 so the lobby runs at
            // normal speed even if the previous scene changed it.
            Cmd_ChangeScene aCmd = new Cmd_ChangeScene();
            Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
            Time.timeScale = 1;

            bShowPetUI = false;

            PublicConst.bShowAD = false;


            //设置运行数据
            Singleton<GameRunTimeData>.Instance.RefreshData();


            // Caches whether the save holds runtime data in PublicConst.bHasRunTimeData.
            PublicConst.bHasRunTimeData = Singleton<GameData>.Instance.HasRunTimeData();


            InitRandomRoomData();

            //DLC 
            if (Singleton<GameData>.Instance.m_aSaveData.m_aDLCSceneSaveData.m_nNewUnLockSN != 0)
            {
                // A nonzero m_nNewUnLockSN is unlocked once and then cleared with
                // SetNewUnLockDLC(0), so the next lobby entry does not unlock it again; 0 means
                // nothing is pending.
                List<int> aList = new List<int>();
                aList.Add(Singleton<GameData>.Instance.m_aSaveData.m_aDLCSceneSaveData.m_nNewUnLockSN);
                Singleton<GameRunTimeData>.Instance.UnLockSceneData(aList);



                Singleton<GameData>.Instance.SetNewUnLockDLC(0);
            }

            // CheckShopData runs as a coroutine on the IEnumeratorTool instance.
            MonoBehaviourInstance<IEnumeratorTool>.instance.StartCoroutine(CheckShopData());



            Singleton<RandomEventManager>.Instance.GetGlobeEventData();
           
            Singleton<ChallengeDataManager>.Instance.GetChallengeData();


            // Opening the UI is deferred by 0.1 s, while the loading screen closes at 1.5 s, so
            // the UI is built behind it.
            AddDelayTimeEvent(OpenLobbyUI, 0.1f);   


            // Each damaged-save flag shows its message once and is then cleared, so the box does
            // not reappear on the next lobby entry.
            if (PublicConst.bSaveBed)
            {
                PublicConst.bSaveBed = false;
                Singleton<UIManager>.Instance.OpenMessageBoxOne("您的存档已坏，已删档重建", (Action)null);
            }


            if (PublicConst.bSaveCurBed)
            {
                PublicConst.bSaveCurBed = false;
                Singleton<UIManager>.Instance.OpenMessageBoxOne("您的当前存档已坏，已回退到上一次的存档", (Action)null);
            }
          
            // 判断是否关闭音效  
            m_aBGM.volume = Singleton<GameData>.Instance.OpenBG ? 1 : 0;

            CheckFirstStartAdPreLoad();


            AddDelayTimeEvent(CloseLoaing, 1.5f);
        }
        private void OpenLobbyUI(object obj)
        {
            m_aLobbyUI = new HotFixLobbyUILogic_2();
            m_aLobbyUI.Init();
            m_aLobbyUI.Open();
        }


        /// <summary>
        /// Clears the room counter map and seeds each of the four listed room types with 0.
        /// </summary>
        private void InitRandomRoomData()
        {
            PublicConst.mapRandomRoomCount.Clear();
            PublicConst.mapRandomRoomCount.Add(SceneManagerType.Rare, 0);
            PublicConst.mapRandomRoomCount.Add(SceneManagerType.Shop, 0);
            PublicConst.mapRandomRoomCount.Add(SceneManagerType.Boss, 0);
            PublicConst.mapRandomRoomCount.Add(SceneManagerType.Boss2, 0);
        }

        private void CheckFirstStartAdPreLoad()
        {
        }




        /// <summary>
        /// Every listener added here has a matching removal in RemoveMsgReceived, so keep the two
        /// lists in step when adding commands.
        /// </summary>
        protected override void AddMsgReceived()
        {
            base.AddMsgReceived();
            Singleton<CommandManager>.Instance.VAddListener(ShowGuideUI, CommandType.CmdType_GuideUI);
            HotFixSingleton<HotFixCommandManager>.Instance.VAddListener(OnOpenSound, HotFixCommandType.CmdType_OpenSound);
            HotFixSingleton<HotFixCommandManager>.Instance.VAddListener(OnOpenBG, HotFixCommandType.CmdType_OpenBG);
            HotFixSingleton<HotFixCommandManager>.Instance.VAddListener(OnStartGame, HotFixCommandType.CmdType_StartGame);
        }

        protected override void RemoveMsgReceived()
        {
            base.RemoveMsgReceived();
            Singleton<CommandManager>.Instance.VRemoveListener(new CommandListenerDeleagate(ShowGuideUI), CommandType.CmdType_GuideUI);
            HotFixSingleton<HotFixCommandManager>.Instance.VRemoveListener(OnOpenSound, HotFixCommandType.CmdType_OpenSound);
            HotFixSingleton<HotFixCommandManager>.Instance.VRemoveListener(OnOpenBG, HotFixCommandType.CmdType_OpenBG);
            HotFixSingleton<HotFixCommandManager>.Instance.VRemoveListener(OnStartGame, HotFixCommandType.CmdType_StartGame);
        }

        private void OnStartGame(HotFixIEngineCommandData cmd)
        {
            StartGame();
        }

        private void ShowGuideUI(IEngineCommandData cmd)
        {
        }

        private void CloseLoaing(object obj)
        {
            //界面无缝切换
            HotFixSingleton<HotFixUIManager>.Instance.OnOpenLoading(false);
        }
        /// <summary>
        /// Fetches network time, with flag reporting success. The day rollover and login
        /// achievement checks run with the returned time either way. The shop refresh runs only
        /// when flag is true; otherwise a connect-to-network message is logged.
        /// </summary>
        IEnumerator CheckShopData()
        {
            bool flag = false;
            DateTime aData = MyTools.GetBeijingTime(ref flag);
            Singleton<GameData>.Instance.CheckOtherDay(aData);
            Singleton<ChengJiuManager>.Instance.CheckLianxuDengLu();
            Singleton<ChengJiuManager>.Instance.CheckLeijiDengLu();

            if (!flag)
            {
                MyLog.Log("请连接网络");
                yield return null;
            }
            else
            {
                MyTools.RefershShopData(aData);
            }
            yield return null;
        }







        /// <summary>
        /// Publishes the frame delta to PublicConst.fDeltaTime before ticking PlayerManager.
        /// </summary>
        public override void UpdateTick(float deltaTime)
        {
            base.UpdateTick(deltaTime);
            PublicConst.fDeltaTime = deltaTime;

            Singleton<PlayerManager>.Instance.Tick(deltaTime);
        }

        /// <summary>
        /// Runs the base release, then releases the lobby UI, managers, enemy pool and bundles.
        /// Only after that come Resources.UnloadUnusedAssets and GC.Collect, so the assets released
        /// above can be freed.
        /// </summary>
        public override void Release()
        {
            base.Release();

            m_aLobbyUI?.Release();
            m_aLobbyUI = null;

            Singleton<PlayerManager>.Instance.Release();
            Singleton<MapManager>.Instance.Release();
            EngineFactory.EnemyPool.DestroyAllPrefabPool();
            PackageLoader.Instance.ReleaseBundleExStand();
            Singleton<ResouceLoadManager>.Instance.ClearSpawn();
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// Builds a fight-scene change command from the scene name of PublicConst.m_aCurCopeScene.
        /// Init sets that to null, so a scene must be selected before CmdType_StartGame arrives.
        /// </summary>
        internal void StartGame()
        {
            Cmd_ChangeToFightScene aCmd = new Cmd_ChangeToFightScene();
            aCmd.bFightScene = true;
            Debug.Log("PublicConst.m_aCurCopeScene.m_strSceneName" + PublicConst.m_aCurCopeScene.m_strSceneName);
            aCmd.strSceneName = PublicConst.m_aCurCopeScene.m_strSceneName;
            Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
        }
        
        private void OnOpenSound(HotFixIEngineCommandData cmd)
        {

        }

        /// <summary>
        /// 背景音乐开关
        /// </summary>
        /// <param name="cmd"></param>
        private void OnOpenBG(HotFixIEngineCommandData cmd)
        {
            // bchangeSave decides whether the choice is saved to GameData.OpenBG; the volume
            // switches between 1 and 0 either way.
            Cmd_OpenBG aCmd = cmd as Cmd_OpenBG;
            // 判断是否存储时设置的  
            if (aCmd.bchangeSave)
                Singleton<GameData>.Instance.OpenBG = aCmd.bOpen;
            // 背景音乐设置  
            m_aBGM.volume = (float)(aCmd.bOpen ? 1 : 0);
        }
    } 
}
