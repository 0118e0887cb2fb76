using System;
using System.Collections.Generic;

/// <summary>
/// A command of the main game's bus; its type picks the listeners.
/// </summary>
public interface IEngineCommandData
{
    CommandType VGetCommandType();
}

public delegate void CommandListenerDeleagate(IEngineCommandData cmd);

/// <summary>
/// Base of the host commands; one that does not override the type is CmdType_Unknow.
/// </summary>
public class BaseCommandData : IEngineCommandData
{
    public virtual CommandType VGetCommandType()
    {
        return CommandType.CmdType_Unknow;
    }
}

/// <summary>
/// The main game's command bus: listeners per type, commands run at once (VTriggerCommand) or queued
/// in a double buffer that VTick runs on the next tick within a time budget.
/// </summary>
public class CommandManager : Singleton<CommandManager>
{
    private Dictionary<CommandType, List<CommandListenerDeleagate>> m_mapListeners = new Dictionary<CommandType, List<CommandListenerDeleagate>>();
    private List<IEngineCommandData>[] m_aQueues = { new List<IEngineCommandData>(), new List<IEngineCommandData>() };
    private int m_nActiveQueue;

    /// <summary>
    /// Adds a listener for a type; false when it already listens to it.
    /// </summary>
    public bool VAddListener(CommandListenerDeleagate commandDelegate, CommandType type)
    {
        if (!m_mapListeners.TryGetValue(type, out var lt))
            m_mapListeners[type] = lt = new List<CommandListenerDeleagate>();
        if (lt.Contains(commandDelegate))
            return false;
        lt.Add(commandDelegate);
        return true;
    }

    public bool VRemoveListener(CommandListenerDeleagate commandDelegate, CommandType type)
    {
        return m_mapListeners.TryGetValue(type, out var lt) && lt.Remove(commandDelegate);
    }

    /// <summary>
    /// Runs the listeners at once; true only when one ran.
    /// </summary>
    public bool VTriggerCommand(IEngineCommandData pCommand)
    {
        if (!m_mapListeners.TryGetValue(pCommand.VGetCommandType(), out var lt) || lt.Count == 0)
            return false;
        foreach (CommandListenerDeleagate aListener in lt.ToArray())
            aListener(pCommand);
        return true;
    }

    /// <summary>
    /// Queues the command for the next VTick; a command whose type has no listener is dropped (false).
    /// </summary>
    public bool VQueueCommand(IEngineCommandData pCommand)
    {
        if (!m_mapListeners.TryGetValue(pCommand.VGetCommandType(), out var lt) || lt.Count == 0)
            return false;
        m_aQueues[m_nActiveQueue].Add(pCommand);
        return true;
    }

    /// <summary>
    /// Runs what was queued before this tick until nMaxMillis have passed; commands queued meanwhile wait
    /// for the next tick, and leftovers run after them. True when the queue was emptied.
    /// </summary>
    public bool VTick(int nMaxMillis)
    {
        int nEnd = Environment.TickCount + nMaxMillis;
        List<IEngineCommandData> ltRun = m_aQueues[m_nActiveQueue];
        m_nActiveQueue = 1 - m_nActiveQueue;
        while (ltRun.Count > 0)
        {
            IEngineCommandData aCmd = ltRun[0];
            ltRun.RemoveAt(0);
            VTriggerCommand(aCmd);
            if (Environment.TickCount - nEnd >= 0)
                break;
        }
        bool bDone = ltRun.Count == 0;
        m_aQueues[m_nActiveQueue].AddRange(ltRun);
        ltRun.Clear();
        return bDone;
    }
}

/// <summary>A short tip in the middle of the screen.</summary>
public class Cmd_MidTips : BaseCommandData
{
    public string str;
    public override CommandType VGetCommandType() { return CommandType.CmdType_MidTips; }
}

/// <summary>Enter a fight scene (bFightScene, strSceneName) or leave fight mode.</summary>
public class Cmd_ChangeToFightScene : BaseCommandData
{
    public bool bFightScene;
    public string strSceneName;
    public override CommandType VGetCommandType() { return CommandType.CmdType_ChangeToFightScene; }
}

/// <summary>A scene logic was entered.</summary>
public class Cmd_ChangeScene : BaseCommandData
{
    public override CommandType VGetCommandType() { return CommandType.CmdType_ChangeScene; }
}

/// <summary>Show the hero nSN that was just gained.</summary>
public class Cmd_ShowGetHero : BaseCommandData
{
    public int nSN;
    public override CommandType VGetCommandType() { return CommandType.CmdType_ShowGetHero; }
}
