/*
 * Holds one instance of each scene logic and keeps one of them as current, routing scene changes,
 * ticks, disconnects and incoming messages to it. Each message goes to the manager's own handler
 * first, which takes only the login reply, and everything else goes to the current scene. On
 * connection it sends the login request whose reply comes back through that handler.
 */
using NetEngine;
using Proto.HotFix;
using UnityEngine;

namespace HotFix
{
    public class HotFixLogicManager : HotFixSingleton<HotFixLogicManager>
    {
        public void ChangeToSceneByType(int nSceneType)
        {
            HotFixT_LogicSceneType a_eType = (HotFixT_LogicSceneType)nSceneType;
            // Any type other than login or lobby, including unknown values, selects the main game
            // logic.
            switch (a_eType)
            {
                case HotFixT_LogicSceneType.E_Login:
                    ChangeSceneLogic(m_aHotFixLoginSceneLogic);
                    break;
                case HotFixT_LogicSceneType.E_Lobby:
                    ChangeSceneLogic(m_aHotFixLobbySceneLogic);
                    break;
                default:
                    ChangeSceneLogic(m_aHotFixMainGameSceneLogic);
                    break;
            }
        }

        internal void InitSceneByType(int nSceneType)
        {
            HotFixT_LogicSceneType a_eType = (HotFixT_LogicSceneType)nSceneType;
            // Initialises only when the current scene logic already has the requested type;
            // otherwise the call does nothing.
            if (m_aCurSceneLogic != null && m_aCurSceneLogic.m_eLogicSceneType == a_eType)
            {
                m_aCurSceneLogic.Init();
            }
        }

        internal void OnHandleMessage(MSGProtoBuf obj)
        {
            UnityEngine.Debug.Log("OnHandleMessage " + obj.MsgId);
            HotFixEnumProto a_eType = (HotFixEnumProto)obj.MsgId;
            // A true return means the manager consumed the message, so the scene never sees it.
            if (bOnHandleMessage(obj, a_eType))
                return;

            if (m_aCurSceneLogic != null)
            {
                m_aCurSceneLogic.bOnHandleMessage(obj, a_eType);
            }
        }

        private bool bOnHandleMessage(MSGProtoBuf obj, HotFixEnumProto eType)
        {
            // Only ResPlayerLogin is taken here; every other id returns false and falls through to
            // the scene.
            switch (eType)
            {
                case HotFixEnumProto.ResPlayerLogin:
                    OnHandleLoginMsg(obj, eType);
                    return true;

            }

            return false;
        }

        internal void OnHandleConnected()
        {
            // Reads the OpenId from the stored deviceId preference and sends it as a serialized
            // login request.
            string strOpenID = PlayerPrefs.GetString("deviceId");
            ReqPlayerLogin_C2S msg = new ReqPlayerLogin_C2S();
            msg.OpenId = strOpenID;
            byte[] a_aBytes = HotFixTools.NetMessageToBytes(msg);
            TcpSocket.Instance.SendMessage(103, a_aBytes);
        }

        internal void OnHandleDisconnect()
        {
            if (m_aCurSceneLogic != null)
            {
                m_aCurSceneLogic.OnHandleDisconnect();
            }
        }

        // 逻辑触发函数
        public void ChangeSceneLogic(HotFixLogicSceneBase a)
        {
            // Any non-fight target first triggers a command with bFightScene set to false. The old
            // scene is then released before the new one is created, so its message hooks are
            // removed before new ones are added. Passing null leaves no current scene, and passing
            // the current instance releases it and creates it again.
            if (a != null)
            {
                if (a.m_eLogicSceneType != HotFixT_LogicSceneType.E_Fight)
                {
                    Cmd_ChangeToFightScene cmd = new Cmd_ChangeToFightScene();
                    cmd.bFightScene = false;
                    Singleton<CommandManager>.Instance.VTriggerCommand(cmd);
                }
            }
            if (m_aCurSceneLogic != null)
            {
                m_aCurSceneLogic.Release();
                m_aCurSceneLogic = null;
            }

            m_aCurSceneLogic = a;

            if (m_aCurSceneLogic != null)
                m_aCurSceneLogic.Create();
        }


        public void Tick(float deltaTime)
        {
            if (m_aCurSceneLogic != null)
            {
                m_aCurSceneLogic.Tick(deltaTime);
            }
        }

        /// <summary>
        /// HotFix Scene 逻辑类
        /// </summary>
        private HotFixLoginSceneLogic m_aHotFixLoginSceneLogic = new HotFixLoginSceneLogic();

        /// <summary>
        /// Scene logic objects are created with the manager and reused across switches, so each
        /// switch runs Release and Create on the same objects.
        /// </summary>
        private HotFixLobbySceneLogic m_aHotFixLobbySceneLogic = new HotFixLobbySceneLogic();

        private HotFixMainGameSceneLogic m_aHotFixMainGameSceneLogic = new HotFixMainGameSceneLogic();

        /// <summary>
        /// 当前场景逻辑
        /// </summary>
        public HotFixLogicSceneBase m_aCurSceneLogic = null;

        private void OnHandleLoginMsg(MSGProtoBuf obj, HotFixEnumProto eType)
        {
            // Parses the reply and forwards only its Status, queued through the hot-fix command
            // manager.
            ResPlayerLogin_S2C a_ReqPlayerLogin = ResPlayerLogin_S2C.Parser.ParseFrom(obj.Bytes);
            Cmd_NetLogin a = new Cmd_NetLogin();
            a.nState = a_ReqPlayerLogin.Status;
            HotFixSingleton<HotFixCommandManager>.Instance.VQueueCommand(a);
        }
    }
}
