using System.Collections.Generic;

/// <summary>
/// A row of a design table: its SN (the row's key in the table file) and its name.
/// </summary>
public class DesignDataBase
{
    public int m_nSN;
    public string m_strItemName;
}

/// <summary>
/// A key and a value: an item SN and its count, an attribute (T_BaseCharacterAttribute) and its bonus, or cards and gold.
/// </summary>
public class KeyValue
{
    public int m_nKey;
    public float m_nValue;
}

/// <summary>
/// A skill. Its value at level n is fValue + fLvValue * (n - 1), shown through {0} in the descriptions.
/// </summary>
public class SkillData : DesignDataBase
{
    public string m_strSkillName;
    public string SkillIconPath;
    public T_Quality m_eQuality;
    /// <summary>[0] is the skill's tab and break-through table.</summary>
    public List<T_Random_SkillType> ltRandom_SkillType = new List<T_Random_SkillType>();
    public List<T_Show_SkillType> ltShowSkillType = new List<T_Show_SkillType>();
    public float m_fCD;
    public int m_nMagicCost;
    /// <summary>Most talent slots the skill can have.</summary>
    public int nSoltMaxNum;
    public string strDescribe;
    public string strShortDescribe;
    public string strSPDescribe;
    public string strUnLocktDescribe;
    public float fValue;
    public float fLvValue;
    /// <summary>Talent SNs the skill can get from the chest.</summary>
    public List<int> ltTalent = new List<int>();

    public float GetValue(int nLv)
    {
        return fValue + fLvValue * (nLv - 1);
    }
}

/// <summary>
/// A skill talent: its type (one talent of a type per skill), quality, and the value range in steps.
/// </summary>
public class DesignTalentData : DesignDataBase
{
    public int nType;
    public T_Quality eQuality;
    public string strShowName;
    public List<float> ltStep = new List<float>();
    public List<float> ltMinValue = new List<float>();
    public List<float> ltMaxValue = new List<float>();
}

/// <summary>
/// A hero. ltHeroTalentData[i] is what level i + 1 gives; ltUpItem[i] the cost from level i + 1 (gold first, then shards).
/// </summary>
public class DesignPlayerPawnData : DesignDataBase
{
    public string m_sDes;
    public string m_aStrIcon;
    public string m_astrAni;
    public T_Quality m_eQuality;
    public string ltStory;
    /// <summary>The item given instead of the hero when it is owned already.</summary>
    public KeyValue aChangeItem;
    public List<HeroTalentData> ltHeroTalentData = new List<HeroTalentData>();
    public List<HeroLvNeedData> ltUpItem = new List<HeroLvNeedData>();
    public int m_nMaxHp;
    public int m_nMaxAttack;
    public int m_nDefense;
    public int m_nMoveSpeed;
    public int m_nMaxMp;
    public float m_nCrit;
    public float m_nCritValue;
    public float m_nAttackSpeed;
    public float m_nRevertMp;
    public float m_nRevertHp;
    public float m_nDoge;
    public float m_nBlood;
}

public class HeroTalentData
{
    public string strTalentDes;
    public List<KeyValue> ltAttribute = new List<KeyValue>();
}

public class HeroLvNeedData
{
    public List<KeyValue> ltNeedItem = new List<KeyValue>();
}

public class DesignDriftingBottleData : DesignDataBase
{
    public string sPath;
    /// <summary>Hours at sea.</summary>
    public int nTime;
    public List<KeyValue> ltDriftingBottleReward = new List<KeyValue>();
}

/// <summary>
/// A world level (its SN is the level): the experience it takes and the highest skill level it allows.
/// </summary>
public class DesignWordLvData : DesignDataBase
{
    public int nMaxExp;
    public int nSkillMaxLv;
}

/// <summary>
/// Drop counts of a stage (nMainLv, nLv) and the share of each monster group.
/// </summary>
public class DesignItemDrop : DesignDataBase
{
    public int nMainLv;
    public int nLv;
    public int nCountGold;
    public int m_ngold1;
    public int m_ngold2;
    public int nCountSkill;
    public int m_nskill1;
    public int m_nskill2;
    public int nCountLowLvItem;
    public int m_nskilllowlvitem1;
    public int m_nskilllowlvitem2;
    public int nCountHigLvItem;
    public int m_nskillhiglvitem1;
    public int m_nskillhiglvitem2;
    public int nCountMoshi;
    public int m_nmoshiitem1;
    public int m_nmoshiitem2;
}

public class ItemData : DesignDataBase
{
}

public class CopeSceneData : DesignDataBase
{
    public T_CopeSceneType m_eCopeSceneType;
    public int unLockLayer;
    public string m_strSceneName;
}

public class DLCCopeSceneData : CopeSceneData
{
}

/// <summary>
/// Break-through of one skill type: nBaseSolt talent slots before any, then ltUpData[i] is what break i + 1 gives.
/// </summary>
public class SkillBreak : DesignDataBase
{
    public T_Random_SkillType m_eRandom_SkillType;
    public int nBaseSolt;
    public List<SkillBreakUpData> ltUpData = new List<SkillBreakUpData>();
}

public class SkillBreakUpData
{
    public int nWorldExp;
    public string m_sSkillBreakTypeName;
    public float m_fSkillBreakUpValue;
    public List<T_BaseCharacterAttribute> ltAddBaseCharacterAttribute = new List<T_BaseCharacterAttribute>();
    public float m_fAddBaseCharacterAttribute;
    public int nSolt;
}

public class BreakSkillUpItem
{
    public List<KeyValue> ltNeedItem = new List<KeyValue>();
}

/// <summary>
/// The global settings (the one row of Config.json).
/// </summary>
public class ConfigData : DesignDataBase
{
    public BaoXiangWData m_aBaoXiangW;
    /// <summary>Bottle thresholds, in the order of the bottle table.</summary>
    public List<float> ltDriftingBottleDropw = new List<float>();
    /// <summary>Skill levels at which break-through i + 1 is due.</summary>
    public List<int> NeedBreakSkillLv = new List<int>();
    public List<int> ltSkillUPGold = new List<int>();
    /// <summary>Per quality, row nLv - 1: cards (m_nKey) and gold (m_nValue) from level nLv; the row count is the full level.</summary>
    public List<KeyValue> ltQua1PuTongSkillLvUpCardNumAndGold = new List<KeyValue>();
    public List<KeyValue> ltQua1XiYouSkillLvUpCardNumAndGold = new List<KeyValue>();
    public List<KeyValue> ltQua1ShiShiSkillLvUpCardNumAndGold = new List<KeyValue>();
    public List<KeyValue> ltQua1ChuanShuoSkillLvUpCardNumAndGold = new List<KeyValue>();
    /// <summary>Break-through materials per skill type, row = break level.</summary>
    public List<BreakSkillUpItem> _LtBreakSkillUpItem1 = new List<BreakSkillUpItem>();
    public List<BreakSkillUpItem> _LtBreakSkillUpItem2 = new List<BreakSkillUpItem>();
    public List<BreakSkillUpItem> _LtBreakSkillUpItem3 = new List<BreakSkillUpItem>();
    public List<BreakSkillUpItem> _LtBreakSkillUpItem4 = new List<BreakSkillUpItem>();
    /// <summary>[skill type][talent quality].</summary>
    public List<List<string>> ltTalentBaoShiIcon = new List<List<string>>();
    public List<List<string>> ltTalentAoCaoIcon = new List<List<string>>();
    public List<int> ltRandomHero = new List<int>();
    /// <summary>[type][index]: the layer that unlocks a feature (type 0: lobby buttons, index 1: shop).</summary>
    public List<List<int>> ltUnLockLayer = new List<List<int>>();
    /// <summary>Total login days that finish an achievement.</summary>
    public List<int> ltChengJiuDay = new List<int>();

    public List<KeyValue> GetSkillLvUpCardNumAndGold(T_Quality eQuality)
    {
        switch (eQuality)
        {
            case T_Quality.E_Common: return ltQua1PuTongSkillLvUpCardNumAndGold;
            case T_Quality.E_Rare: return ltQua1XiYouSkillLvUpCardNumAndGold;
            case T_Quality.E_Epic: return ltQua1ShiShiSkillLvUpCardNumAndGold;
            default: return ltQua1ChuanShuoSkillLvUpCardNumAndGold;
        }
    }
}

/// <summary>
/// Chest weights: four talent qualities, then a hero.
/// </summary>
public class BaoXiangWData
{
    public List<int> ltBaoXiangW = new List<int>();
}

public class ChallengeData : DesignDataBase
{
    public int nID => m_nSN;
    public int nW;
    /// <summary>From the save.</summary>
    public bool m_bFinish;
    public ChallengeFactorData m_aPlus;
    public ChallengeFactorData m_aSub;
    public ChallengeFinishCondition m_aFinishCondition;
    public List<KeyValue> ltReward = new List<KeyValue>();
}

public class ChallengeFactorData
{
    public string strShowName;
    public FactorData m_aFactorData;
}

public class ChallengeFinishCondition
{
    public string strShowName;
    public ChallengeCopeType m_eChallengeCopeType;
}

public class FactorData
{
    public T_FactorDataType m_eFactorDataType;
    public List<int> ltSN = new List<int>();
}

public class GlobeEventData : DesignDataBase
{
    public string m_astrDes;
    public T_Globe_Event m_eGlobeEvent;
}

public class PetData : DesignDataBase
{
}
