/*
 * Drives one reusable skill card cell in a scrolling list. ScrollCellContent takes the cell's
 * SkillCardData, copies its empty flag, and calls SetData. SetData first restores every visual,
 * then hides them for empty placeholders, then fills name, level, card progress, icon and
 * description from runtime and saved game data. The card click passes the whole button object to
 * its listener. The place, upgrade and break buttons raise events carrying the serial number or
 * skill data. SetData also decides whether the place button is clickable and whether the upgrade
 * or the break button is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace HotFix
{
    /// <summary>
    /// Data for one scroll cell. bEmpty marks a placeholder cell that shows no skill.
    /// </summary>
    public class SkillCardData
    {
        public SkillData m_aSkillData;//技能卡数据
        public bool bUnLock;//是否解锁
        public int nSN;
        public bool bEmpty = false;
    }
    /// <summary>
    /// Because one object is reused for many cells, every call to SetData must reset the state the
    /// previous cell left behind.
    /// </summary>
    public class HotFixSkillCardButton : HotFixUICom
    {
        public Action<object> OnClickScrollItemCallEvent = null;
        public Action<int> OnClickShangZhenButtonEvent = null;
        public  Action<HotFixSkillCardButton> OnClickHotFixSkillCardButtonEvent = null;
        public Action<SkillData> OnShengJiClickEvent = null;
        public Action<int> OnTuPoClickEvent = null;


        public Button m_aSkillCard;
        public Text m_aSkillCard_Name;
        public Image m_aSkillCard_Icon;
        public Text m_aSkillCard_LV;
        public Text m_aSkillCard_MiaoShu;
        public Slider m_aSkillCard_NumSlider;
        public Text m_aSkillCard_CardNumber;
        public GameObject m_aSkillCard_SelectImage;


        public Button m_aButtonGroup_ShangZhen;
        public Button m_aButtonGroup_ShengJi;
        public Button m_aButtonGroup_TuPo;

        /// <summary>
        /// Set from the saved level, then replaced by the display level for the current scene once
        /// the card count has been read.
        /// </summary>
        public int nLv;
        public int nCardNum;
        public int m_nSN;
        public SkillData m_aSkillData;
        public bool bLock = false;
        public SkillCardData m_aSkillCardData;
        public int idx;
        public bool bEmpty;

        public HotFixSkillCardButton(Transform aTran) : base(aTran)
        {
        }

        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aSkillCard_Name = Find("SkillCard_Name").GetComponent<Text>();
            m_aSkillCard_Icon = Find("SkillCard_Icon").GetComponent<Image>();
            m_aSkillCard_LV = Find("SkillCard_LV").GetComponent<Text>();
            m_aSkillCard_MiaoShu = Find("SkillCard_MiaoShu").GetComponent<Text>();
            m_aSkillCard_NumSlider = Find("SkillCard_NumSlider").GetComponent<Slider>();
            m_aSkillCard_CardNumber = Find("SkillCard_CardNumber").GetComponent<Text>();
            // The card's own root Button is used for the whole-card click, while the three group
            // buttons use child objects.
            m_aSkillCard = m_aObj.GetComponent<Button>();
            m_aSkillCard.onClick.RemoveAllListeners();
             m_aSkillCard.onClick.AddListener(SkillCardButtonOnClick);
            m_aSkillCard_SelectImage = Find("SkillCard_SelectImage").gameObject;

            m_aButtonGroup_ShangZhen = Find("ButtonGroup_ShangZhen").GetComponent<Button>();
            m_aButtonGroup_ShangZhen.onClick.RemoveAllListeners();
            m_aButtonGroup_ShangZhen.onClick.AddListener(ButtonShangZhenOnClick);
            m_aButtonGroup_ShengJi = Find("ButtonGroup_ShengJi").GetComponent<Button>();
            m_aButtonGroup_ShengJi.onClick.RemoveAllListeners();
            m_aButtonGroup_ShengJi.onClick.AddListener(OnButtonGroup_ShengJiClickEvent);
            m_aButtonGroup_TuPo = Find("ButtonGroup_TuPo").GetComponent<Button>();
            m_aButtonGroup_TuPo.onClick.RemoveAllListeners();
            m_aButtonGroup_TuPo.onClick.AddListener(OnButtonGroup_TuPoClickEvent);
        }

        public void OnButtonGroup_ShengJiClickEvent()
        {
            OnShengJiClickEvent?.Invoke(m_aSkillData);
        }

        public void OnButtonGroup_TuPoClickEvent()
        {
            OnTuPoClickEvent?.Invoke(m_nSN);
        }

        public void ButtonShangZhenOnClick()
        {
            OnClickShangZhenButtonEvent?.Invoke(m_nSN);
        }

        /// <summary>
        /// Reads bEmpty, so callers must set that field first, as ScrollCellContent does.
        /// </summary>
        public void SetData(int nSN)
        {
            // Turns everything back on first, because a reused cell may have been hidden by an
            // earlier empty cell.
            m_aSkillCard.interactable = true;

            Find("SkillCard_LVBG").gameObject.SetActive(true);
            Find("Image").gameObject.SetActive(true);
            Find("Image (2)").gameObject.SetActive(true);
            Find("Icon_mask").gameObject.SetActive(true);
            m_aObj.GetComponent<Image>().color = new Color(255, 255, 255, 255);
            m_aSkillCard_Name.gameObject.SetActive(true);
            m_aSkillCard_Icon.gameObject.SetActive(true);
            m_aSkillCard_LV.gameObject.SetActive(true);
            m_aSkillCard_MiaoShu.gameObject.SetActive(true);
            m_aSkillCard_NumSlider.gameObject.SetActive(true);
            m_aSkillCard_CardNumber.gameObject.SetActive(true);
            m_aSkillCard_SelectImage.SetActive(false);
            if (bEmpty)
            {
                Find("Image").gameObject.SetActive(false);
                Find("Image (2)").gameObject.SetActive(false);
                Find("Icon_mask").gameObject.SetActive(false);
                Find("SkillCard_LVBG").gameObject.SetActive(false);
                m_aSkillCard.interactable = false;
                m_aObj.GetComponent<Image>().color = new Color(255, 255, 255,0);
                m_aSkillCard_Name.gameObject.SetActive(false);
                m_aSkillCard_Icon.gameObject.SetActive(false);
                m_aSkillCard_LV.gameObject.SetActive(false);
                m_aSkillCard_MiaoShu.gameObject.SetActive(false);
                m_aSkillCard_NumSlider.gameObject.SetActive(false);
                m_aSkillCard_CardNumber.gameObject.SetActive(false);
            }
            // Empty cells still store the serial number and go on to look up skill data. When the
            // lookup returns null, the method returns early and the earlier texts stay as they
            // were.
            m_nSN = nSN;
            m_aSkillData = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(nSN);
            if (m_aSkillData == null)
                return;
            m_aSkillCard_Name.text = m_aSkillData.m_strSkillName;
            nLv = Singleton<GameData>.Instance.GetSkillLvBySN(m_aSkillData.m_nSN);
            m_aSkillCard_LV.text = nLv.ToString();
           
            nCardNum = Singleton<GameData>.Instance.GetSkillCardNumBySN(m_aSkillData.m_nSN);


            // Progress uses the saved level: entry nLv - 1 of the quality's level-up table, so 4
            // of 8 cards gives "4/8" and 0.5.
            int nMaxNum = 0;
            switch (m_aSkillData.m_eQuality)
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
            m_aSkillCard_CardNumber.text = nCardNum.ToString() + "/" + nMaxNum.ToString();
            m_aSkillCard_NumSlider.value = (float)nCardNum / nMaxNum;

            // From here nLv is the display level: 1 in battle scenes, or the skill's full level in
            // the main scene while the full-skill-level event is active. The description and the
            // break check below both use this value.
            if ((PublicConst.m_eCurSceneType == T_CopeSceneType.T_CopeSceneType_Battle_Pve) || (PublicConst.m_eCurSceneType == T_CopeSceneType.T_CopeSceneType_Battle_Pvp))
                nLv = 1;
            if(PublicConst.m_eCurSceneType == T_CopeSceneType.T_CopeSceneType_Main)
            {
                if (Singleton<RandomEventManager>.Instance.HasKey(T_Globe_Event.T_Globe_Event_FullSkillLv))
                {
                    nLv = MyTools.GetSkillFullLv(m_aSkillData.m_nSN);
                }
            }

            Debug.Log("UIManager.Instance.SetSpriteFromSpriteAtlas(m_aSkillData.SkillIconPath)" + Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(m_aSkillData.SkillIconPath)?.ToString());
            m_aSkillCard_Icon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(m_aSkillData.SkillIconPath);


            m_aSkillCard_MiaoShu.text = MyTools.GetSkillShortDescribe(m_aSkillData, nLv);

            //如果当前有在上阵列表中则该按钮不可以再点
            List<int> selectSkills = Singleton<GameData>.Instance.GetCurSelectSkill();
            m_aButtonGroup_ShangZhen.interactable = true;
            foreach (int item in selectSkills)
            {
                if (item == m_nSN)
                {
                    m_aButtonGroup_ShangZhen.interactable = false;
                    break;
                }
            }


            //如果当前等级可以突破且自身突破等级没有达到改等级突破上限
            m_aButtonGroup_ShengJi.gameObject.SetActive(true);
            m_aButtonGroup_TuPo.gameObject.SetActive(false);
            // NeedBreakSkillLv[i] is the level that requires break number i. With levels [10, 20],
            // a level-10 skill with break level 0 shows the break button. With break level 1 at
            // level 10, it keeps the upgrade button.
            for (int i = 0; i< Singleton<GameRunTimeData>.Instance.m_aConfigData.NeedBreakSkillLv.Count; i++)
            {
                if((nLv == Singleton<GameRunTimeData>.Instance.m_aConfigData.NeedBreakSkillLv[i]) && (i ==  Singleton<GameData>.Instance.GetSkillBreakLvBySN(m_nSN)))
                {
                    m_aButtonGroup_ShengJi.gameObject.SetActive(false);
                    m_aButtonGroup_TuPo.gameObject.SetActive(true);
                    return;
                }
            }
        }

        /// <summary>
        /// Passes the object itself so the listener can read m_nSN, idx and m_aSkillCardData.
        /// </summary>
        void SkillCardButtonOnClick()
        {
                OnClickHotFixSkillCardButtonEvent?.Invoke(this);
        }


        /// <summary>
        /// cellData must be a SkillCardData. bEmpty and idx are stored before SetData runs, because
        /// SetData reads bEmpty.
        /// </summary>
        public void ScrollCellContent(object cellData, int idx)
        {
            m_aSkillCardData = cellData as SkillCardData;
            bEmpty = m_aSkillCardData.bEmpty;

            this.idx = idx;
            SetData(m_aSkillCardData.nSN);
        }
    }
}
