/*
 * Defines the command contract the manager dispatches on: the listener delegate signature, the set
 * of command kinds, and the interface through which each command object reports its kind.
 */
namespace HotFix
{
    using Proto;
    using UnityEngine;

    public delegate void HotFixCommandListenerDeleagate(HotFixIEngineCommandData cmd);

    #region 命令的枚举结构
    public enum HotFixCommandType
    {
        /// <summary>
        /// Negative so it stays outside the sequential values; the dispatcher logs this value when
        /// reading a command's type fails.
        /// </summary>
        CmdType_Unknow = -1,	// 未知命令

        CmdType_Test = 0, // 测试命令
        CmdType_DebugLog,   // 调试日志
        CmdType_StartGame,  // 开始游戏。
        CmdType_OpenSound,
        CmdType_OpenBG,
        CmdType_ChangerSelectHero,
        CmdType_OpenCommoneReward,
        CmdType_RefreshSkillOrPet,      // 刷新技能或者宠物
        CmdType_NetLogin,       // 登陆，验证
        CmdType_DriftingBottle,
        CmdType_RequestDriftingBottle,
    }
    #endregion

    #region 接口
    public interface HotFixIEngineCommandData
    {
        /// <summary>
        /// The dispatcher uses this value as its key for handler lookup.
        /// </summary>
        HotFixCommandType VGetCommandType();
    }
    #endregion
}
