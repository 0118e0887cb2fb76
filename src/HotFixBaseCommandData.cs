/*
 * Defines the command payloads that pass through HotFixCommandManager. Each subclass overrides
 * VGetCommandType, and the manager uses that value as the key for finding listeners, both for
 * immediate VTriggerCommand and for queued VQueueCommand/VTick dispatch. Listeners receive the
 * command as HotFixIEngineCommandData and downcast it to read its public fields. A subclass
 * without the override reports CmdType_Unknow.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HotFix
{
    /// <summary>
    /// Base for every hot-fix command. Its type value decides which listener list the command is
    /// matched against.
    /// </summary>
    public class HotFixBaseCommandData : HotFixIEngineCommandData
    {
        //填写接口函数
        public virtual HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_Unknow;
        }
    }


    public class Test_1 : HotFixBaseCommandData
    {
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_DebugLog;
        }
        public int test_1 = 0;
    }

    //刷新技能或宠物
    public class Cmd_RefreshSkillOrPet : HotFixBaseCommandData
    {
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_RefreshSkillOrPet;
        }
       
    }

    public class Cmd_OpenCommoneReward : HotFixBaseCommandData
    {
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_OpenCommoneReward;
        }
        /// <summary>
        /// Items carried by the open-reward command. It starts as an empty list, so readers can
        /// iterate it without a null check.
        /// </summary>
        public List<CommoneItemData> lt = new List<CommoneItemData>();
    }

    public class Cmd_ChangerSelectHero : HotFixBaseCommandData
    {
        public int nSN;
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_ChangerSelectHero;
        }
    }


    public class Cmd_OpenBG : HotFixBaseCommandData
    {
        /// <summary>
        /// Defaults to true, unlike bOpen, which defaults to false.
        /// </summary>
        public bool bchangeSave = true;
        public bool bOpen;
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_OpenBG;
        }
    }

    public class Cmd_OpenSound : HotFixBaseCommandData
    {
        public bool bOpen;
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_OpenSound;
        }
    }




    public class Cmd_TestData : HotFixBaseCommandData
    {
        public int n;
        public float f;
        public string ss;
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_Test;
        }
    }

    public class Cmd_StartGame : HotFixBaseCommandData
    {
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_StartGame;
        }
    }
    #region 命令
    /// <summary>
    /// HotFixClientToNet listens for CmdType_DriftingBottle, casts the command to this class, and
    /// uses uniqueID to find the saved bottle whose rewards it returns.
    /// </summary>
    public class Cmd_GetDriftingBottleRewardTest : HotFixBaseCommandData
    {
        public int uniqueID;
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_DriftingBottle;
        }
    }

    public class Cmd_RequestDriftingBottleRewardTest : HotFixBaseCommandData
    {
        public int uniqueID;
        /// <summary>
        /// Filled by CallDriftingBottleFun. It is an empty list when no saved bottle's m_nOnlySn
        /// equals uniqueID.
        /// </summary>
        public List<KeyValue> lttRe;
        public override HotFixCommandType VGetCommandType()
        {
            return HotFixCommandType.CmdType_RequestDriftingBottle;
        }
    }
    #endregion
}
