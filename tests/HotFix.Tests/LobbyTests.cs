/*
 * Checks the save and the lobby built from it: rollback to Save.bak or rebuild when Save.json is
 * unreadable, the HUD values, the stage screen, the resume prompt, BGM commands, item-drop weights
 * and the skill loadout by scene and challenge. Process tests write an edited new-player save with
 * SaveDir, run the Player, split its output on each `show` and reread Save.json. In-process tests
 * go through UseData, which points the environment at a data directory, resets the engine and
 * loads and refreshes the data. Each in-process test clears what it changed afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace HotFix.Tests
{
    /// <summary>The save, the design data and the lobby: scene init and HUD, stage screen, resume, BGM, item drop, loadout.</summary>
    public class LobbyTests
    {
        /// <summary>
        /// Scene type 3 is the lobby; callers add their own waits.
        /// </summary>
        private const string Enter = "call ChangeToSceneByType 3\n";

        /// <summary>A data dir holding the new player's save, changed by edit, as strFile.</summary>
        private static string SaveDir(Action<JsonNode> edit, string strFile = "Save.json")
        {
            string strDir = PlayerRun.NewDataDir();
            JsonNode a = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Data", "NewPlayerSave.json")));
            edit(a);
            File.WriteAllText(Path.Combine(strDir, strFile), a.ToJsonString());
            return strDir;
        }

        private static JsonNode ReadSave(string strDir) => JsonNode.Parse(File.ReadAllText(Path.Combine(strDir, "Save.json")));

        /// <summary>The output cut at each `show` (item 0 is what came before the first).</summary>
        private static string[] Shows(string strOut) => strOut.Split("UIRoot\n");

        /// <summary>In-process: the save of strDir is loaded and the run data rebuilt from it.</summary>
        private static void UseData(string strDir)
        {
            Environment.SetEnvironmentVariable("HOTFIX_DATA", strDir);
            // Port 9 on the local host, as PlayerRun uses, so no real server is reached.
            Environment.SetEnvironmentVariable("HOTFIX_SERVER", "http://127.0.0.1:9");
            // The reset must come before loading, or the singletons would keep data from an
            // earlier test.
            EngineLoop.Reset();
            GameData.Instance.LoadPlayerData();
            // Rebuilds the run-time data from the save just loaded.
            GameRunTimeData.Instance.RefreshData();
        }

        private static void Rich(JsonNode a)
        {
            // Each value differs from the new player, so the HUD proves the backup was used: 12345
            // gold, hero 102, world level 2 with 50 exp.
            a["nGold"] = 12345;
            a["nSelectHeroSN"] = 102;
            a["m_aWorldSaveData"] = new JsonObject { ["nLv"] = 2, ["nExp"] = 50 };
            // A pending DLC unlock, which the lobby moves into the unlocked list.
            a["m_aDLCSceneSaveData"]["m_nNewUnLockSN"] = 201;
        }

        [Fact]
        public void LobbyRollsBackABrokenSaveShowsItsHudAndClosesTheLoadingScreen()
        {
            string strDir = SaveDir(Rich, "Save.bak");
            // Save.json is unparsable while Save.bak holds the Rich save.
            File.WriteAllText(Path.Combine(strDir, "Save.json"), "{broken");
            // The loading screen is still up at 0.8 s and gone by 2.5 s.
            string strOut = PlayerRun.Run(Enter + "wait 0.8\nshow\nwait 1.7\nshow\nquit\n", strDir);
            string[] aShow = Shows(strOut);

            Assert.Contains("MessageBox: 您的当前存档已坏，已回退到上一次的存档", strOut);
            Assert.Contains("hero_Image_touxiang sprite=Assets/Art/pgbundle/package_altas_hero/Hero.spriteatlas:hero_102", aShow[1]);
            // World level 2 has nMaxExp 200: 50 exp fill a quarter of the bar.
            Assert.Contains("hero_Slider_jingyantiao slider=0.25", aShow[1]);
            // 12345 is shown in units of 万 with one decimal: 1.2万.
            Assert.Contains("jinbi_Text_num text=\"1.2万\"", aShow[1]);
            Assert.Contains("Loading(Clone)", aShow[1]);
            Assert.DoesNotContain("Loading(Clone)", aShow[2]);
            JsonNode aDLC = ReadSave(strDir)["m_aDLCSceneSaveData"];
            // The pending SN 201 is cleared to 0 and appended to ltUnLockSN, and the result is
            // written to Save.json.
            Assert.Equal(0, (int)aDLC["m_nNewUnLockSN"]);
            Assert.Equal("[201]", aDLC["ltUnLockSN"].ToJsonString());
        }

        [Fact]
        public void LobbyRebuildsAnUnreadableSaveAsANewPlayer()
        {
            string strDir = PlayerRun.NewDataDir();
            // No Save.bak here, so there is nothing to roll back to.
            File.WriteAllText(Path.Combine(strDir, "Save.json"), "{broken");
            string[] aShow = Shows(PlayerRun.Run(Enter + "wait 0.5\nshow\nclick Btn_OK\nshow\nquit\n", strDir));

            Assert.Contains("Text_Msg text=\"您的存档已坏，已删档重建\"", aShow[1]);
            Assert.Contains("hero_Image_touxiang sprite=Assets/Art/pgbundle/package_altas_hero/Hero.spriteatlas:hero_101", aShow[1]);
            // Rebuilt new player: hero 101, 1000 gold and an exp bar at 0.1.
            Assert.Contains("hero_Slider_jingyantiao slider=0.1", aShow[1]);
            Assert.Contains("jinbi_Text_num text=\"1000\"", aShow[1]);
            // Btn_OK closes the message box; the rebuilt save is written with 1000 gold.
            Assert.DoesNotContain("MessageBoxUI", aShow[2]);
            Assert.Equal(1000, (int)ReadSave(strDir)["nGold"]);
        }

        [Fact]
        public void StageScreenShowsTheSavedLevelAndStartsTheOrdinaryScene()
        {
            string strDir = SaveDir(a => a["m_aChuangguanLv"] = new JsonObject { ["nMainLv"] = 3, ["nLv"] = 2 });
            // The stage screen is opened a second time because the back button closed it.
            string strOut = PlayerRun.Run(Enter + "wait 0.5\nclick chuangguan_Button\nshow\nclick Chuangguan_CommonBackBtn/Button\nshow\n"
                + "click chuangguan_Button\nclick Chuangguan_StartPlay\nwait 0.5\nshow\nquit\n", strDir);
            string[] aShow = Shows(strOut);

            // nMainLv 3 and nLv 2 are shown as 3阶 and 2星.
            Assert.Contains("Chuangguan_MainLv text=\"3阶\"", aShow[1]);
            Assert.Contains("Chuangguan_Lv text=\"2星\"", aShow[1]);
            Assert.DoesNotContain("LobbyChuangGuanUI", aShow[2]);
            Assert.Contains("StartGameEvent", aShow[2]);
            // StartPlay raises StartGameEvent and loads the ordinary fight scene.
            Assert.Contains("OnSceneLoaded Fight_Ordinary", aShow[2]);
            Assert.DoesNotContain("LobbyChuangGuanUI", aShow[3]);
        }

        [Fact]
        public void ResumeAsksCancelDoesNothingOkStartsTheSavedScene()
        {
            // A saved run in scene 10 makes the stage button ask to resume instead of opening the
            // stage screen.
            string strDir = SaveDir(a => a["m_aSaveRunTimeData"] = new JsonObject { ["m_nSceneSN"] = 10, ["m_nCurCopeSceneIndex"] = 3 });
            string strOut = PlayerRun.Run(Enter + "wait 0.5\nclick chuangguan_Button\nshow\nclick Btn_Cancel\nwait 0.3\nshow\n"
                + "click chuangguan_Button\nclick Btn_OK\nwait 0.5\nquit\n", strDir);
            string[] aShow = Shows(strOut);

            Assert.Contains("Text_Msg text=\"继续上次战斗\"", aShow[1]);
            Assert.DoesNotContain("LobbyChuangGuanUI", aShow[1]);
            // Cutting at the next "MessageBox:" keeps only what followed Cancel, before the second
            // click opens the prompt again.
            Assert.DoesNotContain("MessageBoxUI", aShow[2].Split("MessageBox:")[0]);
            Assert.DoesNotContain("OnSceneLoaded Fight", aShow[2].Split("MessageBox:")[0]);
            // Scene 10 of CopeScene.json.
            Assert.Contains("OnSceneLoaded Fight_Boss", aShow[2]);
        }

        [Fact]
        public void BgmFollowsTheSaveAndCmdOpenBGAndCmdOpenSoundAreHandled()
        {
            // No button sends Cmd_OpenBG / Cmd_OpenSound (the settings button has no listener): they go on the
            // hot-fix bus here, in a lobby entered with the Player's commands.
            string strDir = SaveDir(a => a["bOpenBG"] = false);
            // The save starts with BGM off.
            UseData(strDir);
            PlayerRun.StartInProcess();
            PlayerCommands.Run(Enter);
            PlayerCommands.Run("wait 0.3");
            AudioSource aBgm = GameObject.Find("BGM").GetComponent<AudioSource>();
            HotFixCommandManager aBus = HotFixSingleton<HotFixCommandManager>.Instance;

            // bOpenBG false in the save gives the lobby's BGM source volume 0.
            Assert.Equal(0f, aBgm.volume);
            // bchangeSave false turns the music on without touching the save file.
            aBus.VTriggerCommand(new Cmd_OpenBG { bOpen = true, bchangeSave = false });
            Assert.Equal(1f, aBgm.volume);
            Assert.False((bool)ReadSave(strDir)["bOpenBG"]);
            // Leaving bchangeSave unset writes bOpenBG true to the save.
            aBus.VTriggerCommand(new Cmd_OpenBG { bOpen = true });
            Assert.True((bool)ReadSave(strDir)["bOpenBG"]);
            // VTriggerCommand returns true, so the bus has a handler for Cmd_OpenSound.
            Assert.True(aBus.VTriggerCommand(new Cmd_OpenSound()));

            // Clears the scene logic and resets the engine, so this in-process lobby does not leak
            // into later tests.
            HotFixLogicManager.Instance.ChangeSceneLogic(null);
            EngineLoop.Reset();
        }

        [Fact]
        public void GetItemDropStoresFiveWeightListsFromTheDropRow()
        {
            UseData(PlayerRun.NewDataDir());
            GameRunTimeData aData = GameRunTimeData.Instance;
            List<string> ltError = new List<string>();
            // Collects the text of every error log during the call.
            Application.logMessageReceived += (c, s, t) => { if (t == LogType.Error) ltError.Add(c); };

            // Reads drop row (1, 2). The 4 is the monster count of group 1 and the last argument,
            // 0, that of group 2.
            U3DToHotFixHelp.GetItemDrop(1, 2, 10, 4, 0);
            // Row (1, 2) of ItemDrop.json: the counts of gold, skill, low and high item, moshi, then each one's group 1 and 2 values.
            int[,] aRow = { { 150, 25, 12 }, { 12, 6, 3 }, { 25, 12, 6 }, { 8, 4, 2 }, { 3, 1, 0 } };
            Assert.Equal(5, aData.m_ltSceneItemDropW.Count);
            for (int i = 0; i < 5; i++)
            {
                // A monster count of 0 counts as 5.
                float[] aExpect = { W(aRow[i, 0], 4, aRow[i, 1]), W(aRow[i, 0], 5, aRow[i, 2]), 1 };
                Assert.Equal(3, aData.m_ltSceneItemDropW[i].Count);
                for (int j = 0; j < 3; j++)
                    Assert.Equal(aExpect[j], aData.m_ltSceneItemDropW[i][j], 6);
            }
            // The zero monster count is reported once per list, five times in all.
            Assert.Equal(Enumerable.Repeat("错误的怪物数量", 5), ltError);

            List<List<float>> ltBefore = aData.m_ltSceneItemDropW;
            // A second call with row (3, 3) keeps the same list object instead of replacing it.
            U3DToHotFixHelp.GetItemDrop(3, 3, 10, 4, 4);
            Assert.Same(ltBefore, aData.m_ltSceneItemDropW);
        }

        /// <summary>
        /// A group value of 0 gives weight 0 and avoids a division by zero. That is why moshi's
        /// group 2 weight is 0.
        /// </summary>
        private static float W(int nCount, int nMonster, int nCur) => nCur == 0 ? 0 : nCount * 0.3f * (60 / 3285f) / (nMonster * nCur);

        [Fact]
        public void LoadoutTakesTheGroupThenTheSceneOverridesThenAFourSkillFactor()
        {
            UseData(PlayerRun.NewDataDir());
            HotFixLobbyUILogic_2 aLobby = new HotFixLobbyUILogic_2();
            ChallengeDataManager aChallenge = ChallengeDataManager.Instance;
            aChallenge.GetChallengeData();
            // Sets the scene type, rebuilds the selection and reads the four slot SNs, with an
            // empty slot read as 0.
            int[] Loadout(T_CopeSceneType eScene)
            {
                PublicConst.m_eCurSceneType = eScene;
                aLobby.InitSelectSkill();
                return GameRunTimeData.Instance.SelectPlayerSkill.Select(a => a?.m_nSN ?? 0).ToArray();
            }

            // The new player's group 0 fills the first two slots.
            Assert.Equal(new[] { 1001, 1002, 0, 0 }, Loadout(T_CopeSceneType.E_Ordinary));
            GameData.Instance.m_aSaveData.ltSkillGroup[0] = new List<int>();
            Assert.Equal(new[] { 0, 0, 0, 0 }, Loadout(T_CopeSceneType.E_Ordinary));
            // Switches to group index 1; the challenge and boss scenes then replace its skills.
            GameData.Instance.CurSelectSkillGroupIndxe = 1;
            Assert.Equal(new[] { 0, 0, 0, 0 }, Loadout(T_CopeSceneType.T_Tiaozhan));
            // A boss scene puts GouFeiSkillSN in slot 1 and clears the rest.
            Assert.Equal(new[] { PublicConst.GouFeiSkillSN, 0, 0, 0 }, Loadout(T_CopeSceneType.T_Boss));

            // Challenge 1's factor is of another type; challenge 3's select-skill factor lists four SNs.
            aChallenge.SetCurChallengeData(1);
            // Challenge 1's factor is not a skill selection, and these four SNs also come back
            // below for a three-SN factor, so neither replaces the selected group.
            Assert.Equal(new[] { 1003, 1004, 1005, 1006 }, Loadout(T_CopeSceneType.E_Ordinary));
            aChallenge.SetCurChallengeData(3);
            // A factor with exactly four SNs overrides even the boss scene's loadout.
            Assert.Equal(new[] { 1001, 1002, 1003, 1004 }, Loadout(T_CopeSceneType.T_Boss));
            aChallenge.m_aCurChallengeData = new ChallengeData { m_aPlus = new ChallengeFactorData { m_aFactorData = new FactorData { m_eFactorDataType = T_FactorDataType.T_SelectSkill, ltSN = { 1001, 1002, 1003 } } } };
            Assert.Equal(new[] { 1003, 1004, 1005, 1006 }, Loadout(T_CopeSceneType.E_Ordinary));
            // Clears the challenge so later tests start without one.
            aChallenge.m_aCurChallengeData = null;
        }
    }
}
