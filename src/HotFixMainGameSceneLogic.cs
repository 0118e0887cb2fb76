/*
 * Logic scene for the main game. It sets its scene type to E_Fight in Create and leaves Init,
 * server-event registration and Release to HotFixLogicSceneBase.
 */
using Proto.HotFix;
using UnityEngine;

namespace HotFix
{
    public class HotFixMainGameSceneLogic : HotFixLogicSceneBase
    {

        public override void Create()
        {
            base.Create();
            // Assigned after base.Create, so this value replaces anything the base sets.
            m_eLogicSceneType = HotFixT_LogicSceneType.E_Fight;
        }
        #region -------------------------- mb-----常用函数 -----------------------------------        
        public override void Init()
        {
            base.Init();
        }


        /// <summary>
        /// 添加服务器事件
        /// </summary>
        protected override void AddMsgReceived()
        {
            base.AddMsgReceived();
        }

        /// <summary>
        /// 删除服务器事件
        /// </summary>
        protected override void RemoveMsgReceived()
        {
            base.RemoveMsgReceived();
        }

        public override void Release()
        {
            base.Release();
        }


        #endregion
    }
}
