using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The challenges (table Challenge, finished ones from the save) and the one being played.
/// </summary>
public class ChallengeDataManager : Singleton<ChallengeDataManager>
{
    public List<ChallengeData> m_ltChallengeData = new List<ChallengeData>();
    public ChallengeData m_aCurChallengeData;

    /// <summary>
    /// Builds the list; no challenge is current.
    /// </summary>
    public void GetChallengeData()
    {
        SaveData aSave = Singleton<GameData>.Instance.m_aSaveData;
        m_ltChallengeData = Singleton<GameRunTimeData>.Instance.m_mapChallengeData.Values.ToList();
        foreach (ChallengeData a in m_ltChallengeData)
            a.m_bFinish = aSave.ltChallengeFinish.Contains(a.nID);
        m_aCurChallengeData = null;
    }

    /// <summary>
    /// Pays a finished challenge's reward, once.
    /// </summary>
    public void GetChallengeReward(int nID)
    {
        SaveData aSave = Singleton<GameData>.Instance.m_aSaveData;
        ChallengeData a = Find(nID);
        if (a == null || !a.m_bFinish || aSave.ltChallengeReward.Contains(nID))
            return;
        aSave.ltChallengeReward.Add(nID);
        foreach (KeyValue aReward in a.ltReward)
            Singleton<GameData>.Instance.AddItem(aReward.m_nKey, (int)aReward.m_nValue);
    }

    public void SetCurChallengeData(int nID)
    {
        m_aCurChallengeData = Find(nID);
    }

    private ChallengeData Find(int nID)
    {
        return m_ltChallengeData.Find(a => a.nID == nID);
    }

    public bool HasFactorDataTypeKey(T_FactorDataType eType)
    {
        return GetCurFactorData(eType) != null;
    }

    /// <summary>
    /// The current challenge's factor of that type (plus, then minus); null when none.
    /// </summary>
    public FactorData GetCurFactorData(T_FactorDataType eType)
    {
        ChallengeData a = m_aCurChallengeData;
        if (a?.m_aPlus?.m_aFactorData?.m_eFactorDataType == eType)
            return a.m_aPlus.m_aFactorData;
        if (a?.m_aSub?.m_aFactorData?.m_eFactorDataType == eType)
            return a.m_aSub.m_aFactorData;
        return null;
    }
}

/// <summary>
/// The global event of the day (table GlobeEvent).
/// </summary>
public class RandomEventManager : Singleton<RandomEventManager>
{
    public GlobeEventData m_aCurGlobeEvent;

    /// <summary>
    /// Today's event: the one rerolled today, else the table's row for the day.
    /// </summary>
    public void GetGlobeEventData()
    {
        PlayGameSaveData a = Singleton<GameData>.Instance.m_aSaveData.m_aPlayGameSaveData;
        List<GlobeEventData> lt = Singleton<GameRunTimeData>.Instance.m_ltGlobeEventData;
        int nDay = MyTools.GetToday();
        m_aCurGlobeEvent = a.nGlobeEventDay == nDay ? lt.Find(b => b.m_nSN == a.nGlobeEventSN) : lt.Count == 0 ? null : lt[nDay % lt.Count];
    }

    /// <summary>
    /// Another random event for today, kept in the save.
    /// </summary>
    public void RefreshRandomGlobeEvent()
    {
        List<GlobeEventData> lt = Singleton<GameRunTimeData>.Instance.m_ltGlobeEventData.FindAll(b => b != m_aCurGlobeEvent);
        if (lt.Count == 0)
            return;
        m_aCurGlobeEvent = lt[UnityEngine.Random.Range(0, lt.Count)];
        PlayGameSaveData a = Singleton<GameData>.Instance.m_aSaveData.m_aPlayGameSaveData;
        a.nGlobeEventDay = MyTools.GetToday();
        a.nGlobeEventSN = m_aCurGlobeEvent.m_nSN;
        Singleton<GameData>.Instance.SavePlayerData();
    }

    public bool HasKey(T_Globe_Event eEvent)
    {
        return m_aCurGlobeEvent != null && m_aCurGlobeEvent.m_eGlobeEvent == eEvent;
    }
}

/// <summary>
/// Login achievements: consecutive and total login days, kept in the save.
/// </summary>
public class ChengJiuManager : Singleton<ChengJiuManager>
{
    /// <summary>
    /// Counts today: one day more after a login yesterday, else 1.
    /// </summary>
    public void CheckLianxuDengLu()
    {
        PlayGameSaveData a = Singleton<GameData>.Instance.m_aSaveData.m_aPlayGameSaveData;
        int nDay = MyTools.GetToday();
        if (a.nLianxuLastDay == nDay)
            return;
        a.nLianxuDay = a.nLianxuLastDay == nDay - 1 ? a.nLianxuDay + 1 : 1;
        a.nLianxuLastDay = nDay;
        Singleton<GameData>.Instance.SavePlayerData();
    }

    public void CheckLeijiDengLu()
    {
        PlayGameSaveData a = Singleton<GameData>.Instance.m_aSaveData.m_aPlayGameSaveData;
        int nDay = MyTools.GetToday();
        if (a.nLeijiLastDay == nDay)
            return;
        a.nLeijiDay++;
        a.nLeijiLastDay = nDay;
        Singleton<GameData>.Instance.SavePlayerData();
    }
}
