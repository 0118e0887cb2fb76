/*
 * Exercises HotFixCommandManager's two dispatch paths and HotFixBase's delay timers. The listener
 * half adds handlers per command type and runs them at once through VTriggerCommand, or later
 * through VQueueCommand and a budgeted VTick; the frame half registers handlers and runs them
 * through VSendCommand or through the queue that Update drains. xUnit builds the class anew for
 * each test, so each test starts with an empty bus and an empty m_ltRun, where the handlers record
 * their runs in order.
 */
using System.Collections.Generic;
using System.Threading;
using HotFix;
using Xunit;

namespace HotFix.Tests
{
    /// <summary>The hot-fix command bus (both halves of HotFixCommandManager) and HotFixBase's delay timers.</summary>
    public class CommandBusTests
    {
        private readonly HotFixCommandManager m_aBus = new HotFixCommandManager();
        private readonly List<string> m_ltRun = new List<string>();

        private void OnA(HotFixIEngineCommandData cmd) { m_ltRun.Add("A:" + cmd.VGetCommandType()); }
        private void OnB(HotFixIEngineCommandData cmd) { m_ltRun.Add("B:" + cmd.VGetCommandType()); }

        [Fact]
        public void ListenersAreAddedOnceAndTriggerReportsWhetherOneRan()
        {
            Assert.True(m_aBus.VAddListener(OnA, HotFixCommandType.CmdType_StartGame));
            // A second add of the same handler for the same type is refused with false, so the
            // handler will not run twice.
            Assert.False(m_aBus.VAddListener(OnA, HotFixCommandType.CmdType_StartGame));
            Assert.True(m_aBus.VTriggerCommand(new Cmd_StartGame()));
            // The result tells whether a listener ran; nothing listens for OpenBG here.
            Assert.False(m_aBus.VTriggerCommand(new Cmd_OpenBG()));
            Assert.Equal(new[] { "A:CmdType_StartGame" }, m_ltRun);

            Assert.True(m_aBus.VRemoveListener(OnA, HotFixCommandType.CmdType_StartGame));
            Assert.False(m_aBus.VRemoveListener(OnA, HotFixCommandType.CmdType_StartGame));
            Assert.False(m_aBus.VTriggerCommand(new Cmd_StartGame()));
        }

        [Fact]
        public void QueuedCommandsRunOnTheNextTickAndUnheardOnesAreDropped()
        {
            // This command is queued before any listener exists and is still heard at the tick, so
            // listeners are looked up when the queue runs.
            m_aBus.VQueueCommand(new Cmd_OpenSound());
            m_aBus.VAddListener(OnA, HotFixCommandType.CmdType_OpenSound);
            m_aBus.VAddListener(cmd => { m_ltRun.Add("start"); m_aBus.VQueueCommand(new Cmd_OpenSound()); }, HotFixCommandType.CmdType_StartGame);

            m_aBus.VQueueCommand(new Cmd_StartGame());
            Assert.Empty(m_ltRun);
            m_aBus.VTick(2000);
            // The command queued by the StartGame handler waits for the next tick instead of
            // running in the same one.
            Assert.Equal(new[] { "start" }, m_ltRun);
            m_aBus.VTick(2000);
            Assert.Equal(new[] { "start", "A:CmdType_OpenSound" }, m_ltRun);
            m_aBus.VTick(2000);
            // The third tick finds nothing queued, so no command is run twice.
            Assert.Equal(2, m_ltRun.Count);
        }

        [Fact]
        public void AbortRemovesOneOrAllOfAType()
        {
            m_aBus.VAddListener(OnA, HotFixCommandType.CmdType_OpenSound);
            m_aBus.VAddListener(OnB, HotFixCommandType.CmdType_OpenBG);
            for (int i = 0; i < 3; i++)
                m_aBus.VQueueCommand(new Cmd_OpenSound());
            m_aBus.VQueueCommand(new Cmd_OpenBG());

            // With false only one queued OpenSound is removed, leaving two OpenSound and one
            // OpenBG: 3 runs.
            Assert.True(m_aBus.VAbortCommand(HotFixCommandType.CmdType_OpenSound, false));
            m_aBus.VTick(2000);
            Assert.Equal(3, m_ltRun.Count);

            m_ltRun.Clear();
            for (int i = 0; i < 3; i++)
                m_aBus.VQueueCommand(new Cmd_OpenSound());
            m_aBus.VQueueCommand(new Cmd_OpenBG());
            // With true every queued OpenSound is removed; aborting a type with none queued
            // returns false.
            Assert.True(m_aBus.VAbortCommand(HotFixCommandType.CmdType_OpenSound, true));
            Assert.False(m_aBus.VAbortCommand(HotFixCommandType.CmdType_StartGame, true));
            m_aBus.VTick(2000);
            Assert.Equal(new[] { "B:CmdType_OpenBG" }, m_ltRun);
        }

        [Fact]
        public void LeftoversPastTheBudgetRunLaterAfterWhatHandlersQueued()
        {
            m_aBus.VAddListener(cmd => { m_ltRun.Add("slow"); Thread.Sleep(30); m_aBus.VQueueCommand(new Cmd_OpenBG()); }, HotFixCommandType.CmdType_StartGame);
            m_aBus.VAddListener(OnA, HotFixCommandType.CmdType_OpenSound);
            m_aBus.VAddListener(OnB, HotFixCommandType.CmdType_OpenBG);
            m_aBus.VQueueCommand(new Cmd_StartGame());
            m_aBus.VQueueCommand(new Cmd_OpenSound());

            // The handler's 30 ms sleep exceeds the budget of 10, so the tick returns false with
            // OpenSound left over.
            Assert.False(m_aBus.VTick(10));
            Assert.Equal(new[] { "slow" }, m_ltRun);
            Assert.True(m_aBus.VTick(2000));
            // On the next tick the OpenBG queued by the handler runs before the leftover
            // OpenSound, and the tick returns true once the queue is drained.
            Assert.Equal(new[] { "slow", "B:CmdType_OpenBG", "A:CmdType_OpenSound" }, m_ltRun);
        }

        [Fact]
        public void FrameQueueHalfRunsOneHandlerPerTypeAndAtMostTenPerUpdate()
        {
            m_aBus.RegisterEventHandler(HotFixCommandType.CmdType_OpenSound, OnA);
            // Registering the same handler twice still gives one run per send.
            m_aBus.RegisterEventHandler(HotFixCommandType.CmdType_OpenSound, OnA);
            Assert.True(m_aBus.VSendCommand(new Cmd_OpenSound()));
            Assert.Single(m_ltRun);
            Assert.False(m_aBus.VSendCommand(new Cmd_OpenBG()));

            m_ltRun.Clear();
            for (int i = 0; i < 12; i++)
                m_aBus.VQueueCommand((HotFixIEngineCommandData)new Cmd_OpenSound());
            m_aBus.Update();
            Assert.Equal(10, m_ltRun.Count);
            m_aBus.Update();
            Assert.Equal(12, m_ltRun.Count);

            m_aBus.UnbundEventHandler(HotFixCommandType.CmdType_OpenSound, OnA);
            Assert.False(m_aBus.VSendCommand(new Cmd_OpenSound()));
        }

        [Fact]
        public void DelayTimersFireOnceAndNewOnesStartCountingOnTheNextTick()
        {
            HotFixBase aBase = new HotFixBase();
            // The argument 7 is passed to the callback, which adds a 0.1-second timer while timers
            // are firing.
            aBase.AddDelayTimeEvent(o => { m_ltRun.Add("first " + o); aBase.AddDelayTimeEvent(p => m_ltRun.Add("inner"), 0.1f); }, 0.2f, 7);
            aBase.Tick(0.15f);
            // The first tick after a timer is added is not counted, so 0.15 + 0.15 counts only
            // 0.15 against 0.2; the next 0.1 brings it to 0.25 and the timer fires.
            aBase.Tick(0.15f);
            Assert.Empty(m_ltRun);
            aBase.Tick(0.1f);
            Assert.Equal(new[] { "first 7" }, m_ltRun);
            // The inner timer likewise skips the first 0.05 tick after it was added, counts the
            // next 0.05 and fires on the 5-second tick; the first timer does not fire again.
            aBase.Tick(0.05f);
            Assert.Equal(new[] { "first 7" }, m_ltRun);
            aBase.Tick(0.05f);
            aBase.Tick(5f);
            Assert.Equal(new[] { "first 7", "inner" }, m_ltRun);
        }

        [Fact]
        public void DelayTimersCanBeRemovedByNameOrAll()
        {
            HotFixBase aBase = new HotFixBase();
            System.Action<object> aFun = o => m_ltRun.Add("x");
            aBase.AddDelayTimeEvent(aFun, 0.1f);
            // A timer is named by its callback's ToString, and removal works both before the
            // timer's first tick and, below, after it.
            aBase.DelOneDelayTimeEvent(aFun.ToString());
            aBase.AddDelayTimeEvent(aFun, 0.1f);
            aBase.Tick(0f);
            aBase.DelOneDelayTimeEvent(aFun.ToString());
            aBase.Tick(1f);
            Assert.Empty(m_ltRun);

            aBase.AddDelayTimeEvent(aFun, 0.1f);
            aBase.Tick(0f);
            aBase.AddDelayTimeEvent(aFun, 0.1f);
            // DelAllDelayTimeEvent removes both the timer already counting and the one just added;
            // otherwise the two 1-second ticks would fire both.
            aBase.DelAllDelayTimeEvent();
            aBase.Tick(1f);
            aBase.Tick(1f);
            Assert.Empty(m_ltRun);
        }
    }
}
