/*
 * Drives the skill screen through the Player process. It covers tabs, cards, loadout slots,
 * level-up, break-through and the slot popup. Run can first rewrite the new-player save through
 * LitJson's SaveData mapping. It fails on any printed error or command failure and returns the
 * shows, the whole output and the save left after the run. Block cuts one object and its subtree
 * out of a printed tree by indentation, so checks stay within a single card or panel. Most
 * assertions pair a shown value with the saved field that should match it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Xunit;

namespace HotFix.Tests
{
    /// <summary>The skill screen (skill_Button in the lobby): tabs, cards, loadout, level-up, break-through, slot popup.</summary>
    public class SkillTests
    {
        private const string Open = "wait 0.5\ncall ChangeToSceneByType 3\nwait 0.5\nclick skill_Button\n";
        /// <summary>
        /// Message shown when a level-up lacks cards or gold.
        /// </summary>
        private const string Short = "MessageBox: 你自己缺点啥心里没数是嘛？";

        /// <summary>Runs the script (after opening the screen) on a data dir whose save the action prepared (null: new player).</summary>
        private static (string[] aShow, string strOut, SaveData aSave) Run(string strScript, Action<SaveData> prepare = null)
        {
            string strDir = PlayerRun.NewDataDir();
            // Without prepare no Save.json is written before the run; the save read at the end is
            // the one the Player wrote.
            if (prepare != null)
            {
                SaveData a = JsonMapper.ToObject<SaveData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Data", "NewPlayerSave.json")));
                prepare(a);
                File.WriteAllText(Path.Combine(strDir, "Save.json"), JsonMapper.ToJson(a));
            }
            // Carriage returns are removed so the "\n" splits and patterns work.
            string strOut = PlayerRun.Run(Open + strScript + "quit\n", strDir).Replace("\r", "");
            Assert.DoesNotContain("Error:", strOut);
            // These prefixes are what the Player prints when a scripted command cannot run; any
            // one fails the test.
            Assert.DoesNotContain("not found:", strOut);
            Assert.DoesNotContain("inactive:", strOut);
            Assert.DoesNotContain("not interactable:", strOut);
            // Unlike HeroTests, the part before the first show is dropped, so aShow[0] is the
            // first show.
            return (strOut.Split("\nUIRoot\n").Skip(1).ToArray(), strOut, JsonMapper.ToObject<SaveData>(File.ReadAllText(Path.Combine(strDir, "Save.json"))));
        }

        /// <summary>The lines of the first object named strName in a shown tree and of everything under it.</summary>
        private static string Block(string strShow, string strName)
        {
            string[] a = strShow.Split('\n');
            // Matching the whole trimmed line, or the name followed by a space, keeps
            // "Skill_Card_1" from matching "Skill_Card_10".
            int i = Array.FindIndex(a, s => s.TrimStart() == strName || s.TrimStart().StartsWith(strName + " "));
            Assert.True(i >= 0, strName + " not shown");
            int nIndent = a[i].Length - a[i].TrimStart().Length;
            // Takes the matched line, then following lines while they are indented deeper than it.
            // Example: from "  Skill_Card_1" (indent 2) it stops at the next line indented 2 or
            // less.
            return string.Join("\n", a.Skip(i).TakeWhile((s, j) => j == 0 || s.Length - s.TrimStart().Length > nIndent));
        }

        /// <summary>
        /// Skill is null for an SN with no save entry; Item returns -1 when the item is absent.
        /// </summary>
        private static UnLockSkillLvSaveData Skill(SaveData a, int nSN) => a.ltUnLoackSkillLv.Find(b => b.nSN == nSN);
        private static int Item(SaveData a, int nSN) => a.m_ltItemSaveData.Find(b => b.nSN == nSN)?.nNum ?? -1;

        [Fact]
        public void OpenTabsAndSelectACard()
        {
            var r = Run("show\ntoggle SkillGroup_DanDao\nshow\nclick Skill_Card_1\nshow\n");
            string s = r.aShow[0];
            Assert.Contains("JinBi_Text text=\"1000\"", s);
            Assert.Contains("CurSkillGroup_1 text=\"1\" toggle=on", s);
            Assert.Contains("skill_1001", Block(s, "Skill_1_Button"));
            Assert.Contains("skill_1002", Block(s, "Skill_2_Button"));
            Assert.DoesNotContain("Image", Block(s, "Skill_3_Button"));
            // TongYong: 1001 (common) before 1005 (legend), then four empty cards.
            Assert.Contains("SkillCard_Name text=\"狗肺\"", Block(s, "Skill_Card_0"));
            Assert.Contains("SkillCard_CardNumber text=\"0/10\"", Block(s, "Skill_Card_1"));
            // Of indices 0–7, only the four empty cards 2–5 print as disabled buttons.
            Assert.Equal(new[] { 2, 3, 4, 5 }, Enumerable.Range(0, 8).Where(i => s.Contains("Skill_Card_" + i + " button(disabled)")));
            Assert.Contains("CurSkill_Name text=\"狗肺\"", s);
            Assert.Contains("CurSkill_XiangXiJiNengMiaoShu text=\"扔出一块狗肺，对前方敌人造成30点伤害。\"", s);
            Assert.Contains("TianFu_Name text=\"伤害提升·普通\"", Block(s, "CurSkill_Content"));
            // No card carries the selection mark until one is clicked.
            Assert.DoesNotContain("SkillCard_SelectImage", s);

            s = r.aShow[1];
            Assert.Contains("SkillGroup_TongYong text=\"通用\" toggle=off", s);
            // The DanDao tab lists 火球 (1002) and 连射 (1006).
            Assert.Contains("火球", Block(s, "Skill_Card_0"));
            Assert.Contains("连射", Block(s, "Skill_Card_1"));
            Assert.Contains("Skill_Card_2 button(disabled)", s);
            Assert.Contains("CurSkill_Name text=\"火球\"", s);
            Assert.Contains("冷却缩短·稀有", Block(s, "CurSkill_Content"));

            s = r.aShow[2];
            Assert.Contains("SkillCard_SelectImage", Block(s, "Skill_Card_1"));
            Assert.DoesNotContain("SkillCard_SelectImage", Block(s, "Skill_Card_0"));
            Assert.Contains("ButtonGroup_ShengJi text=\"升级\" button", Block(s, "Skill_Card_1"));
            Assert.Contains("CurSkill_Name text=\"连射\"", s);
            Assert.Contains("CurSkill_CD text=\"4s\"", s);
            Assert.Contains("CurSkill_NengLiang text=\"20\"", s);
            Assert.Contains("CurSkill_CuLueJINengMiaoShu text=\"箭矢4\"", s);
            // 1006 has no talent: one empty slot at break level 0.
            string strTalent = Block(s, "CurSkill_Content");
            // Splitting on the slot name and skipping the first piece counts the talent slots:
            // exactly one.
            Assert.Single(strTalent.Split("CurSkill_TianFu").Skip(1));
            Assert.DoesNotContain("TianFu_Name", strTalent);
        }

        [Fact]
        public void EquipFillsAFreeSlotAndTheFullLoadoutAsksWhichSlot()
        {
            var r = Run("toggle SkillGroup_DanDao\nclick Skill_Card_1\nclick ButtonGroup_ShangZhen\nshow\n" +
                "toggle CurSkillGroup_2\nclick Skill_Card_0\nclick ButtonGroup_ShangZhen\nshow\nclick ShangZhenUI_BG\nshow\n" +
                "click Skill_Card_0\nclick ButtonGroup_ShangZhen\nclick ShangZhenUI_Skill_2\nshow\n");
            // Group 1 has a free third slot, so 1006 goes there with no popup, and its equip
            // button is then disabled.
            Assert.Contains("skill_1006", Block(r.aShow[0], "Skill_3_Button"));
            Assert.Contains("ButtonGroup_ShangZhen text=\"上阵\" button(disabled)", Block(r.aShow[0], "Skill_Card_1"));
            // Group 2 is full, so equipping opens the slot popup with the current four skills and
            // the chosen card.
            string s = Block(r.aShow[1], "Skill_ShangZhenUI(Clone)");
            Assert.Contains("ShangZhenUI_Skill_1 button sprite=Assets/Art/pgbundle/package_altas_skill/Skill.spriteatlas:skill_1003", s);
            Assert.Contains("ShangZhenUI_Skill_4 button sprite=Assets/Art/pgbundle/package_altas_skill/Skill.spriteatlas:skill_1006", s);
            Assert.Contains("SkillCard_name text=\"火球\"", s);
            // 1002 holds 10 cards and needs 2 to level.
            Assert.Contains("numSlider_num text=\"10/2\"", s);
            // Clicking the popup background closes it, and slot 2 keeps 1004.
            Assert.DoesNotContain("Skill_ShangZhenUI", r.aShow[2]);
            Assert.Contains("skill_1004", Block(r.aShow[2], "Skill_2_Button"));
            Assert.DoesNotContain("Skill_ShangZhenUI", r.aShow[3]);
            Assert.Contains("skill_1002", Block(r.aShow[3], "Skill_2_Button"));
            Assert.Equal(new[] { 1001, 1002, 1006, 0 }, r.aSave.ltSkillGroup[0]);
            // Picking slot 2 puts 1002 in place of 1004.
            Assert.Equal(new[] { 1003, 1002, 1005, 1006 }, r.aSave.ltSkillGroup[1]);
        }

        [Fact]
        public void LevelUpSpendsCardsAndGoldOrSaysWhatIsShort()
        {
            var r = Run("toggle SkillGroup_DanDao\nclick Skill_Card_0\nclick ButtonGroup_ShengJi\nshow\n" +
                "toggle SkillGroup_TongYong\nclick Skill_Card_1\nclick ButtonGroup_ShengJi\n");
            Assert.Contains("JinBi_Text text=\"950\"", r.aShow[0]);
            Assert.Contains("SkillCard_LV text=\"2\"", Block(r.aShow[0], "Skill_Card_0"));
            // Worked: 10 cards − 2 = 8 held, and level 2 needs 4; gold 1000 − 50 = 950.
            Assert.Contains("SkillCard_CardNumber text=\"8/4\"", Block(r.aShow[0], "Skill_Card_0"));
            Assert.Contains(Short, r.strOut);
            Assert.Equal(950, r.aSave.nGold);
            Assert.Equal((2, 8), (Skill(r.aSave, 1002).nLv, Skill(r.aSave, 1002).nCardNum));
            // 1005 has no cards, so the level-up shows the short message and changes nothing.
            Assert.Equal((1, 0), (Skill(r.aSave, 1005).nLv, Skill(r.aSave, 1005).nCardNum));
        }

        [Fact]
        public void BreakThroughSpendsMaterialsOrSaysWhichIsMissing()
        {
            var r = Run("click Skill_Card_0\nclick ButtonGroup_TuPo\nshow\nclick bottom_tupo\nclick Btn_OK\nshow\nclick Skill_Card_0\nshow\n" +
                "toggle SkillGroup_ZhaoHuan\nclick Skill_Card_0\nclick ButtonGroup_TuPo\nclick bottom_tupo\nclick Btn_OK\nclick top_ButtonBack\n" +
                "toggle SkillGroup_NengLiang\nclick Skill_Card_0\nclick ButtonGroup_TuPo\nclick bottom_tupo\nclick Btn_OK\nshow\nclick top_ButtonBack\nshow\n");
            string s = Block(r.aShow[0], "Skill_Upgrade(Clone)");
            // The break panel lists the stat gains and the talent slots going from 1 to 2.
            Assert.Contains("ShuXing_name text=\"技能伤害\"\n          ShuXing_upgradeValue text=\"10\"", s);
            Assert.Contains("ShuXing_name text=\"攻击\"\n          ShuXing_upgradeValue text=\"5\"", s);
            Assert.Contains("ShuXing_name text=\"天赋槽位\"\n          ShuXing_value text=\"1\"\n          ShuXing_upgradeValue text=\"2\"", s);
            // 10 of the first stone held against 3 needed.
            Assert.Contains("CaiLiao_Name text=\"初级突破石\"\n          CaiLiao_num text=\"10/3\"", s);
            Assert.DoesNotContain("Skill_Upgrade", r.aShow[1]);
            // After the break 1001 (level 3) levels up again and has two talent slots.
            Assert.Contains("ButtonGroup_ShengJi", Block(r.aShow[2], "Skill_Card_0"));
            Assert.DoesNotContain("ButtonGroup_TuPo", Block(r.aShow[2], "Skill_Card_0"));
            Assert.Equal(2, Block(r.aShow[2], "CurSkill_Content").Split("CurSkill_TianFu").Length - 1);
            Assert.Contains("MessageBox: 咦惹~突破成功~", r.strOut);
            // Of the two different shortage messages, the ZhaoHuan card gets one and the NengLiang
            // card the other.
            Assert.Contains("MessageBox: 你能告诉我材料不够的原因是什么吗？", r.strOut);
            Assert.Contains("MessageBox: 你知道材料不够的原因是什么吗？", r.strOut);
            // The NengLiang card needs 2 of a material held once.
            Assert.Contains("CaiLiao_num text=\"1/2\"", Block(r.aShow[3], "Skill_Upgrade(Clone)"));
            Assert.DoesNotContain("Skill_Upgrade", r.aShow[4]);
            Assert.Equal(1, Skill(r.aSave, 1001).nBreakLv);
            Assert.Equal(0, Skill(r.aSave, 1003).nBreakLv + Skill(r.aSave, 1004).nBreakLv);
            // Worked: 10 − 3 = 7 of 7040001 after the one successful break; 7040002 is still 1.
            Assert.Equal((7, 1), (Item(r.aSave, 7040001), Item(r.aSave, 7040002)));
            // The world exp in the save after the break is 60.
            Assert.Equal(60, r.aSave.m_aWorldSaveData.nExp);
        }

        [Fact]
        public void LoadoutGroupsAreShownAndSavedAndBackCloses()
        {
            var r = Run("click Skill_Card_0\ntoggle CurSkillGroup_2\nshow\ntoggle CurSkillGroup_3\nshow\nclick Left_ButtonBackToLobby\nshow\nclick skill_Button\nshow\n");
            Assert.Contains("skill_1003", Block(r.aShow[0], "Skill_1_Button"));
            Assert.Contains("skill_1006", Block(r.aShow[0], "Skill_4_Button"));
            // Opening group 2 shows its four skills and turns group 1's toggle off.
            Assert.Contains("CurSkillGroup_1 text=\"1\" toggle=off", r.aShow[0]);
            // Group 3 starts empty.
            Assert.DoesNotContain("Image", Block(r.aShow[1], "Skill_1_Button"));
            Assert.DoesNotContain("UI_HotFix_Skill", r.aShow[2]);
            Assert.Contains("CurSkillGroup_3 text=\"3\" toggle=on", r.aShow[3]);
            // The index is zero-based: group 3 is saved as 2 and selected again on reopening.
            Assert.Equal(2, r.aSave.nSkillGroupIndex);
        }

        [Fact]
        public void EquipTakesTheNextIndexOfAShortListElseTheFirstEmptySlot()
        {
            var r = Run("click Skill_Card_0\nclick ButtonGroup_ShangZhen\nclick Skill_Card_1\nclick ButtonGroup_ShangZhen\nshow\n",
                a => a.ltSkillGroup[0] = new List<int> { 0, 1002, 0 });
            // Worked: the three-entry list gets 1001 at the next index, 3. Then 1005 fills the
            // first empty slot, 0, giving {1005, 1002, 0, 1001} with no popup.
            Assert.Equal(new[] { 1005, 1002, 0, 1001 }, r.aSave.ltSkillGroup[0]);
            Assert.Contains("skill_1005", Block(r.aShow[0], "Skill_1_Button"));
            Assert.DoesNotContain("Skill_ShangZhenUI", r.aShow[0]);
        }

        [Fact]
        public void LevelUpCostIsReadByQualityAndLevel()
        {
            // 1006 rare lv2 (6 cards, 150), 1004 epic lv4 (20, 600), 1005 legend lv1 (10, 250): 1000 gold in all.
            var r = Run("toggle SkillGroup_DanDao\nclick Skill_Card_1\nclick ButtonGroup_ShengJi\ntoggle SkillGroup_NengLiang\nclick Skill_Card_0\n" +
                "click ButtonGroup_ShengJi\ntoggle SkillGroup_TongYong\nclick Skill_Card_1\nclick ButtonGroup_ShengJi\nshow\n" +
                "toggle SkillGroup_DanDao\nclick Skill_Card_0\nclick ButtonGroup_ShengJi\n", a =>
                {
                    Skill(a, 1006).nCardNum = 6;
                    (Skill(a, 1004).nLv, Skill(a, 1004).nBreakLv, Skill(a, 1004).nCardNum) = (4, 1, 20);
                    Skill(a, 1005).nCardNum = 10;
                });
            // 1005, now level 2, shows 0 cards left out of 15 needed.
            Assert.Contains("SkillCard_CardNumber text=\"0/15\"", Block(r.aShow[0], "Skill_Card_1"));
            Assert.Equal(0, r.aSave.nGold);
            Assert.Equal(new[] { (3, 0), (5, 0), (2, 0) }, new[] { 1006, 1004, 1005 }.Select(n => (Skill(r.aSave, n).nLv, Skill(r.aSave, n).nCardNum)));
            // 1002 has the cards but no gold left.
            Assert.Contains(Short, r.strOut);
            // 1002 keeps level 1 and its 10 cards because no gold is left.
            Assert.Equal((1, 10), (Skill(r.aSave, 1002).nLv, Skill(r.aSave, 1002).nCardNum));
        }

        [Fact]
        public void SecondBreakReadsItsOwnRowAndSpentMaterialsFallShort()
        {
            // 1001 at level 6 after one break needs 5 + 2; the save holds exactly that.
            var r = Run("click Skill_Card_0\nclick ButtonGroup_TuPo\nshow\nclick bottom_tupo\nclick Btn_OK\n" +
                "toggle SkillGroup_DanDao\nclick Skill_Card_0\nclick ButtonGroup_TuPo\nclick bottom_tupo\nclick Btn_OK\n", a =>
                {
                    (Skill(a, 1001).nLv, Skill(a, 1001).nBreakLv) = (6, 1);
                    // Level 3 with no break puts 1002 at its first break.
                    Skill(a, 1002).nLv = 3;
                    a.m_ltItemSaveData.Find(b => b.nSN == 7040001).nNum = 5;
                    a.m_ltItemSaveData.Find(b => b.nSN == 7040002).nNum = 2;
                });
            string s = Block(r.aShow[0], "Skill_Upgrade(Clone)");
            // The second break uses its own row: a gain of 20 and material counts of 5 and 2.
            Assert.Contains("ShuXing_upgradeValue text=\"20\"", s);
            Assert.Contains("CaiLiao_num text=\"5/5\"", s);
            Assert.Contains("CaiLiao_num text=\"2/2\"", s);
            Assert.Equal(2, Skill(r.aSave, 1001).nBreakLv);
            // The second break leaves the world at level 2 with 50 exp.
            Assert.Equal((2, 50), (r.aSave.m_aWorldSaveData.nLv, r.aSave.m_aWorldSaveData.nExp));
            // 1002's first break needs 3 of 7040001, now at 0: short, nothing changes.
            Assert.Contains("MessageBox: 你知道材料不够的原因是什么吗？", r.strOut);
            Assert.Equal(0, Skill(r.aSave, 1002).nBreakLv);
            Assert.Equal((0, 0), (Item(r.aSave, 7040001), Item(r.aSave, 7040002)));
        }
    }
}
