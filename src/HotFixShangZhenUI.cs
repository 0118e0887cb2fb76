/*
 * Shows a popup for placing one skill, given by its serial number, into one of four slots, and
 * reports which slot the player picked. SetData stores the serial number, puts each currently
 * selected skill's icon on its slot button, and then fills the skill card. The card shows level,
 * icon, name, short description and card progress toward the next level. Clicking a slot closes
 * the window and raises OnShangZhenUI_SkillClickEvent with the serial number and the zero-based
 * slot index. Clicking the background only closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

namespace HotFix
{
    public class HotFixShangZhenUI : HotFixUIBase
    {
        /// <summary>
        /// Receives the pending skill's serial number and the slot index, 0 to 3. It is raised only
        /// after Close has run.
        /// </summary>
        public Action<int, int> OnShangZhenUI_SkillClickEvent = null;

        GameObject m_aShangZhenUI_BG;
        /// <summary>
        /// Holds the four slot buttons in slot order, so list index i matches the slot index the
        /// click handlers report.
        /// </summary>
        List<GameObject> m_aShangZhenUI_Skill = new List<GameObject>();

        Text m_aLv_Text;
        Image m_aIcon_Image;
        Text m_aSkillCard_name;
        Text m_aSkillCard_miaoShu;
        Slider m_aSkillCard_numSlider;
        Text m_anumSlider_num;
        /// <summary>
        /// Serial number of the skill being placed. SetData sets it, and SetSkillCardData and every
        /// slot click read it.
        /// </summary>
        int m_nSN;
        /// <summary>
        /// Each button's listeners are cleared before AddListener, so running this again leaves one
        /// handler per button instead of stacking duplicates.
        /// </summary>
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aShangZhenUI_BG = Find("ShangZhenUI_BG").gameObject;
            m_aShangZhenUI_BG.GetComponent<Button>().onClick.RemoveAllListeners();
            m_aShangZhenUI_BG.GetComponent<Button>().onClick.AddListener(Close);
            var skillButton = Find("ShangZhenUI_Skill_1").gameObject;
            skillButton.GetComponent<Button>().onClick.RemoveAllListeners();
            skillButton.GetComponent<Button>().onClick.AddListener(OnShangZhenUI_Skill_1Click);
            // Buttons must be added in this order because SetData writes selected skill i onto
            // list entry i.
            m_aShangZhenUI_Skill.Add(skillButton);
            skillButton = Find("ShangZhenUI_Skill_2").gameObject;
            skillButton.GetComponent<Button>().onClick.RemoveAllListeners();
            skillButton.GetComponent<Button>().onClick.AddListener(OnShangZhenUI_Skill_2Click);
            m_aShangZhenUI_Skill.Add(skillButton);
            skillButton = Find("ShangZhenUI_Skill_3").gameObject;
            skillButton.GetComponent<Button>().onClick.RemoveAllListeners();
            skillButton.GetComponent<Button>().onClick.AddListener(OnShangZhenUI_Skill_3Click);
            m_aShangZhenUI_Skill.Add(skillButton);
            skillButton = Find("ShangZhenUI_Skill_4").gameObject;
            skillButton.GetComponent<Button>().onClick.RemoveAllListeners();
            skillButton.GetComponent<Button>().onClick.AddListener(OnShangZhenUI_Skill_4Click);
            m_aShangZhenUI_Skill.Add(skillButton);
            m_aLv_Text = Find("Lv_Text").GetComponent<Text>();
            m_aIcon_Image = Find("Icon_Image").GetComponent<Image>();
            m_aSkillCard_name = Find("SkillCard_name").GetComponent<Text>();
            m_aSkillCard_miaoShu = Find("SkillCard_miaoShu").GetComponent<Text>();
            m_aSkillCard_numSlider = Find("SkillCard_numSlider").GetComponent<Slider>();
            m_anumSlider_num = Find("numSlider_num").GetComponent<Text>();
        }

        /// <summary>
        /// Each slot handler closes the popup first and then reports its fixed slot index: button 1
        /// reports 0, up to button 4, which reports 3.
        /// </summary>
        private void OnShangZhenUI_Skill_4Click()
        {
            Close();
            OnShangZhenUI_SkillClickEvent?.Invoke(m_nSN, 3);
        }

        private void OnShangZhenUI_Skill_3Click()
        {
            Close();
            OnShangZhenUI_SkillClickEvent?.Invoke(m_nSN, 2);
        }

        private void OnShangZhenUI_Skill_2Click()
        {
            Close();
            OnShangZhenUI_SkillClickEvent?.Invoke(m_nSN, 1);
        }

        private void OnShangZhenUI_Skill_1Click()
        {
            Close();
            OnShangZhenUI_SkillClickEvent?.Invoke(m_nSN, 0);
        }

        /// <summary>
        /// Must run before the popup is used, because the click handlers and SetSkillCardData
        /// depend on m_nSN. It expects no more selected skills than the four slots.
        /// </summary>
        public void SetData(int nSN)
        {
            m_nSN = nSN;
            var data = Singleton<GameData>.Instance.GetCurSelectSkill();
            SkillData skillData;
            for (int i = 0; i < data.Count; i++)
            {
                // Looks up each selected serial number so the slot shows the icon of the skill
                // already placed there.
                skillData = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(data[i]);
                m_aShangZhenUI_Skill[i].GetComponent<Image>().sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(skillData.SkillIconPath) ;
            }

            // Called last, after m_nSN is stored, because the card reads that field.
            SetSkillCardData();
        }
        /// <summary>
        /// Fills the card from runtime skill data plus the saved level and card count.
        /// </summary>
        public void SetSkillCardData()
        {
            SkillData skillData = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(m_nSN);
            // With no runtime data for this serial number, the popup closes instead of showing a
            // card.
            if (skillData == null)
                Close();
            else
            {
                int nLv = Singleton<GameData>.Instance.GetSkillLvBySN(m_nSN);
                m_aLv_Text.text = nLv.ToString();
                m_aIcon_Image.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(skillData.SkillIconPath);
                m_aSkillCard_name.text = skillData.m_strSkillName;
                m_aSkillCard_miaoShu.text  = MyTools.GetSkillShortDescribe(skillData, nLv);



                int nCardNum = Singleton<GameData>.Instance.GetSkillCardNumBySN(skillData.m_nSN);


                int nMaxNum = 0;
                // Each quality has its own level-up table. Entry nLv - 1 holds the cards needed to
                // leave level nLv, so level 1 reads entry 0.
                switch (skillData.m_eQuality)
                {
                    case T_Quality.T_Quality_PuTong:
                        nMaxNum = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1PuTongSkillLvUpCardNumAndGold[(nLv - 1)].m_nKey;
                        break;
                    case T_Quality.T_Quality_XiYou:
                        nMaxNum = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1XiYouSkillLvUpCardNumAndGold[(nLv - 1)].m_nKey;

                        break;
                    case T_Quality.T_Quality_ShiShi:
                        nMaxNum = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1ShiShiSkillLvUpCardNumAndGold[(nLv - 1)].m_nKey;

                        break;
                    case T_Quality.T_Quality_ChuanShuo:
                        nMaxNum = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1ChuanShuoSkillLvUpCardNumAndGold[(nLv - 1)].m_nKey;
                        break;
                    default:
                        break;
                }
                // With 5 cards owned and a table value of 10, the label reads "5/10" and the
                // slider is set to 0.5.
                m_anumSlider_num.text = nCardNum.ToString() +"/"+ nMaxNum.ToString();
                m_aSkillCard_numSlider.value = (float)nCardNum / nMaxNum;
            }
        }

        /// <summary>
        /// Registers the window at menu level and resolves its prefab path from the key
        /// "hotfixshangzhenui".
        /// </summary>
        public override void Init()
        {
            base.Init();
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("hotfixshangzhenui");
        }

        public override void Open()
        {
            base.Open();
        }
        public override void Close()
        {
            base.Close();
        }
    }
}
