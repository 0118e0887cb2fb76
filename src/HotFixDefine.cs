using UnityEngine;

namespace HotFix
{
    /// <summary>
    /// Kind of UI element a value refers to.
    /// </summary>
    public enum gameObjectType
    {
        text = 0,    //text
        image = 1,  //image
    }
    /// <summary>
    /// Top-level logic scene the game is in.
    /// </summary>
    public enum HotFixT_LogicSceneType
    {
        E_Main = 0,     // 主界面
        E_Fight,        // 战斗场景
        E_Login,        // 登陆场景
        E_Lobby,        // 大厅场景
        E_Create_Tole,  // 创建角色
    }
    /// <summary>
    /// State drawn on a button: normal, red dot, new or locked.
    /// </summary>
    public enum T_ButtonState
    {
        E_Normal = 0,          // 正常
        E_RedDot ,          // 英雄升级
        E_New,     // 新品
        E_Lock,      // 未解锁
        E_HasNew = E_New,
    }
    
    public enum T_BaoXiangItemType
    {
        E_None = 0,
        E_SkillTalent,
        E_Hero,
        
    }
    /// <summary>
    /// UI layers from lowest to highest; a window's level sets which layers it draws above, so keep
    /// this order.
    /// </summary>
    public enum HotFixE_UIWindow_Level
    {
        /// <summary>
        /// 技能，动态血条等
        /// </summary>
        E_UIWindow_Level_HUD = 0,
        /// <summary>
        /// 普通菜单
        /// </summary>
        E_UIWindow_Level_Menu,
        /// <summary>
        /// 弹出菜单
        /// </summary>
        E_UIWindow_Level_PopUI,
        /// <summary>
        /// 简单信息弹出和飘字
        /// </summary>
        E_UIWindow_Level_MsgBox,
        /// <summary>
        /// 简单的loading小菊花
        /// </summary>
        E_UIWindow_Level_LowLoading,
        /// <summary>
        /// 切场景时的大loading
        /// </summary>
        E_UIWindow_Level_Loading,
        /// <summary>
        /// 顶层,必须通知提示,系统设置页面
        /// </summary>
        E_UIWindow_Level_Top,

    };
}

namespace Proto.HotFix
{
    /// <summary>
    /// Proto message ids for the hotfix layer; the numbers are explicit and should not be
    /// renumbered.
    /// </summary>
    public enum HotFixEnumProto
    {
        None = 0,
        ReqPlayerLogin = 103,
        ResPlayerLogin = 152,                 // 玩家登陆服务器

        HotFixMax = 100000,
    }
}
