/*
 * Drives the hero screen end to end through the Player process. Each run starts from the
 * new-player save, sometimes with text replacements, and scripts lobby entry, the hero button and
 * clicks. The tests then check the tree printed by each `show` and the Save.json the run left
 * behind. Cell and Texts cut single roster cells and text values out of one printed tree with
 * regular expressions. Two tests run in process instead: one calls the private roster sort through
 * reflection, the other points HOTFIX_DATA at a fresh directory and resets the engine before
 * building attribute rows from a prefab.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using HotFix;
using UnityEngine;
using Xunit;

namespace HotFix.Tests
{
    /// <summary>The hero screen (lobby hero_Button): roster, right panel, field, upgrade, story.</summary>
    public class HeroTests
    {
        /// <summary>
        /// Sprite prefix of a hero icon inside the hero atlas; the hero's SN follows it, so a regex
        /// can capture the SN right after it.
        /// </summary>
        private const string Icon = "Hero.spriteatlas:hero_";

        /// <summary>A data dir whose save is the new player's with the replacements made.</summary>
        private static string Save(params string[] aEdits)
        {
            // A new uniquely named temp directory per call, so no two runs share a save.
            string strDir = PlayerRun.NewDataDir();
            string str = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Data", "NewPlayerSave.json"));
            // aEdits is read as pairs: even index is the text to find, the next one its
            // replacement; an odd count makes aEdits[i + 1] throw IndexOutOfRangeException.
            for (int i = 0; i < aEdits.Length; i += 2)
            {
                // A search text missing from the new-player save fails the test here instead of
                // writing an unchanged save; Replace then changes every occurrence, not just the
                // first.
                Assert.Contains(aEdits[i], str);
                str = str.Replace(aEdits[i], aEdits[i + 1]);
            }
            // The Player is given this directory as HOTFIX_DATA and reads and writes Save.json
            // there, which is also what ReadSave parses afterwards.
            File.WriteAllText(Path.Combine(strDir, "Save.json"), str);
            return strDir;
        }

        /// <summary>
        /// Adds hero 103 at level 3 ahead of the existing level-1 entry of 101, so the save owns
        /// 101 and 103 while 102 and 104 stay unowned.
        /// </summary>
        private static string With103Lv3() => Save("{\"nSN\": 101, \"nLv\": 1}", "{\"nSN\": 103, \"nLv\": 3}, {\"nSN\": 101, \"nLv\": 1}");

        /// <summary>Opens the hero screen, runs the commands; returns what each `show` printed.</summary>
        private static string[] Run(string strDir, string strCommands)
        {
            // Scene type 3 is the lobby; the waits let each step settle before the next command.
            // Caller commands must each end in a newline, because "quit" is appended right after
            // them.
            string strOut = PlayerRun.Run("wait 1\ncall ChangeToSceneByType 3\nwait 1\nclick hero_Button\n" + strCommands + "quit\n", strDir);
            // The callback name contains "Error", so it is removed first; any other "Error" in the
            // output fails the run.
            Assert.DoesNotContain("Error", strOut.Replace("OnRequestErrorCallBack", ""));
            // Each `show` prints a tree beginning with "UIRoot\n". Element 0 is everything printed
            // before the first show, so the n-th show is element n.
            return strOut.Split("UIRoot\n");
        }

        private static JsonElement ReadSave(string strDir) => JsonDocument.Parse(File.ReadAllText(Path.Combine(strDir, "Save.json"))).RootElement;

        /// <summary>
        /// Count held of item 7030101. With the new player it is 12, matching the "12/10" of hero
        /// 101's cell; First throws if the item is absent.
        /// </summary>
        private static int Shards(JsonElement aSave) => aSave.GetProperty("m_ltItemSaveData").EnumerateArray().First(a => a.GetProperty("nSN").GetInt32() == 7030101).GetProperty("nNum").GetInt32();

        /// <summary>
        /// The cell's own line plus every following line indented at least 12 spaces, its children.
        /// An empty padding cell yields only "Hero_Item_n\n".
        /// </summary>
        private static string Cell(string strShow, int nIdx) => Regex.Match(strShow, $"Hero_Item_{nIdx}\n( {{12}}.*\n)*").Value;

        /// <summary>
        /// strName is pasted into the pattern as-is; the values come back in printed order.
        /// </summary>
        private static string[] Texts(string strShow, string strName) => Regex.Matches(strShow, strName + " text=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void OpenShowsGoldOwnedHeroesFirstPaddingAndTheFirstHeroesPanel()
        {
            string strShow = Run(With103Lv3(), "show\n")[1];
            Assert.Contains("JinBi_Num text=\"1000\"", strShow);
            // Captured SNs give the roster order: owned 101 and 103 first, then unowned 102 and
            // 104, each group by ascending SN.
            Assert.Equal(new[] { "101", "103", "102", "104" }, Regex.Matches(strShow, "Hero_Icon button sprite=.*" + Icon + @"(\d+)").Select(m => m.Groups[1].Value));
            Assert.Equal("Hero_Item_4\n", Cell(strShow, 4));
            Assert.Equal("Hero_Item_5\n", Cell(strShow, 5));
            // Hero 101 holds 12 shards against a cost of 10: the slider reads 1, not 1.2, and the
            // can-upgrade icon appears.
            Assert.Contains("Hero_Lv text=\"1\"\n            Hero_Slider slider=1\n            Hero_Slider_Num text=\"12/10\"\n            Hero_CanUpIcon", Cell(strShow, 0));
            // Hero 103 at level 3 has 0 shards of 40, so no icon.
            Assert.Contains("Hero_Lv text=\"3\"\n            Hero_Slider slider=0\n            Hero_Slider_Num text=\"0/40\"\n", Cell(strShow, 1));
            Assert.DoesNotContain("Hero_CanUpIcon", Cell(strShow, 1));
            Assert.DoesNotContain("color=", Cell(strShow, 0) + Cell(strShow, 1));
            // An unowned hero's icon is tinted black and its cell has no level line.
            Assert.Contains("hero_102 color=RGBA(0.000, 0.000, 0.000", Cell(strShow, 2));
            Assert.DoesNotContain("Hero_Lv", Cell(strShow, 2));
            // With nothing clicked, the panel shows the first roster hero, 101.
            Assert.Contains("Right_Hero_Name text=\"战士\"", strShow);
            Assert.Equal(new[] { "生命", "攻击", "暴击", "暴伤", "攻速", "移速", "能量", "回能" }, Texts(strShow, "Details_Name"));
            // Crit, crit damage, attack speed and energy regen print as percentages; the other
            // four print as plain numbers.
            Assert.Equal(new[] { "600", "50", "25%", "50%", "100%", "5", "100", "12.5%" }, Texts(strShow, "Details_Value"));
            Assert.Equal(new[] { "生命+100" }, Texts(strShow, "Talent_GameObject_Name"));
            Assert.Contains("NextLevel_Name text=\"下一级 攻击\"\n      NextLevel_Value text=\"+10\"", strShow);
        }

        [Fact]
        public void ClickingAnOwnedHeroSelectsItAndAnUnownedOneDoesNothing()
        {
            // Shows 1 and 2 follow the clicks on the unowned cell 2 (hero 102) and the owned cell
            // 1 (hero 103).
            string[] aShows = Run(With103Lv3(), "click Hero_Item_2/Hero_Icon\nshow\nclick Hero_Item_1/Hero_Icon\nshow\n");
            Assert.DoesNotContain("Hero_GroupBtn", aShows[1]);
            // Clicking an unowned hero leaves the selection at index 0, adds no button group, and
            // keeps hero 101's panel.
            Assert.Contains("LoopScroll scroll=0", aShows[1]);
            Assert.Contains("Right_Hero_Name text=\"战士\"", aShows[1]);

            string strShow = aShows[2];
            Assert.Contains("LoopScroll scroll=1", strShow);
            // Selecting cell 1 moves the scroll to index 1 and opens that cell's buttons. The
            // level-up cost shown for level 3 is 800 gold.
            Assert.Contains("Hero_GroupBtn\n              GroupBtn_ShangZhen text=\"上阵\" button\n              GroupBtn_ShengJi text=\"升级\" button\n                ShengJi_LvUpNeedGoldNum text=\"800\"", Cell(strShow, 1));
            // Only the selected cell carries a button group.
            Assert.Single(Regex.Matches(strShow, "Hero_GroupBtn"));
            Assert.Contains("Right_Hero_Name text=\"法师\"", strShow);
            // These level-3 values of 103 already include its talent bonuses; the last test traces
            // 430 and 78 talent by talent.
            Assert.Equal(new[] { "430", "78", "12.5%", "125%", "75%", "5", "150", "37.5%" }, Texts(strShow, "Details_Value"));
            Assert.Equal(new[] { "爆伤+50%", "生命+80，攻击+8" }, Texts(strShow, "Talent_GameObject_Name"));
        }

        [Fact]
        public void FieldingSavesTheHeroDisablesTheButtonAndTheLobbyShowsIt()
        {
            string strDir = With103Lv3();
            string[] aShows = Run(strDir, "click Hero_Item_0/Hero_Icon\nshow\nclick Hero_Item_1/Hero_Icon\nclick GroupBtn_ShangZhen\nshow\nclick Top_Back\nshow\n");
            // Hero 101, already fielded in the new-player save, opens with its field button
            // disabled.
            Assert.Contains("GroupBtn_ShangZhen text=\"上阵\" button(disabled)", Cell(aShows[1], 0));
            Assert.Contains("GroupBtn_ShangZhen text=\"上阵\" button(disabled)", Cell(aShows[2], 1));
            // After fielding 103 and going back, the saved selection is 103 and the lobby portrait
            // uses the same SN.
            Assert.Equal(103, ReadSave(strDir).GetProperty("nSelectHeroSN").GetInt32());
            Assert.DoesNotContain("UI_HotFix_Hero", aShows[3]);
            Assert.Contains("hero_Image_touxiang sprite=Assets/Art/pgbundle/package_altas_hero/" + Icon + "103", aShows[3]);
            Assert.Contains("jinbi_Text_num text=\"1000\"", aShows[3]);
        }

        [Fact]
        public void UpgradeSpendsAndRebuildsThenShortOfShardsChangesNothing()
        {
            string strDir = PlayerRun.NewDataDir();
            // Btn_OK closes each message box. The hero is clicked again before every second
            // upgrade because the rebuild removes the button group (checked below).
            string[] aShows = Run(strDir, "click Hero_Item_0/Hero_Icon\nclick GroupBtn_ShengJi\nshow\nclick Btn_OK\nclick Hero_Item_0/Hero_Icon\nclick GroupBtn_ShengJi\nshow\nclick Btn_OK\nclick Top_Back\nshow\n");
            Assert.Contains("Text_Msg text=\"努力总算是有所收获，向你表示祝贺！\\n并且这边已扣除您10块碎片和100块钱\\n祝您生活愉快!\"", aShows[1]);
            // Worked: 12 shards − 10 = 2 left. Level 2 needs 20, so the slider is 2/20 = 0.1. Gold
            // goes 1000 − 100 = 900.
            Assert.Contains("Hero_Lv text=\"2\"\n            Hero_Slider slider=0.1\n            Hero_Slider_Num text=\"2/20\"\n", Cell(aShows[1], 0));
            Assert.DoesNotContain("Hero_GroupBtn", aShows[1]);
            // Level 2 reaches a second talent, and its +10 attack lifts the attack value from 50
            // to 60.
            Assert.Equal(new[] { "生命+100", "攻击+10" }, Texts(aShows[1], "Talent_GameObject_Name"));
            Assert.Equal("60", Texts(aShows[1], "Details_Value")[1]);

            // The second attempt needs 20 shards and 200 gold but only 2 shards are held, so
            // nothing changes: level stays 2, gold 900, shards 2.
            Assert.Contains("Text_Msg text=\"你仔细瞧瞧是碎片不够还是钱不够？\\n需要20个碎片，200块钱，再去攒攒？\"", aShows[2]);
            Assert.Contains("Hero_Lv text=\"2\"", Cell(aShows[2], 0));
            JsonElement aSave = ReadSave(strDir);
            Assert.Equal(2, aSave.GetProperty("ltHero")[0].GetProperty("nLv").GetInt32());
            Assert.Equal(900, aSave.GetProperty("nGold").GetInt32());
            Assert.Equal(2, Shards(aSave));
            Assert.Contains("jinbi_Text_num text=\"900\"", aShows[3]);
        }

        [Fact]
        public void ShortOfGoldShowsWhatIsNeededAndChangesNothing()
        {
            // 99 gold is one short of the 100 the first level-up costs.
            string strDir = Save("\"nGold\": 1000", "\"nGold\": 99");
            string[] aShows = Run(strDir, "click Hero_Item_0/Hero_Icon\nclick GroupBtn_ShengJi\nshow\n");
            // Enough shards (12 of 10) but too little gold: the can-upgrade icon is withheld as
            // well.
            Assert.DoesNotContain("Hero_CanUpIcon", Cell(aShows[1], 0));
            Assert.Contains("Text_Msg text=\"你仔细瞧瞧是碎片不够还是钱不够？\\n需要10个碎片，100块钱，再去攒攒？\"", aShows[1]);
            Assert.Contains("Hero_Lv text=\"1\"", Cell(aShows[1], 0));
            JsonElement aSave = ReadSave(strDir);
            Assert.Equal(99, aSave.GetProperty("nGold").GetInt32());
            Assert.Equal(1, aSave.GetProperty("ltHero")[0].GetProperty("nLv").GetInt32());
            Assert.Equal(12, Shards(aSave));
        }

        [Fact]
        public void DetailsOpensTheStoryAndBackClosesIt()
        {
            string[] aShows = Run(With103Lv3(), "click Hero_Item_1/Hero_Icon\nclick Right_Hero_Details\nshow\nclick StoryUI_ButtonBack\nshow\n");
            // The story window is created as a clone and hides the cell's button group.
            Assert.Contains("Hero_StoryUI(Clone)\n      StoryUI_ButtonBack text=\"返回\" button\n      Story_Text text=\"    学院最年轻的法师，痴迷于元素之力。\"", aShows[1]);
            Assert.DoesNotContain("Hero_GroupBtn", aShows[1]);
            Assert.DoesNotContain("Hero_StoryUI", aShows[2]);
            // Back removes only the story window; the hero screen stays open.
            Assert.Contains("UI_HotFix_Hero(Clone)", aShows[2]);
        }

        [Fact]
        public void SortPutsOwnedHeroesFirstThenAscendingSN()
        {
            // Owned and unowned SNs are mixed to check both sort keys at once.
            List<HeroCardData> lt = new[] { (104, false), (103, true), (102, false), (105, true), (101, true) }
                .Select(a => new HeroCardData { nSN = a.Item1, bUnLock = a.Item2 }).ToList();
            // The private method is looked up by name and sorts the passed list in place; if it is
            // renamed, GetMethod returns null and Invoke throws.
            typeof(HotFixHeroUILogic_2).GetMethod("SortSkillItemData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new HotFixHeroUILogic_2(), new object[] { lt });
            Assert.Equal(new[] { 101, 103, 105, 102, 104 }, lt.Select(a => a.nSN));
        }

        [Fact]
        public void AttributesAddTheBonusesOfEveryTalentLevelReached()
        {
            // The old HOTFIX_DATA is kept so it can be restored after the in-process run.
            string strOld = Environment.GetEnvironmentVariable("HOTFIX_DATA");
            Environment.SetEnvironmentVariable("HOTFIX_DATA", PlayerRun.NewDataDir());
            EngineLoop.Reset();
            // The new-player save loads from the empty directory; AddHero then grants hero 103.
            Singleton<GameData>.Instance.LoadPlayerData();
            Singleton<GameData>.Instance.AddHero(103);
            DesignPlayerPawnData aHero = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[103];
            GameObject aView = Resources.Load<GameObject>("Assets/Art/pgbundle/UI/package_hotfix_heroui/Details_.prefab");
            // Row sets the saved hero's level, then fills a fresh prefab copy for one attribute.
            // aHero is design data and stays the same across rows.
            string Row(T_BaseCharacterAttribute eType, int nLv)
            {
                Singleton<GameData>.Instance.GetHeroBySN(103).nLv = nLv;
                HotFixHeroAttributeItem aItem = new HotFixHeroAttributeItem(UnityEngine.Object.Instantiate(aView).transform);
                aItem.SetData(eType, aHero);
                return aItem.m_aDetails_Name.text + " " + aItem.m_aDetails_Value.text;
            }
            // 103: talent 0 crit value +0.5, talent 1 revert +0.125, talent 2 hp +80 and attack +8, talent 3 none.
            Assert.Equal(new[] { "暴伤 125%", "回能 25%", "生命 350", "攻击 70" },
                new[] { Row(T_BaseCharacterAttribute.CritValue, 1), Row(T_BaseCharacterAttribute.RevertMp, 1), Row(T_BaseCharacterAttribute.MaxHp, 2), Row(T_BaseCharacterAttribute.MaxAttack, 2) });
            // Worked: HP 350 at level 2 plus talent 2's +80 gives 430 at level 3, and attack goes
            // 70 → 78. Energy regen 25% + 12.5% = 37.5% at level 2. So talent i counts once the
            // level exceeds i.
            Assert.Equal(new[] { "回能 37.5%", "生命 430", "攻击 78", "暴击 12.5%" },
                new[] { Row(T_BaseCharacterAttribute.RevertMp, 2), Row(T_BaseCharacterAttribute.MaxHp, 3), Row(T_BaseCharacterAttribute.MaxAttack, 3), Row(T_BaseCharacterAttribute.Crit, 3) });
            // Restores the data directory and resets the engine, so later tests do not see this
            // hero or save.
            Environment.SetEnvironmentVariable("HOTFIX_DATA", strOld);
            EngineLoop.Reset();
        }
    }
}
