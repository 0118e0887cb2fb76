/*
 * Base class for scene logic: Create registers message handlers, and Release removes them after
 * base cleanup; the other hooks do nothing until a subclass overrides them.
 */
using NetEngine;
using Proto.HotFix;
using UnityEngine;

namespace HotFix
{
    public class HotFixLogicSceneBase : HotFixBase
    {
        /// <summary>
        /// The manager compares this type to decide whether InitSceneByType applies.
        /// </summary>
        public HotFixT_LogicSceneType m_eLogicSceneType;

        public override void Release()
        {
            base.Release();
            RemoveMsgReceived();
        }

        public virtual void Create()
        {
            AddMsgReceived();
        }

        /// <summary>
        /// Re-runs InitView on the object named CheckliuhaiCamera when both that object and its
        /// component exist; if either is absent, nothing happens.
        /// </summary>
        public virtual void Init()
        {
            GameObject a_aCheckObj = GameObject.Find("CheckliuhaiCamera");
            if (null != a_aCheckObj)
            {
                Checkliuhai a = a_aCheckObj.GetComponent<Checkliuhai>();
                if (null != a)
                {
                    a.InitView();
                }
            }
        }

        public override void UpdateTick(float deltaTime)
        {
            base.UpdateTick(deltaTime);
        }

        protected virtual void AddMsgReceived()
        {
        }

        protected virtual void RemoveMsgReceived()
        {
        }

        public virtual void OnLevelLoaded()
        { }

        internal virtual void OnHandleConnected()
        {
        }

        internal virtual void OnHandleDisconnect()
        {
        }

        /// <summary>
        /// Returning false reports the message as unhandled.
        /// </summary>
        internal virtual bool bOnHandleMessage(MSGProtoBuf obj, HotFixEnumProto eType)
        {
            return false;
        }
    }
}
