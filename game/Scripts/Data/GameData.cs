using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's save: JSON in the persistent data folder (Save.json; the previous one is kept as Save.bak), written
/// after every change made through this class. A new player starts from Assets/Data/NewPlayerSave.json.
/// </summary>
public class GameData : Singleton<GameData>
{
    private const int GoldSN = 7020001;
    public SaveData m_aSaveData;

    public GameData()
    {
        LoadPlayerData();
    }

    private static string SavePath => Path.Combine(Application.persistentDataPath, "Save.json");
    private static string BakPath => Path.Combine(Application.persistentDataPath, "Save.bak");

    /// <summary>
    /// Reads the save. One that can't be read falls back to the previous save (PublicConst.bSaveCurBed), or to a new
    /// one when neither can be read (PublicConst.bSaveBed); the broken file is dropped.
    /// </summary>
    public void LoadPlayerData()
    {
        m_aSaveData = Read(SavePath);
        if (m_aSaveData != null)
            return;
        if (File.Exists(SavePath) || File.Exists(BakPath))
        {
            File.Delete(SavePath);
            m_aSaveData = Read(BakPath);
            if (m_aSaveData != null)
                PublicConst.bSaveCurBed = true;
            else
                PublicConst.bSaveBed = true;
        }
        if (m_aSaveData == null)
            m_aSaveData = Read(Path.Combine(Application.dataPath, "Data", "NewPlayerSave.json"));
        SavePlayerData();
    }

    private static SaveData Read(string strFile)
    {
        try
        {
            return File.Exists(strFile) ? JsonMapper.ToObject<SaveData>(File.ReadAllText(strFile)) : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Writes the save; the one it replaces becomes Save.bak.
    /// </summary>
    public void SavePlayerData()
    {
        if (File.Exists(SavePath))
            File.Copy(SavePath, BakPath, true);
        File.WriteAllText(SavePath, JsonMapper.ToJson(m_aSaveData));
    }

    #region 属性
    public SaveRunTimeData m_aSaveRunTimeData => m_aSaveData.m_aSaveRunTimeData;
    public int GoldNum => m_aSaveData.nGold;
    public int DiamondNum => m_aSaveData.nDiamond;
    public int HeroDebrisNum => m_aSaveData.nHeroDebris;

    public int SelectHeroSN
    {
        get => m_aSaveData.nSelectHeroSN;
        set { m_aSaveData.nSelectHeroSN = value; SavePlayerData(); }
    }

    public int CurSelectSkillGroupIndxe
    {
        get => m_aSaveData.nSkillGroupIndex;
        set { m_aSaveData.nSkillGroupIndex = value; SavePlayerData(); }
    }

    public bool OpenBG
    {
        get => m_aSaveData.bOpenBG;
        set { m_aSaveData.bOpenBG = value; SavePlayerData(); }
    }

    public bool ShopNew
    {
        get => m_aSaveData.bShopNew;
        set { m_aSaveData.bShopNew = value; SavePlayerData(); }
    }
    #endregion

    #region 金币 道具
    public void AddGoldNum(int nNum)
    {
        m_aSaveData.nGold += nNum;
        SavePlayerData();
    }

    public void SubGoldNum(int nNum)
    {
        AddGoldNum(-nNum);
    }

    public void SubDiamondNum(int nNum)
    {
        m_aSaveData.nDiamond -= nNum;
        SavePlayerData();
    }

    public void SubHeroDebrisNum(int nNum)
    {
        m_aSaveData.nHeroDebris -= nNum;
        SavePlayerData();
    }

    public ItemSaveData GetItemSaveData(int nItemSN)
    {
        return m_aSaveData.m_ltItemSaveData.Find(a => a.nSN == nItemSN);
    }

    /// <summary>
    /// Adds items; gold (7020001) goes to GoldNum.
    /// </summary>
    public void AddItem(int nItemSN, int nNum)
    {
        if (nItemSN == GoldSN)
        {
            AddGoldNum(nNum);
            return;
        }
        ItemSaveData a = GetItemSaveData(nItemSN);
        if (a == null)
            m_aSaveData.m_ltItemSaveData.Add(a = new ItemSaveData { nSN = nItemSN });
        a.nNum += nNum;
        SavePlayerData();
    }

    public void SubItem(int nItemSN, int nNum)
    {
        AddItem(nItemSN, -nNum);
    }
    #endregion

    #region 英雄
    public HeroSaveData GetHeroBySN(int nHeroSN)
    {
        return m_aSaveData.ltHero.Find(a => a.nSN == nHeroSN);
    }

    public bool HaveHero(int nHeroSN)
    {
        return GetHeroBySN(nHeroSN) != null;
    }

    public void AddHero(int nHeroSN)
    {
        if (HaveHero(nHeroSN))
            return;
        m_aSaveData.ltHero.Add(new HeroSaveData { nSN = nHeroSN });
        SavePlayerData();
    }

    /// <summary>
    /// Raises an owned hero's level, at most to the last level whose next-level entry the hero's talents have.
    /// </summary>
    public void AddHeroLvUp(int nHeroSN, int nAddLv = 1)
    {
        HeroSaveData a = GetHeroBySN(nHeroSN);
        if (a == null)
            return;
        a.nLv = Math.Min(a.nLv + nAddLv, Singleton<GameRunTimeData>.Instance.m_aAllHeroData[nHeroSN].ltHeroTalentData.Count - 1);
        SavePlayerData();
    }
    #endregion

    #region 技能
    private UnLockSkillLvSaveData GetSkill(int nSkillSN)
    {
        return m_aSaveData.ltUnLoackSkillLv.Find(a => a.nSN == nSkillSN);
    }

    public bool HasSkillUnLock(int nSkillSN)
    {
        return GetSkill(nSkillSN) != null;
    }

    public int GetSkillLvBySN(int nSkillSN)
    {
        return GetSkill(nSkillSN)?.nLv ?? 0;
    }

    public int GetSkillCardNumBySN(int nSkillSN)
    {
        return GetSkill(nSkillSN)?.nCardNum ?? 0;
    }

    public int GetSkillBreakLvBySN(int nSkillSN)
    {
        return GetSkill(nSkillSN)?.nBreakLv ?? 0;
    }

    public bool SkillIsFullLevel(int nSkillSN)
    {
        return GetSkillLvBySN(nSkillSN) >= MyTools.GetSkillFullLv(nSkillSN);
    }

    /// <summary>
    /// Raises a skill's level by nAddLv, at most to its full level and to the level of its next break-through.
    /// </summary>
    public void AddSkillLvUp(int nSkillSN, int nAddLv)
    {
        UnLockSkillLvSaveData a = GetSkill(nSkillSN);
        if (a == null)
            return;
        List<int> ltBreak = Singleton<GameRunTimeData>.Instance.m_aConfigData.NeedBreakSkillLv;
        int nMax = MyTools.GetSkillFullLv(nSkillSN);
        if (a.nBreakLv < ltBreak.Count)
            nMax = Math.Min(nMax, ltBreak[a.nBreakLv]);
        a.nLv = Math.Min(a.nLv + nAddLv, nMax);
        SavePlayerData();
    }

    public void SubSkillCardNumBySn(int nSkillSN, int nNum)
    {
        UnLockSkillLvSaveData a = GetSkill(nSkillSN);
        if (a == null)
            return;
        a.nCardNum -= nNum;
        SavePlayerData();
    }

    public void AddSkillBreakLvBySn(int nSkillSN)
    {
        UnLockSkillLvSaveData a = GetSkill(nSkillSN);
        if (a == null)
            return;
        a.nBreakLv++;
        SavePlayerData();
    }

    /// <summary>
    /// Talent slots at a break level: the type's base slots plus those of each break so far, at most nSoltMaxNum.
    /// </summary>
    public int GetCurrentSoltNumBySN_AND_BreakLv(int nSkillSN, int nBreakLv)
    {
        SkillData aSkill = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(nSkillSN);
        SkillBreak aBreak = Singleton<GameRunTimeData>.Instance.GetSkillBreakDataBySN(nSkillSN);
        if (aSkill == null || aBreak == null)
            return 0;
        int nNum = aBreak.nBaseSolt + aBreak.ltUpData.Take(nBreakLv).Sum(a => a.nSolt);
        return Math.Min(nNum, aSkill.nSoltMaxNum);
    }

    /// <summary>
    /// The loadout of the current group (4 slots, 0 = empty); changes to it are kept by SavePlayerData.
    /// </summary>
    public List<int> GetCurSelectSkill()
    {
        while (m_aSaveData.ltSkillGroup.Count <= CurSelectSkillGroupIndxe)
            m_aSaveData.ltSkillGroup.Add(new List<int> { 0, 0, 0, 0 });
        return m_aSaveData.ltSkillGroup[CurSelectSkillGroupIndxe];
    }
    #endregion

    #region 天赋
    /// <summary>
    /// The talents of an unlocked skill; null for a locked one.
    /// </summary>
    public List<SubTalentData> GetTalentDataBySkillSN(int nSkillSN)
    {
        return GetSkill(nSkillSN)?.ltTalent;
    }

    /// <summary>
    /// The skill's talent of that type; null when none.
    /// </summary>
    public SubTalentData GetOneTalentDataByType(int nSkillSN, int nTalentType)
    {
        return GetTalentDataBySkillSN(nSkillSN)?.Find(a => Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.T_DD_TalentData, a.nTalentSN)?.nType == nTalentType);
    }

    /// <summary>
    /// Puts a talent on a skill in place of nOldTalentSN (0: into a new slot).
    /// </summary>
    public void AddTalentToSkill(int nOldTalentSN, int nSkillSN, int nTalentSN, int nStep)
    {
        List<SubTalentData> lt = GetTalentDataBySkillSN(nSkillSN);
        if (lt == null)
            return;
        SubTalentData a = new SubTalentData { nTalentSN = nTalentSN, nStep = nStep };
        int nIndex = nOldTalentSN == 0 ? -1 : lt.FindIndex(b => b.nTalentSN == nOldTalentSN);
        if (nIndex < 0)
            lt.Add(a);
        else
            lt[nIndex] = a;
        SavePlayerData();
    }

    public void AddTalentDust(int nNum)
    {
        m_aSaveData.nTalentDust += nNum;
        SavePlayerData();
    }
    #endregion

    #region 世界 漂流瓶 每日
    /// <summary>
    /// Adds world experience and levels up through the world level table.
    /// </summary>
    public void AddWorldExp(int nExp)
    {
        WorldSaveData a = m_aSaveData.m_aWorldSaveData;
        a.nExp += nExp;
        GameRunTimeData aRunTime = Singleton<GameRunTimeData>.Instance;
        DesignWordLvData aLv;
        while ((aLv = aRunTime.GetDesignWordLvDataByLv(a.nLv)) != null && a.nExp >= aLv.nMaxExp && aRunTime.GetDesignWordLvDataByLv(a.nLv + 1) != null)
        {
            a.nExp -= aLv.nMaxExp;
            a.nLv++;
        }
        SavePlayerData();
    }

    public void AddDriftingBottleItem(int nOnlySn, int nItemSN, DateTime tOverTime)
    {
        m_aSaveData.m_ltDriftingBottleSaveData.Add(new DriftingBottleSaveData { m_nOnlySn = nOnlySn, m_nItemSN = nItemSN, m_tOverTime = tOverTime.ToBinary() });
        SavePlayerData();
    }

    public void SubDriftingBottleItem(int nOnlySn)
    {
        m_aSaveData.m_ltDriftingBottleSaveData.RemoveAll(a => a.m_nOnlySn == nOnlySn);
        SavePlayerData();
    }

    public bool HasRunTimeData()
    {
        return m_aSaveRunTimeData.m_nSceneSN > 0;
    }

    public void SetNewUnLockDLC(int nSN)
    {
        m_aSaveData.m_aDLCSceneSaveData.m_nNewUnLockSN = nSN;
        SavePlayerData();
    }

    public bool IsUnLockDLCNew(int nSN)
    {
        return m_aSaveData.m_aDLCSceneSaveData.ltUnLockSN.Contains(nSN);
    }

    /// <summary>
    /// On the first call of a new day the day's state starts again (the ad reroll of the random event).
    /// </summary>
    public void CheckOtherDay(DateTime now)
    {
        PlayGameSaveData a = m_aSaveData.m_aPlayGameSaveData;
        if (a.nLastDay == MyTools.GetDayNum(now))
            return;
        a.nLastDay = MyTools.GetDayNum(now);
        a.m_lSuijiEventDay = 0;
        SavePlayerData();
    }

    public void SetSuijiEventDay(int nDay)
    {
        m_aSaveData.m_aPlayGameSaveData.m_lSuijiEventDay = nDay;
        SavePlayerData();
    }

    /// <summary>
    /// An achievement (total login days of the config) is reached and not yet taken.
    /// </summary>
    public bool HasNewChengjiuFinish()
    {
        return Singleton<GameRunTimeData>.Instance.m_aConfigData.ltChengJiuDay.Exists(a => a <= m_aSaveData.m_aPlayGameSaveData.nLeijiDay && !m_aSaveData.ltChengJiuGet.Contains(a));
    }
    #endregion
}
