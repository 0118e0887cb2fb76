using System.Collections.Generic;

/// <summary>
/// The player's save (Save.json).
/// </summary>
public class SaveData
{
    public int nGold;
    public int nDiamond;
    public int nHeroDebris;
    public int nTalentDust;
    public int nSelectHeroSN;
    public int nSkillGroupIndex;
    public bool bOpenBG = true;
    public bool bShopNew;
    /// <summary>The last id given by MyTools.GetSaveGeneralID.</summary>
    public int nGeneralID;
    public int nOpenNormalLayer;
    public List<HeroSaveData> ltHero = new List<HeroSaveData>();
    public List<UnLockSkillLvSaveData> ltUnLoackSkillLv = new List<UnLockSkillLvSaveData>();
    /// <summary>The loadout groups: skill SNs, 0 = empty slot.</summary>
    public List<List<int>> ltSkillGroup = new List<List<int>>();
    public List<ItemSaveData> m_ltItemSaveData = new List<ItemSaveData>();
    public List<DriftingBottleSaveData> m_ltDriftingBottleSaveData = new List<DriftingBottleSaveData>();
    public List<int> ltChallengeFinish = new List<int>();
    public List<int> ltChallengeReward = new List<int>();
    public List<int> ltCopeSceneFlag = new List<int>();
    public List<int> ltLianJiFlag = new List<int>();
    public List<int> ltChengJiuGet = new List<int>();
    public ChuangguanLvSaveData m_aChuangguanLv = new ChuangguanLvSaveData();
    public DLCSceneSaveData m_aDLCSceneSaveData = new DLCSceneSaveData();
    public WorldSaveData m_aWorldSaveData = new WorldSaveData();
    public PlayGameSaveData m_aPlayGameSaveData = new PlayGameSaveData();
    /// <summary>The unfinished run (m_nSceneSN 0: none).</summary>
    public SaveRunTimeData m_aSaveRunTimeData = new SaveRunTimeData();
}

/// <summary>
/// An unlocked skill: level, cards, break level and talents.
/// </summary>
public class UnLockSkillLvSaveData
{
    public int nSN;
    public int nLv = 1;
    public int nCardNum;
    public int nBreakLv;
    public List<SubTalentData> ltTalent = new List<SubTalentData>();
}

public class SubTalentData
{
    public int nTalentSN;
    public int nStep;
}

public class ChuangguanLvSaveData
{
    public int nMainLv = 1;
    public int nLv = 1;
}

public class DLCSceneSaveData
{
    /// <summary>A DLC scene to unlock on the next lobby entry (0: none).</summary>
    public int m_nNewUnLockSN;
    public List<int> ltUnLockSN = new List<int>();
}

public class WorldSaveData
{
    public int nLv = 1;
    public int nExp;
}

/// <summary>
/// Day-bound state; the days are day numbers (MyTools.GetDayNum), except m_lSuijiEventDay, a day of the month.
/// </summary>
public class PlayGameSaveData
{
    /// <summary>Day of the month the random event was rerolled by an ad.</summary>
    public long m_lSuijiEventDay;
    public int nLastDay;
    public int nShopDay;
    public int nLianxuDay;
    public int nLianxuLastDay;
    public int nLeijiDay;
    public int nLeijiLastDay;
    public int nGlobeEventDay;
    public int nGlobeEventSN;
}

public class SaveRunTimeData
{
    public int m_nSceneSN;
    public int m_nCurCopeSceneIndex;
}

public class DriftingBottleSaveData
{
    public int m_nOnlySn;
    public int m_nItemSN;
    /// <summary>DateTime.ToBinary of the landing time.</summary>
    public long m_tOverTime;
}

public class ItemSaveData
{
    public int nSN;
    public int nNum;
}

public class HeroSaveData
{
    public int nSN;
    public int nLv = 1;
}
