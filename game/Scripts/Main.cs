using System;
using System.Reflection;
using System.Text.RegularExpressions;
using NetEngine;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The main game's start: settings, data, the UI root, the scene and network hooks, then the hot-fix
/// layer (HotFix.dll, reached by reflection as the hot-update loader does); each frame it runs the
/// hot-fix callbacks, the command bus and the network callbacks.
/// </summary>
public class Main : MonoBehaviour
{
    private const string UIRootPath = "Assets/Art/pgbundle/UI/UIRoot.prefab";
    public static Action OnUpdate;
    public static Action OnLateUpdate;
    public static Action OnFixedUpdate;
    public static Action OnApplicationQuitAction;

    private static Type m_aHelp;
    private static Action<string> m_aOnSceneLoaded;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        Assembly aHotFix = Assembly.Load("HotFix");
        m_aHelp = aHotFix.GetType("HotFix.U3DToHotFixHelp");
        // HOTFIX_SERVER (scheme, host and port) replaces the server of the three login URLs.
        string strServer = Environment.GetEnvironmentVariable("HOTFIX_SERVER");
        if (!string.IsNullOrEmpty(strServer))
        {
            foreach (string strField in new[] { "loginWebUrl", "zonegroupWebUrl", "selectzoneWebUrl" })
            {
                FieldInfo aField = aHotFix.GetType("HotFix.HotFixPublicConst").GetField(strField);
                aField.SetValue(null, Regex.Replace((string)aField.GetValue(null), @"^\w+://[^/]+", strServer.TrimEnd('/')));
            }
        }

        // Design tables and the player's save load in their constructors.
        _ = Singleton<GameRunTimeData>.Instance;
        _ = Singleton<GameData>.Instance;

        GameObject aRoot = Instantiate(Resources.Load<GameObject>(UIRootPath));
        aRoot.name = "UIRoot";
        GameObject aHide = new GameObject("Hide");
        aHide.tag = "Hide";
        GameObject aCamera = new GameObject("MainCamera");
        aCamera.tag = "MainCamera";
        aCamera.AddComponent<Camera>();
        DontDestroyOnLoad(aRoot);
        DontDestroyOnLoad(aHide);
        DontDestroyOnLoad(aCamera);
        Singleton<UIManager>.Instance.m_aHideParent = aHide.transform;

        m_aOnSceneLoaded = HelpDelegate<Action<string>>("OnSceneLoaded");
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        Singleton<CommandManager>.Instance.VAddListener(OnChangeToFightScene, CommandType.CmdType_ChangeToFightScene);

        Action aConnected = HelpDelegate<Action>("OnHandleConnected");
        Action aDisconnected = HelpDelegate<Action>("OnHandleDisconnect");
        Action<MSGProtoBuf> aMessage = HelpDelegate<Action<MSGProtoBuf>>("OnHandleMessage");
        TcpSocket aSocket = TcpSocket.Instance;
        aSocket.OnConnected -= aConnected;
        aSocket.OnConnected += aConnected;
        aSocket.OnDisconnected -= aDisconnected;
        aSocket.OnDisconnected += aDisconnected;
        aSocket.OnMessage -= aMessage;
        aSocket.OnMessage += aMessage;

        ((Action)Delegate.CreateDelegate(typeof(Action), aHotFix.GetType("HotFix.HotFixMain").GetMethod("Start")))();
    }

    private void Update()
    {
        OnUpdate?.Invoke();
        Singleton<CommandManager>.Instance.VTick(2000);
        WiWWWManager.Tick();
        TcpSocket.Instance.Tick();
    }

    private void LateUpdate()
    {
        OnLateUpdate?.Invoke();
    }

    private void FixedUpdate()
    {
        OnFixedUpdate?.Invoke();
    }

    private void OnApplicationQuit()
    {
        OnApplicationQuitAction?.Invoke();
    }

    /// <summary>
    /// A static method of HotFix.U3DToHotFixHelp as a delegate.
    /// </summary>
    private static T HelpDelegate<T>(string strName) where T : Delegate
    {
        return (T)Delegate.CreateDelegate(typeof(T), m_aHelp.GetMethod(strName));
    }

    private static void OnSceneLoaded(Scene aScene, LoadSceneMode eMode)
    {
        m_aOnSceneLoaded(aScene.name);
    }

    /// <summary>
    /// Loads the fight scene it names; leaving fight mode needs nothing here.
    /// </summary>
    private static void OnChangeToFightScene(IEngineCommandData cmd)
    {
        Cmd_ChangeToFightScene aCmd = (Cmd_ChangeToFightScene)cmd;
        if (aCmd.bFightScene)
            SceneManager.LoadScene(aCmd.strSceneName);
    }
}
