/*
 * Entry point of the hot-fix layer, plus the static endpoints used by the login flow. Start hooks
 * the hot-fix update methods into Main's callbacks, registers HotFixClientToNet's command
 * listeners and then enters the login scene. Each frame, OnUpdate ticks in a fixed order: network,
 * the command queue, the logic manager, then the UI manager. HotFixClientToNet answers test and
 * drifting-bottle commands after a 0.5 s delay. The bottle answer is queued as a new command, so
 * it is dispatched on a later frame's VTick.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.Events;

namespace HotFix
{
    /// <summary>
    /// TcpUrl and nPort stay at their defaults until the login scene's selectzone reply fills them.
    /// </summary>
    public static class HotFixPublicConst
    {
        public static string loginWebUrl = "http://192.168.0.115:8980/user_login/login";
        public static string zonegroupWebUrl = "http://192.168.0.115:8980/zone/zonegroup";
        public static string selectzoneWebUrl = "http://192.168.0.115:8980/zone/selectzone";

        public static string TcpUrl = "";
        public static int nPort = 0;
    }

    public class HotFixMain
    {
        public static HotFixMain Instance;
        #region ---------- A 成员变量 ----------
        private static HotFixClientToNet m_aHotFixClientToNet;
        #endregion ---------- A 成员变量 ----------
        public static void Start()
        {
            Debug.Log("HotFixMain Start ");
            Main.OnApplicationQuitAction = OnApplicationQuitAction;
            Main.OnFixedUpdate = OnFixedUpdate;
            Main.OnLateUpdate = OnLateUpdate;
            Main.OnUpdate = OnUpdate;

            //AddListener
            m_aHotFixClientToNet = new HotFixClientToNet();
            // Listeners are registered before the first scene change, so commands raised while
            // entering login already find them.
            m_aHotFixClientToNet.AddListener();

            HotFixLogicManager.Instance.ChangeToSceneByType((int)HotFixT_LogicSceneType.E_Login);
        }

        #region ---------- Update ----------
        private static void OnUpdate()
        {
            m_aHotFixClientToNet.Tick(Time.deltaTime);

            // VTick flips the double buffer before dispatching, with a 2000 ms budget. A command
            // queued by a handler during this call, such as Cmd_RequestDriftingBottleRewardTest,
            // goes to the new active queue and is dispatched on the next frame. Commands left over
            // when the budget runs out are moved to that queue as well.
            HotFixCommandManager.Instance.VTick(2000);
            HotFixCommandManager.Instance.Update();

            HotFixLogicManager.Instance.Tick(Time.deltaTime);

            HotFixUIManager.Instance.Tick(Time.deltaTime);
        }

        private static void OnLateUpdate()
        {
        }

        private static void OnFixedUpdate()
        {
        }
        #endregion ---------- Update ----------


        private static void OnApplicationQuitAction()
        {
            if (m_aHotFixClientToNet != null)
            {
                // Removes the same delegates that AddListener registered, on the same instance.
                m_aHotFixClientToNet.RemoveListener();
            }
        }


    }


    /// <summary>
    /// Answers simulated server commands locally after a short delay.
    /// </summary>
    public class HotFixClientToNet : HotFixBase
    {
        public void AddListener()
        {
            HotFixCommandManager.Instance.VAddListener(TestFun, HotFixCommandType.CmdType_Test);
            HotFixCommandManager.Instance.VAddListener(DriftingBottleFun, HotFixCommandType.CmdType_DriftingBottle);
        }

        public void RemoveListener()
        {
            HotFixCommandManager.Instance.VRemoveListener(TestFun, HotFixCommandType.CmdType_Test);
            HotFixCommandManager.Instance.VRemoveListener(DriftingBottleFun, HotFixCommandType.CmdType_DriftingBottle);
        }

        private void TestFun(HotFixIEngineCommandData cmd)
        {
            // No argument is passed, so CallTestFun receives null.
            OnAddDelayTimeEvent(CallTestFun);
        }

        private void CallTestFun(object obj)
        {
        }

        private void DriftingBottleFun(HotFixIEngineCommandData cmd)
        {
            // The command is passed on as the delayed callback's argument, because the callback
            // has no other way to reach it.
            OnAddDelayTimeEvent(CallDriftingBottleFun, cmd);
        }

        private void CallDriftingBottleFun(object obj)
        {
            Cmd_GetDriftingBottleRewardTest aCmd = obj as Cmd_GetDriftingBottleRewardTest;

            // Starts as an empty list. The first saved bottle whose m_nOnlySn matches uniqueID
            // replaces it with that bottle's design rewards, and the break stops the search there.
            List<KeyValue> lt = new List<KeyValue>();
            foreach (DriftingBottleSaveData aDriftingBottle in GameData.Instance.m_aSaveData.m_ltDriftingBottleSaveData)
            {
                if (aDriftingBottle.m_nOnlySn == aCmd.uniqueID)
                {
                    lt = GameRunTimeData.Instance.GetDesignDataBaseBySN<DesignDriftingBottleData>(T_DesignData.DesignDriftingBottleData, aDriftingBottle.m_nItemSN).ltDriftingBottleReward;
                    break;
                }
            }

            Cmd_RequestDriftingBottleRewardTest a = new Cmd_RequestDriftingBottleRewardTest();
            a.uniqueID = aCmd.uniqueID;
            a.lttRe = lt;
            // VQueueCommand only adds the command if a listener list exists for
            // CmdType_RequestDriftingBottle. Otherwise the reply is dropped.
            HotFixCommandManager.Instance.VQueueCommand(a);
        }


        /// <summary>
        /// Every deferred reply waits a fixed 0.5 s.
        /// </summary>
        private void OnAddDelayTimeEvent(Action<object> fun, object ags = null)
        {
            AddDelayTimeEvent(fun, 0.5f, ags);
        }
    }
}
