/*
 * Drives the login scene. Create shows the loading screen and loads the Unity "Login" scene. Init
 * then uses timed events to open the login UI after 0.1 s and hide the loading screen after 0.5 s.
 * Opening the UI starts a chain of three JSON POSTs, each started from the previous reply's
 * callback: login, zone-group list, zone select. The last reply stores the TCP address in
 * HotFixPublicConst and shows the Enter button. OnEnterBtnClick either connects over TCP with that
 * address or goes straight to the create-role scene. A CmdType_NetLogin command also moves to that
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Proto.HotFix;
using NetEngine;
using UnityEngine.SceneManagement;


namespace HotFix
{
    public class HotFixLoginSceneLogic : HotFixLogicSceneBase
    {
        #region  -------------------------- mb------成员变量 -----------------------------------
        private AudioSource m_aBGM;
        private HotFixLoginUILogic m_aLoginUI;

        /// <summary>
        /// Reply of the zone-group request. Its first entry is the group sent in the select
        /// request, and the whole list is handed to the login UI.
        /// </summary>
        private RecivezoneGroup m_aRecivezoneGroup;
        #endregion

        #region -------------------------- mb-----常用函数 -----------------------------------
        public override void Create()
        {
            base.Create();
            m_eLogicSceneType = HotFixT_LogicSceneType.E_Login;
            // The loading screen opened here stays up until CloseLoaing runs, 0.5 s after Init.
            HotFixUIManager.Instance.OnOpenLoading(true);
            SceneManager.LoadScene("Login");
        }


        public override void Init()
        {
            base.Init();
            GameObject aGameObject = GameObject.Find("BGM");
            // The null-conditional leaves m_aBGM null when no object named "BGM" exists, instead
            // of throwing.
            m_aBGM = aGameObject?.GetComponent<AudioSource>();

            base.Init();
            // Casting between the hot-fix and main enums relies on both sharing the same numeric
            // values.
            PublicConst.m_eCurLogicSceneType = (T_LogicSceneType)m_eLogicSceneType;
            PublicConst.m_eCurSceneType = T_CopeSceneType.CopeScene_Login_CreateTole;
            PublicConst.m_aCurCopeScene = null;

            Cmd_ChangeScene aChangeScene = new Cmd_ChangeScene();
            // Queued on the main project's CommandManager, not on HotFixCommandManager.
            Singleton<CommandManager>.Instance.VQueueCommand(aChangeScene);

            // Makes game time run at normal speed on entering login, whatever value a previous
            // scene left.
            Time.timeScale = 1;

            // The UI opens at 0.1 s, while the loading screen is still shown, and the loading
            // screen closes at 0.5 s.
            AddDelayTimeEvent(OpenLoginUI, 0.1f);

            AddDelayTimeEvent(CloseLoaing, 0.5f);
        }

        protected override void AddMsgReceived()
        {
            base.AddMsgReceived();

            // VRemoveListener finds the entry by delegate equality, so removing OnHandleLogin on
            // this same instance matches this registration.
            HotFixCommandManager.Instance.VAddListener(OnHandleLogin, HotFixCommandType.CmdType_NetLogin);
        }

        protected override void RemoveMsgReceived()
        {
            base.RemoveMsgReceived();
            HotFixCommandManager.Instance.VRemoveListener(OnHandleLogin, HotFixCommandType.CmdType_NetLogin);
        }

        /// <summary>
        /// Every nState value ends in a switch to the create-role scene: case 0 falls through to
        /// the call after the switch, and any other value switches and returns.
        /// </summary>
        private void OnHandleLogin(HotFixIEngineCommandData cmd)
        {
            Cmd_NetLogin aCmd_NetLogin = cmd as Cmd_NetLogin;

            switch (aCmd_NetLogin.nState) {
                case 0:
                    break;
                default:
                    HotFixLogicManager.Instance.ChangeToSceneByType((int)HotFixT_LogicSceneType.E_Create_Tole);
                    return;
            }

            HotFixLogicManager.Instance.ChangeToSceneByType((int)HotFixT_LogicSceneType.E_Create_Tole);

        }

        private void CloseLoaing(object obj)
        {
            HotFixUIManager.Instance.OnOpenLoading(false);
        }

        /// <summary>
        /// The scene reference is set before Open so that code running during Open can reach this
        /// scene. The request sent here starts the three-step HTTP chain.
        /// </summary>
        private void OpenLoginUI(object obj)
        {
            m_aLoginUI = new HotFixLoginUILogic();
            m_aLoginUI.Init();
            m_aLoginUI.m_aHotFixLoginSceneLogic = this;
            m_aLoginUI.Open();

            string url = HotFixPublicConst.loginWebUrl;
            WiWWW www = WiWWWManager.GetWWW();
            www.OnRequestErrorCallBack = OnRequestErrorCallBack;
            www.OnRequestPostFinishCallback = OnRequestPostFinishCallback;
            SendToLoginData data = new SendToLoginData();
            data.appkey = "test";
            // The stored device id is sent. A successful login reply overwrites it in PlayerPrefs
            // when the server's id differs.
            string szudid = PlayerPrefs.GetString("deviceId");
            data.deviceId = szudid;
            data.deviceType = "Android";
            
            string jsonStr = LitJson.JsonMapper.ToJson(data);

            Debug.Log("jsonStr " + jsonStr);
            www.RequestPostJson(url, jsonStr);
        }

        /// <summary>
        /// First reply. Code 200 saves the server's deviceId and requests the zone-group list. Any
        /// other code is logged and the chain stops there.
        /// </summary>
        private void OnRequestPostFinishCallback(string url, string jsonStr)
        {
            LitJson.JsonData jStr = LitJson.JsonMapper.ToObject(jsonStr);
            int nCode = (int)jStr["code"];
            if (nCode == 200)
            {
                string serverDeviceId = jStr["data"]["deviceId"].ToString();
                string szServerDeviceId = PlayerPrefs.GetString("deviceId");
                if (szServerDeviceId != serverDeviceId)
                {
                    PlayerPrefs.SetString("deviceId", serverDeviceId);
                }

                string url2 = HotFixPublicConst.zonegroupWebUrl;
                WiWWW www = WiWWWManager.GetWWW();
                www.OnRequestErrorCallBack = OnRequestErrorCallBack;
                www.OnRequestPostFinishCallback = OnRequestPostFinishCallback1;
                SendToLoginData1 data = new SendToLoginData1();
                data.appkey = "test";
                string jsonStr2 = LitJson.JsonMapper.ToJson(data);
                www.RequestPostJson(url2, jsonStr2);
            }
            else
            {
                MyLog.LogError(new object[] { "链接服务器错误：Code：", nCode, "Message ", jStr["message"] });
            }
        }

        /// <summary>
        /// Second reply, deserialized straight into RecivezoneGroup. On code 200 it fills the UI's
        /// server list and requests the first group's zone.
        /// </summary>
        private void OnRequestPostFinishCallback1(string url, string jsonStr)
        {
            m_aRecivezoneGroup = LitJson.JsonMapper.ToObject<RecivezoneGroup>(jsonStr);
            if (m_aRecivezoneGroup.code == 200)
            {
                string url2 = HotFixPublicConst.selectzoneWebUrl;
                WiWWW www = WiWWWManager.GetWWW();
                www.OnRequestErrorCallBack = OnRequestErrorCallBack;
                www.OnRequestPostFinishCallback = OnRequestPostFinishCallback2;
                SendToLoginData2 data = new SendToLoginData2();
                data.appkey = "test";
                // The first group returned is selected by default. The code indexes it without
                // checking that the list has entries.
                data.zoneGroupId = m_aRecivezoneGroup.data[0].zoneGroupId;

                if (m_aLoginUI != null)
                {
                    m_aLoginUI.SetServerData(m_aRecivezoneGroup.data);
                }

                string jsonStr2 = LitJson.JsonMapper.ToJson(data);
                www.RequestPostJson(url2, jsonStr2);
            }
            else
            {
                MyLog.LogError(new object[] { "链接大区服务器错误：Code：", m_aRecivezoneGroup.code, "Message ", m_aRecivezoneGroup.message });
            }
        }

        /// <summary>
        /// Third reply. It stores ip and port for OnEnterBtnClick and only then shows the Enter
        /// button, so the button never appears before an address is known.
        /// </summary>
        private void OnRequestPostFinishCallback2(string url, string jsonStr)
        {
            LitJson.JsonData jStr = LitJson.JsonMapper.ToObject(jsonStr);
            int nCode = (int)jStr["code"];
            if (nCode == 200)
            {
                HotFixPublicConst.TcpUrl = jStr["data"]["ip"].ToString();
                HotFixPublicConst.nPort = (int)jStr["data"]["port"];

                m_aLoginUI.ShowEnterBtn();
            }
            else
            {
                MyLog.LogError(new object[] { "链接服务器错误：Code：", nCode, "Message ", jStr["message"] });
            }
        }

        /// <summary>
        /// Errors are only logged. No further request is made, so the Enter button stays hidden.
        /// </summary>
        private void OnRequestErrorCallBack(string strError, string fileName)
        {
            Debug.Log("OnRequestErrorCallBack " + strError);
        }

        internal override void OnHandleConnected()
        {
        }

        internal override void OnHandleDisconnect()
        {
        }



        /// <summary>
        /// The login UI is released after the base release, and only if OpenLoginUI has already
        /// created it.
        /// </summary>
        public override void Release()
        {
            base.Release();
            if (m_aLoginUI != null)
                m_aLoginUI.Release();
        }

        #endregion

        #region -------------------------- mb-----执行函数 -----------------------------------
        //进入事件
        internal void OnEnterBtnClick()
        {
            // With networking on, it connects to the address from the selectzone reply and does
            // not change scene here. With networking off, it skips the server and opens the
            // create-role scene directly.
            if (PublicConst.bUseNet)
            {
                TcpSocket.Instance.Connect(HotFixPublicConst.TcpUrl, HotFixPublicConst.nPort);
            }
            else
            {
                HotFixLogicManager.Instance.ChangeToSceneByType((int)HotFixT_LogicSceneType.E_Create_Tole);
            }
        }



        #endregion
    }
}
