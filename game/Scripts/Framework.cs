using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One shared instance of T, made on first use.
/// </summary>
public class Singleton<T> where T : new()
{
    private static T m_aInstance;
    public static T Instance
    {
        get
        {
            if (m_aInstance == null)
                m_aInstance = new T();
            return m_aInstance;
        }
    }
}

/// <summary>
/// One component of type T on a kept object (DontDestroyOnLoad), made on first use and again after it was destroyed.
/// </summary>
public class MonoBehaviourInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_aInstance;
    public static T instance
    {
        get
        {
            if (m_aInstance == null)
            {
                GameObject aObj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(aObj);
                m_aInstance = aObj.AddComponent<T>();
            }
            return m_aInstance;
        }
    }
}

/// <summary>
/// Runs coroutines for code that is not a component.
/// </summary>
public class IEnumeratorTool : MonoBehaviourInstance<IEnumeratorTool>
{
}

/// <summary>
/// Log lines: the arguments joined with spaces.
/// </summary>
public static class MyLog
{
    public static void Log(params object[] args)
    {
        Debug.Log(Join(args));
    }

    public static void LogError(params object[] args)
    {
        Debug.LogError(Join(args));
    }

    private static string Join(object[] args)
    {
        return string.Join(" ", args.Select(a => a == null ? "null" : a.ToString()));
    }
}

/// <summary>
/// Global flags, the current scene state and constants of the main game.
/// </summary>
public static class PublicConst
{
    public static bool bUseNet = true;
    public static bool bShowLoading;
    public static bool bShowAD;
    public static bool bTiaolou;
    public static bool bHasRunTimeData;
    /// <summary>The save could not be read and a new one was made.</summary>
    public static bool bSaveBed;
    /// <summary>The current save could not be read and the previous one was taken.</summary>
    public static bool bSaveCurBed;
    public static float fDeltaTime;

    public static T_LogicSceneType m_eCurLogicSceneType;
    public static T_CopeSceneType m_eCurSceneType;
    public static CopeSceneData m_aCurCopeScene;
    public static int m_nCurCopeSceneIndex;
    public static T_LobbyPage m_eLastLobbyPage;
    public static Dictionary<SceneManagerType, int> mapRandomRoomCount = new Dictionary<SceneManagerType, int>();

    /// <summary>Hero shards needed for a new hero.</summary>
    public static int HeroNum = 10;
    /// <summary>SNs below this are pets, not skills.</summary>
    public static int SkillSNStart = 1000;
    /// <summary>The skill a boss scene puts in the first slot.</summary>
    public static int GouFeiSkillSN = 1001;

    public static string Commone2Spriteatlas = "Assets/Art/pgbundle/package_altas_commone2/Commone2.spriteatlas:";
    public static string Commone2EmpetIcon = Commone2Spriteatlas + "empet_icon";
    public static string GoldIconPath = Commone2Spriteatlas + "gold_icon";
    public static string HeroIconPath = Commone2Spriteatlas + "hero_icon";
    public static string DaodanIconPath = Commone2Spriteatlas + "daodan_icon";

    public const long OneHour = TimeSpan.TicksPerHour;
    public const long TwoHour = 2 * TimeSpan.TicksPerHour;
    public const long ThreeHour = 3 * TimeSpan.TicksPerHour;
    public const long SixHour = 6 * TimeSpan.TicksPerHour;
    public const long TwelveHour = 12 * TimeSpan.TicksPerHour;
    public const long TwentyOneHour = 21 * TimeSpan.TicksPerHour;
}
