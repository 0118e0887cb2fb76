/*
 * Routes command objects to listeners registered per command type, either at once or through a
 * queue that is drained a few at a time. VSendCommand dispatches synchronously through DoEvent,
 * while VQueueCommand enqueues under a lock on the queue and each Update call dispatches up to
 * m_nFrameDoEventSize of the waiting commands. DoEvent looks up the command's type, invokes that
 * type's delegate, and logs any exception instead of letting it escape. The proto counters are
 * incremented under a lock on the manager itself, and UnInit empties handlers, queue and counters.
 */
using UnityEngine;

namespace HotFix
{
    using System.Collections.Generic;
    using System;
    using Proto;
    public partial class HotFixCommandManager : HotFixSingleton<HotFixCommandManager>
    {
        /// <summary>
        /// VQueueCommand and Update both lock this queue object, so commands can be queued from
        /// other threads while Update drains it.
        /// </summary>
        private Queue<HotFixIEngineCommandData> m_aEventQueue = new Queue<HotFixIEngineCommandData>();
        /// <summary>
        /// Update dispatches at most this many commands per call; with 25 queued, three calls
        /// handle 10, 10 and then 5.
        /// </summary>
        private int m_nFrameDoEventSize = 10;
        /// <summary>
        /// One multicast delegate per type. Removing the last listener stores null under the key
        /// instead of deleting the key.
        /// </summary>
        private Dictionary<HotFixCommandType, HotFixCommandListenerDeleagate> m_aEventHandlers = new Dictionary<HotFixCommandType, HotFixCommandListenerDeleagate>();

        private int m_nProtoRec;
        private int m_nProtoSend;
        /// <summary>
        /// Queue length sampled at the start of each Update, before anything is dispatched.
        /// </summary>
        private int m_nCmdPool;
        public void RegisterEventHandler(HotFixCommandType type, HotFixCommandListenerDeleagate listener)
        {
            if (this.m_aEventHandlers.ContainsKey(type))
            {
                var ev = this.m_aEventHandlers[type];
                // Removing before adding keeps repeated registration from subscribing the same
                // listener twice, so it still runs once per dispatch.
                ev -= listener;
                ev += listener;
                this.m_aEventHandlers[type] = ev;
            }
            else
            {
                this.m_aEventHandlers.Add(type, listener);
            }
        }

        /// <summary>
        /// Does nothing if the type was never registered.
        /// </summary>
        public void UnbundEventHandler(HotFixCommandType type, HotFixCommandListenerDeleagate listener)
        {
            if (this.m_aEventHandlers.ContainsKey(type))
            {
                var ev = this.m_aEventHandlers[type];
                ev -= listener;
                this.m_aEventHandlers[type] = ev;
            }
        }

        /// <summary>
        /// 立即执行命令
        /// </summary>
        public bool VSendCommand(HotFixIEngineCommandData cmd)
        {
            return DoEvent(cmd);
        }

        /// <summary>
        /// 命令进入命令队列
        /// </summary>
        public void VQueueCommand(HotFixIEngineCommandData cmd)
        {
            lock (this.m_aEventQueue)
            {
                this.m_aEventQueue.Enqueue(cmd);
            }
        }

        public void Init()
        { 
        }

        public void UnInit()
        {
            this.m_aEventHandlers.Clear();
            this.m_aEventQueue.Clear(); 
            this.m_nCmdPool = 0;
            this.m_nProtoRec = 0;
            this.m_nProtoSend = 0;
        }

        public void Update()
        {
            m_nCmdPool = m_aEventQueue.Count;
            for (int i = 0; i < m_nFrameDoEventSize; ++i)
            {
                // The lock is taken per item and held while the handler runs. Monitor locks are
                // reentrant, so a handler that queues a command on the same thread does not block,
                // and that command may be dispatched in this same loop if slots remain.
                lock (this.m_aEventQueue)
                {
                    if (this.m_aEventQueue.Count > 0)
                    {
                        
                        var cmd = this.m_aEventQueue.Dequeue();
                        DoEvent(cmd);
                    }else
                    {
                        break;
                    }
                }
            }
        }

        public void AddProtoRec() {
            lock (this)
            {
                m_nProtoRec++;
            }
        }
        public void AddProtoSend()
        {
            lock (this)
            {
                m_nProtoSend++;
            }
        }
        private bool DoEvent(HotFixIEngineCommandData cmd)
        {
            // A null command returns false without logging.
            if (cmd == null)
                return false;

            // Set before the try so the catch has something to log; if VGetCommandType itself
            // throws, CmdType_Unknow is printed.
            HotFixCommandType type = HotFixCommandType.CmdType_Unknow;
            try
            {
                type = cmd.VGetCommandType();
                if (this.m_aEventHandlers.ContainsKey(type))
                {
                    // Listeners run in subscription order. An exception stops the remaining
                    // listeners and lands in the catch.
                    this.m_aEventHandlers[type](cmd);
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.Log("Cmd Exception:" + type.ToString() + "  " + e.Message);
            }
            // Reached when no handler is registered for the type or when an exception was caught.
            return false;
        }
    }
}
