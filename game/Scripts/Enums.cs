/// <summary>
/// Host enums. Two generations of the hot-fix screens spell some values differently; those names share one number.
/// </summary>
public enum T_LobbyPage
{
    /// <summary>
    /// Values count up from 0 in order, so the page after E_LevelButton is 1 and
    /// E_Lobby_PageType_OpenReword is 14; the aliases below reuse these numbers and add no new
    /// pages.
    /// </summary>
    E_LevelButton = 0,
    E_Lobby_PageType_Skill,
    E_Lobby_PageType_Hero,
    E_Lobby_PageType_ChengJiu,
    E_Lobby_PageType_Shop,
    E_Lobby_PageType_ChuanGuang,
    E_Lobby_PageType_Challenge,
    E_Lobby_PageType_LanJi,
    E_Lobby_PageType_World,
    E_Lobby_PageType_Baoxiangdezhaomu,
    E_Lobby_PageType_OpenRelevance,
    E_Lobby_PageType_DeleteRelevance,
    E_Lobby_PageType_OpenSkillSetting,
    E_Lobby_PageType_OpenHeroSetting,
    E_Lobby_PageType_OpenReword,
    /// <summary>
    /// T_Chuangguan is 5, T_Tiaozhan is 6 and T_Boss is 8, so a page stored under either spelling
    /// compares equal.
    /// </summary>
    T_Chuangguan = E_Lobby_PageType_ChuanGuang,
    T_Tiaozhan = E_Lobby_PageType_Challenge,
    T_Boss = E_Lobby_PageType_World,
}

public enum T_BaseCharacterAttribute
{
    /// <summary>
    /// The first eight values, 0 to 7, index MyTools.m_astrAttName in this order to build the
    /// "IDS_HeroAtt_" localisation key; every alias below points at one of them, so it stays inside
    /// that array.
    /// </summary>
    MaxHp = 0,      // shengming
    MaxAttack,      // gongji
    Crit,           // baoji
    CritValue,      // baoshang
    AttackSpeed,    // gongsu
    MoveSpeed,      // yisu
    MaxMp,          // nengliang
    RevertMp,       // huineng
    CharacterAttribute_Health = MaxHp,
    CharacterAttribute_MaxHealth = MaxHp,
    CharacterAttribute_MinAttack = MaxAttack,
    CharacterAttribute_AttackRandomNumMin = Crit,
    CharacterAttribute_AttackRandomNumMax = CritValue,
    CharacterAttribute_AttackSpeedRate = AttackSpeed,
    CharacterAttribute_MoveSpeedRate = MoveSpeed,
    RegenEnergy = MaxMp,
    CharacterAttribute_SkillCritValue = RevertMp,
}

/// <summary>
/// The skill's type: its tab in the skill screen and its break-through material table.
/// </summary>
public enum T_Random_SkillType
{
    E_TongYong = 0,
    E_DanDao,
    E_ZhaoHuan,
    E_NengLiang,
    /// <summary>
    /// GetSkillBreakDataBySN matches a skill's first type to a SkillBreak row's m_eRandom_SkillType
    /// by this number, so T_Attack and E_TongYong (both 0) find the same row.
    /// </summary>
    T_Attack = E_TongYong,
    T_Tank = E_DanDao,
    T_Support = E_ZhaoHuan,
    T_Auxiliary = E_NengLiang,
}

public enum T_Quality
{
    /// <summary>
    /// MyTools.GetQuality uses the value as an index into its five quality names, so 0 to 4 map in
    /// order; E_Quality_Gold and orange are both 4, the last name.
    /// </summary>
    E_White = 0,
    E_Green,
    E_Blue,
    E_Purple,
    E_Quality_Gold,
    orange = E_Quality_Gold,
    T_Quality_PuTong = E_White,
    T_Quality_XiYou = E_Green,
    T_Quality_ShiShi = E_Blue,
    T_Quality_ChuanShuo = E_Purple,
    E_Common = E_White,
    E_Rare = E_Green,
    E_Epic = E_Blue,
    E_Legend = E_Purple,
}

/// <summary>
/// Design tables reached through GetDesignDataBaseBySN / GetLtDesignDataBaseByType.
/// </summary>
public enum T_DesignData
{
    /// <summary>
    /// These four values key the tables that the GameRunTimeData constructor stores in
    /// m_mapDesignData; each alias resolves to one of those keys, so E_Talent and T_DD_TalentData
    /// return the same rows.
    /// </summary>
    T_DD_SkillData = 0,
    T_DD_TalentData,
    T_DD_ItemData,
    eDriftingBottleData,
    E_DesignData_Skill = T_DD_SkillData,
    E_DesignTalentData = T_DD_TalentData,
    E_Talent = T_DD_TalentData,
    E_DesignItemData = T_DD_ItemData,
    E_ItemData = T_DD_ItemData,
    DesignDriftingBottleData = eDriftingBottleData,
}

public enum T_CopeSceneType
{
    E_Ordinary = 0,
    E_Buchang,
    E_SpawnTeam,
    E_Guard,
    E_Lobby_Main,
    T_ChallengeRoom,
    T_NewHandTrain,
    T_Island,
    T_Tiaozhan,
    T_Daluandou,
    T_Boss,
    E_CopeSceneType_Normal,
    CopeScene_Login_CreateTole,
    T_CopeSceneType_Battle_Pve,
    T_CopeSceneType_Battle_Pvp,
    T_CopeSceneType_Main,
    E_Training,
    E_Develop,
    /// <summary>
    /// E_CopeSceneType_Rceruiment is 8, E_CopeSceneType_Eli is 9 and E_CopeSceneType_HeroEli is 10,
    /// sharing the numbers of the names they alias.
    /// </summary>
    E_CopeSceneType_Rceruiment = T_Tiaozhan,
    E_CopeSceneType_Eli = T_Daluandou,
    E_CopeSceneType_HeroEli = T_Boss,
}

public enum T_Show_SkillType
{
    T_Show_AllSkill = 0,
}

public enum T_FactorDataType
{
    Skill = 0,
    T_SelectSkill,
    E_FactorDataType_selectSkill = T_SelectSkill,
}

/// <summary>
/// Lines up with HotFixT_LogicSceneType (E_Login = 2, E_Lobby = 3).
/// </summary>
public enum T_LobbyUIState
{
    E_LOBBY_UI_NONE = 0,
    /// <summary>
    /// Matches T_LogicSceneType, where T_LOGIN is 2 and T_LOBBY is 3.
    /// </summary>
    E_LOBBY_UI_LOGIN = 2,
    E_LOBBY_UI_LOBBY = 3,
}

public enum T_Globe_Event
{
    T_Globe_Event_FullSkillLv = 11,
    E_11_RandomEvent = T_Globe_Event_FullSkillLv,
}

/// <summary>
/// Lines up with HotFixT_LogicSceneType.
/// </summary>
public enum T_LogicSceneType
{
    T_MAIN = 0,
    T_FIGHT,
    T_LOGIN,
    T_LOBBY,
    T_CREATE_TOLE,
    T_BOSS,
}

public enum T_ItemType
{
}

public enum T_BossCopeSceneType
{
}

public enum SceneManagerType
{
    /// <summary>
    /// These values are the keys of PublicConst.mapRandomRoomCount.
    /// </summary>
    Rare = 0,
    Shop,
    Boss,
    Boss2,
}

public enum CommandType
{
    CmdType_Unknow = -1,
    CmdType_GuideUI = 0,
    CmdType_RefreshGolda,
    /// <summary>
    /// CmdType_ChangeToFightScene is 2; Main.Start registers its fight scene loader under it.
    /// </summary>
    CmdType_ChangeScene,
    CmdType_ChangeToFightScene,
    CmdType_MidTips,
    CmdType_ShowGetHero,
}

public enum ChallengeCopeType
{
    E_Strength = 0,
    E_Buchang,
    E_Yongbing,
    E_Tianfu,
}
