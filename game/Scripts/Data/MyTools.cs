using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Helpers of the main game.
/// </summary>
public static class MyTools
{
    private static readonly string[] m_astrAttName = { "ShengMing", "Gongji", "BaoJi", "BaoShang", "GongSu", "YiSu", "NengLiang", "HuiNeng" };
    private static readonly string[] m_astrQuality = { "普通", "稀有", "史诗", "传说", "金色" };

    public static int TickCount()
    {
        return Environment.TickCount;
    }

    /// <summary>
    /// The first object named strName under aParent (depth first, inactive ones too); null when none.
    /// </summary>
    public static Transform FindChildByName(Transform aParent, string strName)
    {
        for (int i = 0; i < aParent.childCount; i++)
        {
            Transform a = aParent.GetChild(i);
            if (a.name == strName)
                return a;
            a = FindChildByName(a, strName);
            if (a != null)
                return a;
        }
        return null;
    }

    /// <summary>
    /// 12345 → "1.2万", 123456789 → "1.2亿", below 10000 the whole number.
    /// </summary>
    public static string GetNumString(float fNum)
    {
        if (fNum >= 100000000)
            return (fNum / 100000000).ToString("0.#") + "亿";
        if (fNum >= 10000)
            return (fNum / 10000).ToString("0.#") + "万";
        return ((int)fNum).ToString();
    }

    public static float Lerp(float a, float b, float t)
    {
        return Mathf.Lerp(a, b, t);
    }

    public static bool IsZero(float f)
    {
        return Math.Abs(f) < 1e-6f;
    }

    /// <summary>
    /// A random index, each with the chance of its weight.
    /// </summary>
    public static int RandomFun(List<int> ltWeight)
    {
        int nRandom = UnityEngine.Random.Range(0, ltWeight.Sum());
        for (int i = 0; i < ltWeight.Count; i++)
        {
            if (nRandom < ltWeight[i])
                return i;
            nRandom -= ltWeight[i];
        }
        return ltWeight.Count - 1;
    }

    /// <summary>
    /// A new id, unique in the save.
    /// </summary>
    public static int GetSaveGeneralID()
    {
        int nID = ++Singleton<GameData>.Instance.m_aSaveData.nGeneralID;
        Singleton<GameData>.Instance.SavePlayerData();
        return nID;
    }

    /// <summary>
    /// Beijing time (UTC+8) from this machine's clock.
    /// </summary>
    public static DateTime GetBeijingTime(ref bool bSuccess)
    {
        bSuccess = true;
        return DateTime.UtcNow.AddHours(8);
    }

    public static int GetDayNum(DateTime t)
    {
        return (int)(t.Date.Ticks / TimeSpan.TicksPerDay);
    }

    /// <summary>
    /// Today's day number in Beijing time.
    /// </summary>
    public static int GetToday()
    {
        bool b = false;
        return GetDayNum(GetBeijingTime(ref b));
    }

    /// <summary>
    /// Marks the shop new on the first call of a day.
    /// </summary>
    public static void RefershShopData(DateTime now)
    {
        PlayGameSaveData a = Singleton<GameData>.Instance.m_aSaveData.m_aPlayGameSaveData;
        if (a.nShopDay == GetDayNum(now))
            return;
        a.nShopDay = GetDayNum(now);
        Singleton<GameData>.Instance.ShopNew = true;
    }

    /// <summary>
    /// Heroes the player does not have.
    /// </summary>
    public static List<int> GetUnLockHero()
    {
        return Singleton<GameRunTimeData>.Instance.m_aAllHeroData.Keys.Where(a => !Singleton<GameData>.Instance.HaveHero(a)).ToList();
    }

    /// <summary>
    /// The layer that unlocks a feature; 0 when the config has none.
    /// </summary>
    public static int GetUnLockLayerByType(int nType, int nIndex)
    {
        List<List<int>> lt = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltUnLockLayer;
        return nType < lt.Count && nIndex < lt[nType].Count ? lt[nType][nIndex] : 0;
    }

    public static bool CheckSelectPlayerSkillFull()
    {
        return Singleton<GameData>.Instance.GetCurSelectSkill().Count(a => a != 0) >= 4;
    }

    /// <summary>
    /// The last level of the skill's quality's level-up table.
    /// </summary>
    public static int GetSkillFullLv(int nSkillSN)
    {
        SkillData a = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(nSkillSN);
        return a == null ? 0 : Singleton<GameRunTimeData>.Instance.m_aConfigData.GetSkillLvUpCardNumAndGold(a.m_eQuality).Count;
    }

    public static string GetSkillDescribe(SkillData aSkillData, int nLv)
    {
        return string.Format(aSkillData.strDescribe ?? "", aSkillData.GetValue(nLv));
    }

    public static string GetSkillShortDescribe(SkillData aSkillData, int nLv)
    {
        return string.Format(aSkillData.strShortDescribe ?? "", aSkillData.GetValue(nLv));
    }

    public static string GetSkillUpDataDescribe(SkillData aSkillData, int nLv)
    {
        return GetSkillDescribe(aSkillData, nLv) + "\n下一级：" + GetSkillDescribe(aSkillData, nLv + 1);
    }

    public static string GetQuality(T_Quality eQuality)
    {
        return m_astrQuality[(int)eQuality];
    }

    /// <summary>
    /// The attribute names, joined with "、".
    /// </summary>
    public static string GetCharacterBreakAttribute(List<T_BaseCharacterAttribute> lt)
    {
        return string.Join("、", lt.Select(a => Localization.Get("IDS_HeroAtt_" + m_astrAttName[(int)a])));
    }
}
