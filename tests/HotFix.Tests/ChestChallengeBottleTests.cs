using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Row = (DesignTalentData aTalent, int nStep, int nHero, bool bUp);

namespace HotFix.Tests
{
    /// <summary>The lobby's chest, challenges and drifting bottles (issue 8).</summary>
    public class ChestChallengeBottleTests
    {
        /// <summary>
        /// Every end-to-end script starts with this: a wait, a switch to scene type 3, which these
        /// tests treat as the lobby, and another wait before the clicks that follow.
        /// </summary>
        private const string Lobby = "wait 1\ncall ChangeToSceneByType 3\nwait 1\n";
        private static GameRunTimeData Run => GameRunTimeData.Instance;

        /// <summary>A data folder holding the new player's save with one edit.</summary>
        private static string DirWithSave(string strFrom, string strTo)
        {
            string strDir = PlayerRun.NewDataDir();
            string strSave = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/Data/NewPlayerSave.json"));
            // Replace leaves the text unchanged when strFrom is absent, so this check fails the
            // test when the save no longer holds the snippet, instead of running on an unedited
            // save.
            Assert.Contains(strFrom, strSave);
            File.WriteAllText(Path.Combine(strDir, "Save.json"), strSave.Replace(strFrom, strTo));
            return strDir;
        }

        private static SaveData ReadSave(string strDir) => JsonMapper.ToObject<SaveData>(File.ReadAllText(Path.Combine(strDir, "Save.json")));

        /// <summary>In-process: the new player's save in a new data folder.</summary>
        private static SaveData NewSave()
        {
            // The data folder is chosen before the engine reset and the load so that
            // LoadPlayerData reads the new folder; RefreshData then runs after the load, as these
            // tests do after every save change.
            Environment.SetEnvironmentVariable("HOTFIX_DATA", PlayerRun.NewDataDir());
            EngineLoop.Reset();
            GameData.Instance.LoadPlayerData();
            Run.RefreshData();
            return GameData.Instance.m_aSaveData;
        }

        /// <summary>
        /// These helpers map labels read from the UI back to design data; First throws when no row
        /// has the name, which fails the test at the lookup.
        /// </summary>
        private static DesignTalentData Talent(string strName) => Run.GetLtDesignDataBaseByType(T_DesignData.T_DD_TalentData).Values.Cast<DesignTalentData>().First(a => a.strShowName == strName);
        private static int Hero(string strName) => Run.m_aAllHeroData.Values.First(a => a.m_strItemName == strName).m_nSN;
        /// <summary>
        /// An item with no entry in the save counts as 0, so a count can be compared before the
        /// item is first gained.
        /// </summary>
        private static int Item(SaveData a, int nSN) => a.m_ltItemSaveData.Find(b => b.nSN == nSN)?.nNum ?? 0;
        /// <summary>
        /// The bottle design row's nTime, which the bottle tests compare with the hours on a timer
        /// and with the hours_N markers.
        /// </summary>
        private static int Hours(int nBottle) => Run.GetDesignDataBaseBySN<DesignDriftingBottleData>(T_DesignData.eDriftingBottleData, nBottle).nTime;

        [Fact]
        public void ChestRollsTenShowsThemSavesAndCloses()
        {
            string strDir = PlayerRun.NewDataDir();
            // Chunk 1 is the chest window just after opening; chunk 2 is the tree after its Button
            // was clicked.
            string[] aShow = PlayerRun.Run(Lobby + "click kaibao_Button\nshow\nclick Button\nshow\nquit\n", strDir).Split("UIRoot\n");
            // Each talent row yields the skill name, talent name and step as groups 1 to 3; group
            // 4 matches only when an Image line follows, which the test reads as the up mark.
            var ltTalent = Regex.Matches(aShow[1], "BXTianfu\\(Clone\\)\n +Text text=\"(.+)\"\n +Text \\(1\\) text=\"(.+)\"\n +Text \\(2\\) text=\"(\\d+)\"(\n +Image(?=\n))?").ToList();
            var ltHero = Regex.Matches(aShow[1], "BXHero\\(Clone\\)\n +Text text=\"(.+)\"").Select(m => Hero(m.Groups[1].Value)).ToList();
            Assert.Equal(10, ltTalent.Count + ltHero.Count);
            // The caption is expected to depend only on whether any talent row carries the up
            // mark.
            Assert.Matches("Button button\n +Text text=\"" + (ltTalent.Any(m => m.Groups[4].Success) ? "一键替换" : "确定") + "\"", aShow[1]);

            SaveData aSave = ReadSave(strDir);
            // Only marked rows are looked for in the save: the skill named by the row's first text
            // must hold that talent at that step.
            Assert.All(ltTalent.Where(m => m.Groups[4].Success), m => Assert.Contains(aSave.ltUnLoackSkillLv.Find(a => Run.GetSkillDataBySN(a.nSN).m_strSkillName == m.Groups[1].Value).ltTalent,
                a => a.nTalentSN == Talent(m.Groups[2].Value).m_nSN && a.nStep == int.Parse(m.Groups[3].Value)));
            Assert.All(ltHero, n => Assert.Contains(aSave.ltHero, a => a.nSN == n));
            Assert.DoesNotContain("BaoXiangUI", aShow[2]);
        }

        [Fact]
        public void ChallengesListRowsAskForMissingSkillsAndClose()
        {
            // Chunks: 1 is the open list, 2 is after the back button, 3 is after reopening the
            // list and clicking the first challenge.
            string strOut = PlayerRun.Run(Lobby + "click tiaozhan_Button\nshow\nclick CommonBackBtn/Button\nshow\nclick tiaozhan_Button\nclick Challenge_ChallengeItem\nshow\nquit\n");
            string[] aShow = strOut.Split("UIRoot\n");
            var lt = Regex.Matches(aShow[1], "Challenge_ChallengeItem\\(Clone\\) button\n +Text text=\"(.+)\"(\n +Image)?\n +Text \\(1\\) text=\"(.+)\"").ToList();
            Assert.Equal(new[] { "1", "2", "3", "4" }, lt.Select(m => m.Groups[3].Value));
            // Only the second row has the Image line; the new player's save lists challenge 2 in
            // ltChallengeFinish, as the next test's edit shows.
            Assert.Equal(new[] { false, true, false, false }, lt.Select(m => m.Groups[2].Success));
            Assert.Equal("正向：装配雷击时伤害提升负向：敌人生命提升达成条件：存活10波", lt[0].Groups[1].Value);
            Assert.Equal("正向：金币掉落提升负向：无达成条件：通关补偿关", lt[1].Groups[1].Value);
            Assert.DoesNotContain("ChallengeUI", aShow[2]);
            // Clicking challenge 1 without its skill equipped is expected to log this message box
            // and leave the list closed with the message box window open.
            Assert.Contains("MessageBox: 勇士！你尚未装配上\"【雷击】\"，请装配上再来挑战！", strOut);
            Assert.DoesNotContain("ChallengeUI", aShow[3]);
            Assert.Contains("MessageBoxUI", aShow[3]);
        }

        [Fact]
        public void ChallengeClickPaysAFinishedOneOrStartsTheSceneOfItsCondition()
        {
            const string Click = Lobby + "click tiaozhan_Button\nclick Challenge_ChallengeItem\nwait 0.3\nshow\nquit\n";
            // With challenge 1 marked finished as well, the click is expected to pay it: 1000 +
            // 300 gold, challenge 1 in ltChallengeReward, no fight scene and the list closed.
            string strDir = DirWithSave("\"ltChallengeFinish\": [2]", "\"ltChallengeFinish\": [1, 2]");
            string strOut = PlayerRun.Run(Click, strDir);
            SaveData aSave = ReadSave(strDir);
            Assert.Equal(1000 + 300, aSave.nGold);
            Assert.Equal(new[] { 1 }, aSave.ltChallengeReward);
            Assert.DoesNotContain("OnSceneLoaded Fight", strOut);
            Assert.DoesNotContain("ChallengeUI", strOut.Split("UIRoot\n")[1]);

            // In the second case the first entry of the save array that starts with [1001, 1002,
            // 0, 0] becomes 1005; challenge 1 is still unfinished, and the click is now expected
            // to load Fight_Ordinary with no message box.
            strOut = PlayerRun.Run(Click, DirWithSave("[[1001, 1002, 0, 0]", "[[1005, 1002, 0, 0]"));
            Assert.Contains("OnSceneLoaded Fight_Ordinary", strOut);
            Assert.DoesNotContain("MessageBox", strOut);
        }

        [Fact]
        public void BottlesToppedUpWaitAtSeaAndPayAshore()
        {
            string strDir = PlayerRun.NewDataDir();
            // The script clicks a bottle still at sea, then the one on the beach, then shows the
            // tree before and after a one-second wait, so the reward that comes about half a
            // second later falls between chunks 2 and 3.
            string strOut = PlayerRun.Run(Lobby + "click piaoliuping_Button\nshow\nclick UI_HotFix_DriftingBottle/DriftingBottle/Image\nclick Btn_OK\n"
                + "click Beach_Group/DriftingBottle/Image\nshow\nwait 1\nshow\nclick Btn_OK\nclick DriftingBottle_ButtonBack\nshow\nquit\n", strDir);
            string[] aShow = strOut.Split("UIRoot\n");
            Assert.Matches("Beach_Group\n +DriftingBottle\\(Clone\\)\n +Image button sprite=\\S+:bottle_4\n +hours_1", aShow[1]);
            var lt = Regex.Matches(aShow[1], "sprite=\\S+:bottle_(\\d)\n +Text text=\"(\\d+)小时(\\d+)分(\\d+)秒\"").ToList();
            Assert.Equal(3, lt.Count);
            // Each timer at sea shows one hour less than its bottle's nTime: a 2-hour bottle reads
            // 1 hour and some minutes.
            Assert.All(lt, m => Assert.Equal(Hours(int.Parse(m.Groups[1].Value)) - 1, int.Parse(m.Groups[2].Value)));
            Assert.Contains("MessageBox: 心急吃不了热豆腐哦兄嘚~", aShow[1]);
            Assert.DoesNotContain("MessageBoxUI", aShow[2]);
            Assert.Contains("MessageBox: 你获得了奖励！", aShow[2]);
            // By chunk 3 the reward window is open, the beach is empty (hours_1 follows
            // Beach_Group directly) and four timers run at sea.
            Assert.Contains("Text_Msg text=\"你获得了奖励！", aShow[3]);
            Assert.Matches("Beach_Group\n +hours_1", aShow[3]);
            Assert.Equal(4, Regex.Matches(aShow[3], "小时").Count);
            Assert.DoesNotContain("UI_HotFix_DriftingBottle", aShow[4]);

            SaveData aSave = ReadSave(strDir);
            // The save ends with 100 more gold, one more of item 7030101 and bottles 2 to 5:
            // bottle 1 was collected and a fifth one added.
            Assert.Equal(1000 + 100, aSave.nGold);
            Assert.Equal(12 + 1, Item(aSave, 7030101));
            Assert.Equal(new[] { 2, 3, 4, 5 }, aSave.m_ltDriftingBottleSaveData.Select(a => a.m_nOnlySn));
        }

        /// <summary>
        /// Caption of the chest's Text after the last OpenChest call, read by the test below.
        /// </summary>
        private static string m_strCaption;

        /// <summary>Opens the chest with these weights; its rows: talent (null for a hero), step, hero, up mark.</summary>
        private static List<Row> OpenChest(params int[] aW)
        {
            // In the test below the five weights pick a white, green, blue or purple talent, or a
            // hero; (1, 0, 0, 1, 0) allows only white and purple rolls.
            Run.m_aConfigData.m_aBaoXiangW.ltBaoXiangW = aW.ToList();
            // The logic gets a bare Text and an empty Content transform instead of its view, and
            // OnUIOpen fills m_Content with one child per roll.
            HotFixBaoxiangUILogic ui = new HotFixBaoxiangUILogic { m_Text = new GameObject("T").AddComponent<Text>(), m_Content = new GameObject("C").transform };
            ui.OnUIOpen();
            m_strCaption = ui.m_Text.text;
            // A hero row is read by the name in Text; a talent row is read by its name in Text
            // (1), its step in Text (2) and an up mark that is the Image child's activeSelf.
            return ui.m_Content.Cast<Transform>().Select(t => t.name.StartsWith("BXHero")
                ? ((DesignTalentData)null, 0, Hero(t.Find("Text").GetComponent<Text>().text), false)
                : (Talent(t.Find("Text (1)").GetComponent<Text>().text), int.Parse(t.Find("Text (2)").GetComponent<Text>().text), 0, t.Find("Image").gameObject.activeSelf)).ToList();
        }

        [Fact]
        public void ChestKeepsTheBetterRollAndTurnsTheRestIntoDust()
        {
            SaveData aSave = NewSave();
            aSave.ltUnLoackSkillLv.RemoveAll(a => a.nSN != 1004); // talents 2005..2008: one type, four qualities
            Run.RefreshData();
            // The talent slot of the one remaining skill, emptied so the first chest meets an
            // empty slot.
            List<SubTalentData> ltHeld = aSave.ltUnLoackSkillLv[0].ltTalent;
            ltHeld.Clear();
            // The weight list is shared game state, so it is kept here and put back in finally.
            List<int> ltW = Run.m_aConfigData.m_aBaoXiangW.ltBaoXiangW;
            // The first roll of the best quality, then step, is kept and marked up, the others are dust; returns the dust beyond theirs.
            int BestIsKept(List<Row> lt)
            {
                // Quality outweighs step: with quality white 0 to purple 3, purple step 1 ranks
                // 301 and beats white step 3 at 3.
                Func<Row, int> Rank = a => (int)a.aTalent.eQuality * 100 + a.nStep;
                // FindIndex takes the first of equally ranked rows, so a tie goes to the earliest
                // roll.
                int nBest = lt.FindIndex(a => Rank(a) == lt.Max(Rank));
                Assert.Equal(new[] { nBest }, lt.Select((a, i) => a.bUp ? i : -1).Where(i => i >= 0));
                Assert.Equal(new[] { (lt[nBest].aTalent.m_nSN, lt[nBest].nStep) }, ltHeld.Select(a => (a.nTalentSN, a.nStep)));
                // Total dust minus the dust of the unmarked rolls is what came from elsewhere,
                // such as a held talent that was replaced.
                return aSave.nTalentDust - lt.Where(a => !a.bUp).Sum(a => 10 * ((int)a.aTalent.eQuality + 1));
            }
            try
            {
                // An empty slot takes the best roll; the rest is dust (white 10, purple 40).
                var lt = OpenChest(1, 0, 0, 1, 0);
                Assert.Equal(0, BestIsKept(lt));
                Assert.Equal("一键替换", m_strCaption);

                // A better roll replaces the white talent held, which becomes dust too (green 20, blue 30).
                ltHeld[0] = new SubTalentData { nTalentSN = 2005 };
                aSave.nTalentDust = 0;
                lt = OpenChest(0, 1, 1, 0, 0);
                // The replaced white talent 2005 accounts for the 10 extra dust.
                Assert.Equal(10, BestIsKept(lt));

                // Rolls no better than the talent held (same quality, no larger step) are all dust.
                ltHeld[0] = new SubTalentData { nTalentSN = 2006, nStep = 4 }; // the top step of 1..3 by 0.5
                aSave.nTalentDust = 0;
                lt = OpenChest(0, 1, 0, 0, 0);
                Assert.DoesNotContain(lt, a => a.bUp);
                // Ten green rolls at 20 dust each give 200, and the held talent stays.
                Assert.Equal(200, aSave.nTalentDust);
                Assert.Equal("确定", m_strCaption);

                // A hero roll adds the hero, or its change item when it is owned.
                Func<int> Shards = () => Run.m_aAllHeroData.Values.Sum(a => Item(aSave, a.aChangeItem.m_nKey));
                int nShards = Shards(), nOwned = aSave.ltHero.Count;
                lt = OpenChest(0, 0, 0, 0, 1);
                Assert.Equal(10, lt.Count(a => a.nHero > 0));
                Assert.All(lt, a => Assert.Contains(aSave.ltHero, b => b.nSN == a.nHero));
                // Example: if 3 of the 10 rolls added new heroes, the other 7 were already owned
                // and add 5 × 7 = 35 shards.
                Assert.Equal(nShards + 5 * (10 - (aSave.ltHero.Count - nOwned)), Shards()); // each change item is 5 shards
            }
            finally
            {
                Run.m_aConfigData.m_aBaoXiangW.ltBaoXiangW = ltW;
            }
        }

        /// <summary>The bottle window on its own view, without the UI root.</summary>
        private class BottleWindow : HotFixDriftingBottleUILogic
        {
            public Transform Root => m_aUIObj.transform;
            public BottleWindow()
            {
                // Loading the prefab directly and running the load-complete setup builds the
                // window without going through the UI manager.
                m_aUIObj = Singleton<ResouceLoadManager>.Instance.LoadObj("Assets/Art/pgbundle/UI/package_hotfix_driftingbottleui/UI_HotFix_DriftingBottle.prefab");
                InitLoadSucceeObj();
            }
        }

        [Fact]
        public void BottlesArePickedByTheThresholdsAndPlacedByTheirTimeLeft()
        {
            SaveData aSave = NewSave(); // one bottle ashore
            // A bottle due in 1.5 hours, which the later checks find second in the save's bottle
            // list, after the one ashore.
            GameData.Instance.AddDriftingBottleItem(90, 4, DateTime.Now.AddHours(1.5));
            List<double> ltX = new List<double>();
            // Each value logged with an x:: prefix is taken as one random draw made by
            // InitDriftingBottle, in the order of the bottles it adds.
            Application.LogCallback aLog = (c, s, t) => { if (c.StartsWith("x::")) ltX.Add(double.Parse(c.TrimStart('x', ':'))); };
            Application.logMessageReceived += aLog;
            try
            {
                BottleWindow w = new BottleWindow();
                for (int i = 0; i < 5; i++)
                {
                    // Each round keeps the two first bottles and drops those the previous round
                    // added.
                    aSave.m_ltDriftingBottleSaveData.RemoveRange(2, aSave.m_ltDriftingBottleSaveData.Count - 2);
                    ltX.Clear();
                    w.InitDriftingBottle();
                    // Above 0.95 gives bottle 1, above 0.8 bottle 2, above 0.5 bottle 3, otherwise
                    // bottle 4; a draw of 0.9 gives bottle 2.
                    Assert.Equal(ltX.Select(x => x > 0.95 ? 1 : x > 0.8 ? 2 : x > 0.5 ? 3 : 4), aSave.m_ltDriftingBottleSaveData.Skip(2).Select(a => a.m_nItemSN));
                }
                EngineLoop.Step(0f);
                Assert.Equal(1, w.Root.Find("Beach_Group").childCount);
                List<Transform> ltView = w.Root.Cast<Transform>().Where(t => t.name.StartsWith("DriftingBottle(")).ToList();
                // The bottles at sea are the 1.5-hour one plus the two from the last round;
                // ltView[0] is the 1.5-hour one, midway between the 1- and 2-hour markers.
                Assert.Equal(3, ltView.Count);
                Vector3 vMid = (w.Root.Find("hours_1").position + w.Root.Find("hours_2").position) / 2;
                Assert.True(Vector3.Distance(vMid, ltView[0].position) < 1);
                // The scale is 0.4 / 1.5 / hours + 0.4: about 0.578 for 1.5 hours and 0.667 for 1
                // hour.
                Assert.Equal(0.4f / 1.5f / 1.5f + 0.4f, ltView[0].Find("Image").localScale.x, 0.005);
                for (int j = 1; j < 3; j++)
                {
                    // Views 1 and 2 follow save entries 2 and 3 and sit on the hours_N marker for
                    // their bottle's nTime.
                    int nTime = Hours(aSave.m_ltDriftingBottleSaveData[1 + j].m_nItemSN);
                    Assert.True(Vector3.Distance(w.Root.Find("hours_" + nTime).position, ltView[j].position) < 1);
                    Assert.Equal(Math.Min(1f, 0.4f / 1.5f / nTime + 0.4f), ltView[j].Find("Image").localScale.x, 0.005);
                }
            }
            finally
            {
                Application.logMessageReceived -= aLog;
            }
        }

        [Fact]
        public void BottleRewardIsTheSavedBottlesHalfASecondLaterOrEmpty()
        {
            NewSave(); // bottle 1 is the 1-hour bottle (SN 4)
            HotFixClientToNet aNet = new HotFixClientToNet();
            HotFixCommandManager aBus = HotFixCommandManager.Instance;
            List<Cmd_RequestDriftingBottleRewardTest> lt = new List<Cmd_RequestDriftingBottleRewardTest>();
            HotFixCommandListenerDeleagate aOn = c => lt.Add((Cmd_RequestDriftingBottleRewardTest)c);
            aNet.AddListener();
            aBus.VAddListener(aOn, HotFixCommandType.CmdType_RequestDriftingBottle);
            try
            {
                aBus.VTriggerCommand(new Cmd_GetDriftingBottleRewardTest { uniqueID = 1 });
                aBus.VTriggerCommand(new Cmd_GetDriftingBottleRewardTest { uniqueID = 99 });
                // Ticks of 0 and 0.45 seconds stay short of the half-second delay, so no reply has
                // come even after the bus runs its queue; the next 0.1 seconds passes it.
                aNet.Tick(0f);
                aNet.Tick(0.45f);
                aBus.VTick(2000);
                Assert.Empty(lt);
                aNet.Tick(0.1f);
                aBus.VTick(2000);
                Assert.Equal(new[] { 1, 99 }, lt.Select(a => a.uniqueID));
                // Bottle 1 pays 100 of item 7020001 and one of 7030101; the unknown ID 99 still
                // gets a reply, with no rewards.
                Assert.Equal(new[] { "7020001:100", "7030101:1" }, lt[0].lttRe.Select(a => a.m_nKey + ":" + a.m_nValue));
                Assert.Empty(lt[1].lttRe);
            }
            finally
            {
                // The bus is the shared instance, so both listeners are removed even when an
                // assertion fails.
                aBus.VRemoveListener(aOn, HotFixCommandType.CmdType_RequestDriftingBottle);
                aNet.RemoveListener();
            }
        }
    }
}
