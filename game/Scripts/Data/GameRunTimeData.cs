using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// The design tables (Assets/Data/&lt;Table&gt;.json: {"jsondata": {"&lt;sn&gt;": {row}}}) and the data of the current run.
/// </summary>
public class GameRunTimeData : Singleton<GameRunTimeData>
{
    public class DesignTable<T>
    {
        public Dictionary<string, T> jsondata;
    }

    public Dictionary<int, DesignPlayerPawnData> m_aAllHeroData;
    public List<int> m_ltRandomHeroData;
    public ConfigData m_aConfigData;
    /// <summary>The skills the player has unlocked (rebuilt by RefreshData).</summary>
    public List<SkillData> PlayerSkill = new List<SkillData>();
    /// <summary>The loadout of the run being started.</summary>
    public List<SkillData> SelectPlayerSkill = new List<SkillData>();
    public List<SkillBreak> m_aSkillBreak;
    public List<CopeSceneData> ltWujingCopeSceneData;
    public List<DLCCopeSceneData> ltDLCCopeSceneData;
    public Dictionary<int, ChallengeData> m_mapChallengeData;
    public List<GlobeEventData> m_ltGlobeEventData;
    /// <summary>Drop weights of the current scene: gold, skill, low level item, high level item, moshi.</summary>
    public List<List<float>> m_ltSceneItemDropW = new List<List<float>>();
    private Dictionary<T_DesignData, Dictionary<int, DesignDataBase>> m_mapDesignData = new Dictionary<T_DesignData, Dictionary<int, DesignDataBase>>();
    private Dictionary<int, DesignWordLvData> m_mapWordLv;
    private List<DesignItemDrop> m_ltItemDrop;
    private List<DesignDataBase> m_ltTips;

    public GameRunTimeData()
    {
        m_aAllHeroData = Load<DesignPlayerPawnData>("Hero");
        m_aConfigData = Load<ConfigData>("Config").Values.First();
        m_ltRandomHeroData = m_aConfigData.ltRandomHero;
        m_mapDesignData[T_DesignData.T_DD_SkillData] = Base(Load<SkillData>("Skill"));
        m_mapDesignData[T_DesignData.T_DD_TalentData] = Base(Load<DesignTalentData>("Talent"));
        m_mapDesignData[T_DesignData.T_DD_ItemData] = Base(Load<ItemData>("Item"));
        m_mapDesignData[T_DesignData.eDriftingBottleData] = Base(Load<DesignDriftingBottleData>("DriftingBottle"));
        m_aSkillBreak = Load<SkillBreak>("SkillBreak").Values.ToList();
        ltWujingCopeSceneData = Load<CopeSceneData>("CopeScene").Values.ToList();
        ltDLCCopeSceneData = Load<DLCCopeSceneData>("DLCCopeScene").Values.ToList();
        m_mapChallengeData = Load<ChallengeData>("Challenge");
        m_ltGlobeEventData = Load<GlobeEventData>("GlobeEvent").Values.ToList();
        m_mapWordLv = Load<DesignWordLvData>("WorldLv");
        m_ltItemDrop = Load<DesignItemDrop>("ItemDrop").Values.ToList();
        m_ltTips = Load<DesignDataBase>("Tips").Values.ToList();
        RefreshData();
    }

    /// <summary>
    /// Reads a table in file order; each row's m_nSN is its key.
    /// </summary>
    private static Dictionary<int, T> Load<T>(string strTable) where T : DesignDataBase
    {
        string strText = File.ReadAllText(Path.Combine(Application.dataPath, "Data", strTable + ".json"));
        Dictionary<int, T> map = new Dictionary<int, T>();
        foreach (KeyValuePair<string, T> a in JsonMapper.ToObject<DesignTable<T>>(strText).jsondata)
        {
            a.Value.m_nSN = int.Parse(a.Key);
            map.Add(a.Value.m_nSN, a.Value);
        }
        return map;
    }

    private static Dictionary<int, DesignDataBase> Base<T>(Dictionary<int, T> map) where T : DesignDataBase
    {
        return map.ToDictionary(a => a.Key, a => (DesignDataBase)a.Value);
    }

    /// <summary>
    /// The row nSN of the table eType; null when there is none.
    /// </summary>
    public T GetDesignDataBaseBySN<T>(T_DesignData eType, int nSN) where T : DesignDataBase
    {
        return m_mapDesignData.TryGetValue(eType, out var map) && map.TryGetValue(nSN, out var a) ? a as T : null;
    }

    public Dictionary<int, DesignDataBase> GetLtDesignDataBaseByType(T_DesignData eType)
    {
        return m_mapDesignData[eType];
    }

    public SkillData GetSkillDataBySN(int nSkillSN)
    {
        return GetDesignDataBaseBySN<SkillData>(T_DesignData.T_DD_SkillData, nSkillSN);
    }

    /// <summary>
    /// The break-through row of the skill's type.
    /// </summary>
    public SkillBreak GetSkillBreakDataBySN(int nSkillSN)
    {
        SkillData a = GetSkillDataBySN(nSkillSN);
        return a == null ? null : m_aSkillBreak.Find(b => b.m_eRandom_SkillType == a.ltRandom_SkillType[0]);
    }

    /// <summary>
    /// One of the player's skills that can have the talent, at random; 0 when none.
    /// </summary>
    public int GetOneSkillByTalent(int nTalentSN)
    {
        List<SkillData> lt = PlayerSkill.FindAll(a => a.ltTalent.Contains(nTalentSN));
        return lt.Count == 0 ? 0 : lt[Random.Range(0, lt.Count)].m_nSN;
    }

    public List<int> GetOneSkillAllTalent(int nSkillSN)
    {
        SkillData a = GetSkillDataBySN(nSkillSN);
        return a == null ? new List<int>() : a.ltTalent;
    }

    public DesignWordLvData GetDesignWordLvDataByLv(int nLv)
    {
        return m_mapWordLv.TryGetValue(nLv, out var a) ? a : null;
    }

    public DesignWordLvData GetCurDesignWordLv()
    {
        return GetDesignWordLvDataByLv(Singleton<GameData>.Instance.m_aSaveData.m_aWorldSaveData.nLv);
    }

    /// <summary>
    /// The drop row of the stage; null when there is none.
    /// </summary>
    public DesignItemDrop GetItemDropData(int nMainLv, int nLv)
    {
        return m_ltItemDrop.Find(a => a.nMainLv == nMainLv && a.nLv == nLv);
    }

    public void SetSceneItemDropData(List<float> lt1, List<float> lt2, List<float> lt3, List<float> lt4, List<float> lt5)
    {
        m_ltSceneItemDropW = new List<List<float>> { lt1, lt2, lt3, lt4, lt5 };
    }

    /// <summary>
    /// Empties the run's loadout; the caller adds the new one (see InitSelectSkill).
    /// </summary>
    public void SetSelectPlayerSkill()
    {
        SelectPlayerSkill.Clear();
    }

    /// <summary>
    /// Rebuilds the run data from the save: the player's skills, an empty loadout.
    /// </summary>
    public void RefreshData()
    {
        PlayerSkill.Clear();
        foreach (UnLockSkillLvSaveData a in Singleton<GameData>.Instance.m_aSaveData.ltUnLoackSkillLv)
        {
            SkillData aSkill = GetSkillDataBySN(a.nSN);
            if (aSkill != null)
                PlayerSkill.Add(aSkill);
        }
        SetSelectPlayerSkill();
    }

    /// <summary>
    /// Unlocks DLC scenes in the save.
    /// </summary>
    public void UnLockSceneData(List<int> ltSN)
    {
        List<int> lt = Singleton<GameData>.Instance.m_aSaveData.m_aDLCSceneSaveData.ltUnLockSN;
        foreach (int nSN in ltSN)
        {
            if (!lt.Contains(nSN))
                lt.Add(nSN);
        }
        Singleton<GameData>.Instance.SavePlayerData();
    }

    /// <summary>
    /// A random tip of the tips table.
    /// </summary>
    public string GetTips()
    {
        return m_ltTips.Count == 0 ? "" : m_ltTips[Random.Range(0, m_ltTips.Count)].m_strItemName;
    }
}
