using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix
{
    /// <summary>
    /// Double-buffered command bus: commands queued during a tick go into the other buffer and run
    /// on the next tick.
    /// </summary>
    public partial class HotFixCommandManager : HotFixSingleton<HotFixCommandManager>
    {
        #region --------------------成员变量 ---------------------
        /// <summary>
        /// Passing this to VTick removes the time limit; it is int.MaxValue.
        /// </summary>
        protected const int kINFINITE = 0x7FFFFFFF;	// Big number
        protected const int COMMANDMANAGER_NUM_QUEUES = 2;		// Not sure how many we really need - just two for now.

        protected int m_nActiveQueue;										// Index for the active command queue (double-buffered queue)
        protected Dictionary<HotFixCommandType, List<HotFixCommandListenerDeleagate>> m_lCommandListeners = new Dictionary<HotFixCommandType, List<HotFixCommandListenerDeleagate>>();	// Mapping of IDs to command listeners - for safe handling of commands

        // Double-buffered command queue
        protected List<HotFixBaseCommandData>[] m_lQueues = new List<HotFixBaseCommandData>[COMMANDMANAGER_NUM_QUEUES];
        #endregion


        #region --------------------m_ 函数 ---------------------
        public HotFixCommandManager()
        {
            m_nActiveQueue = 0;
            for (int loop = 0; loop < COMMANDMANAGER_NUM_QUEUES; loop++)
            {
                m_lQueues[loop] = new List<HotFixBaseCommandData>();
            }
        }

        // Command listener sign up - need to go TO a hord to recieve commands
        public bool VAddListener(HotFixCommandListenerDeleagate commandDelegate, HotFixCommandType type)
        {
            if (!m_lCommandListeners.ContainsKey(type))
            {
                m_lCommandListeners.Add(type, new List<HotFixCommandListenerDeleagate>());
            }

            IList<HotFixCommandListenerDeleagate> commandListeners = m_lCommandListeners[type];
            for (int loop = 0; loop < commandListeners.Count; loop++)
            {
                if (commandDelegate == commandListeners[loop])
                    return false;
            }

            commandListeners.Add(commandDelegate);
            return true;
        }

        // Command listener remove - a horde may opt to not listen anymore
        public bool VRemoveListener(HotFixCommandListenerDeleagate commandDelegate, HotFixCommandType type)
        {
            bool success = false;

            if (!m_lCommandListeners.ContainsKey(type))
                return false;

            IList<HotFixCommandListenerDeleagate> commandListeners = m_lCommandListeners[type];
            if (commandListeners != null)
            {
                for (int loop = 0; loop < commandListeners.Count; loop++)
                {
                    if (commandDelegate == commandListeners[loop])
                    {
                        commandListeners.Remove(commandListeners[loop]);
                        success = true;
                        break;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Runs listeners at once, bypassing the queue; true only if at least one listener ran.
        /// </summary>
        public bool VTriggerCommand(HotFixBaseCommandData pCommand)
        {
            bool success = false;
            List<HotFixCommandListenerDeleagate> list = null;
            if (m_lCommandListeners.TryGetValue(pCommand.VGetCommandType(), out list))
            {

                if (list != null && list.Count > 0)
                {
                    for (int loop = 0; loop < list.Count; loop++)
                    {
                        HotFixCommandListenerDeleagate aHotFixCommandListenerDeleagate = list[loop];
                        if (pCommand != null)
                        {
                            aHotFixCommandListenerDeleagate(pCommand);
                            success = true;
                        }
                    }

                }
            }

            return success;
        }

        /// <summary>
        /// Commands whose type has no listener are silently dropped. The method returns false even
        /// when the command was queued.
        /// </summary>
        public bool VQueueCommand(HotFixBaseCommandData pCommand)
        {
            if (m_nActiveQueue >= 0 && m_nActiveQueue < COMMANDMANAGER_NUM_QUEUES)
            {
                if (pCommand == null)
                {
                    return false;
                }

                List<HotFixCommandListenerDeleagate> list = null;
                if (m_lCommandListeners.TryGetValue(pCommand.VGetCommandType(), out list))
                 m_lQueues[m_nActiveQueue].Add( pCommand);
            }

            return false;
        }

        // Command execution - removes command from queue -- will never be executed!
        public bool VAbortCommand(HotFixCommandType type, bool allOfType)
        {
            bool success = false;

            if (m_nActiveQueue >= 0 && m_nActiveQueue < COMMANDMANAGER_NUM_QUEUES)
            {
                List<HotFixCommandListenerDeleagate> commandListeners = null;
                m_lCommandListeners.TryGetValue(type, out commandListeners);
                if (commandListeners != null)
                {
                    List<HotFixBaseCommandData> q = m_lQueues[m_nActiveQueue];
                    for (int loop = 0; loop < q.Count; loop++)
                    {
                        if (q[loop].VGetCommandType() == type)
                        {
                            // Remove it
                            q.RemoveAt(loop);
                            // Steps back after RemoveAt so the element that shifted into this slot
                            // is checked too.
                            loop--;

                            success = true;

                            // Should we continue?
                            if (!allOfType)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return success;
        }

        // Process Commands - iterative until empty or passed maximum time to process
        // Normally, passing in infinite for max time will clear the queue completely next update
        // Can be used with finite amounts of time to process queue over time, but will not complete commands
        public bool VTick(int _nMaxMillis)
        {
            int startMillis = MyTools.TickCount();
            // Example: start 10000 with a budget of 2000 gives a deadline of 12000.
            int endMillis = (_nMaxMillis == kINFINITE) ? kINFINITE : startMillis + _nMaxMillis;

            int queueProcessingNum = m_nActiveQueue; // Store the queue that need to handler. Then change the active queue
            // Flip active queue
            m_nActiveQueue = (m_nActiveQueue + 1) % COMMANDMANAGER_NUM_QUEUES;

            // Make sure the new active queue is cleared. We always append.
            if (m_lQueues[m_nActiveQueue] != null)
            {
                // Cleared on flip; leftovers reach this buffer only through the carry-over below.
                m_lQueues[m_nActiveQueue].Clear();
            }

            if (m_lQueues[queueProcessingNum] != null)
            {
                // We are done if there isn't anything to process or if we ran out of time
                while (m_lQueues[queueProcessingNum].Count > 0)
                {
                    // Get the next command and remove it from the queue
                    HotFixBaseCommandData pCommand = m_lQueues[queueProcessingNum][0];
                    m_lQueues[queueProcessingNum].RemoveAt(0);

                    // Process all commands
                    HotFixCommandType cmdID = pCommand.VGetCommandType();

                    // Indexed directly, so a command type with no registered listener would throw
                    // here; VQueueCommand prevents that by dropping such commands.
                    IList<HotFixCommandListenerDeleagate> commandListeners = m_lCommandListeners[cmdID];
                    if (commandListeners != null)
                    {
                        // Send the command to the listeners
                        for (int loop = 0; loop < commandListeners.Count; loop++)
                        {
                            HotFixCommandListenerDeleagate handler = commandListeners[loop];
                            handler(pCommand);
                        }
                    }

                    // Update time and compare against max time allowed.
                    startMillis = MyTools.TickCount();
                    // The deadline is checked only after a whole command has run, so one slow
                    // handler can overrun the budget.
                    if (_nMaxMillis != kINFINITE && startMillis >= endMillis)
                    {
                        break;
                    }
                }

                // Check if we processed all messages
                bool success = (m_lQueues[queueProcessingNum].Count == 0);
                // If we still have messages to process, append them to the processing queue
                if (!success)
                {
                    // Leftovers are appended after anything handlers queued this tick, so they run
                    // after those newer commands.
                    while (m_lQueues[queueProcessingNum].Count > 0)
                    {
                        // Get the next command and remove it from the queue
                        HotFixBaseCommandData pCommand = m_lQueues[queueProcessingNum][0];
                        m_lQueues[queueProcessingNum].RemoveAt(0);
                        // Append to end of processing queue
                        m_lQueues[m_nActiveQueue].Add(pCommand);
                    }
                }

                // Report success or not - next time we will have more time!
                return success;
            }
            return false;
        }
        #endregion
    }
}
