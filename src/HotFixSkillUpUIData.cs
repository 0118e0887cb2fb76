/*
 * Shows one skill's details and handles its level-up and equip actions. InitLoadSucceeObj binds
 * child widgets by name and wires up the buttons. SetData reads level, break count and card count
 * from GameData and derives nCanUpLv, the number of levels bought per click, capped by cards, gold
 * and the current maximum level. It then shows either the upgrade button, the break button or
 * neither, and rebuilds the talent entries. SkillUp charges gold for all nCanUpLv levels at once,
 * queues a refresh command on HotFixCommandManager, and calls SetData again to recompute
 * everything. OnClickShangZhengBtn picks a slot index and passes it to OnShangZhengClickEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{ 
    public class HotFixSkillUpUIData : HotFixUICom
    {
        /// <summary>
        /// Taken from the first entry of the skill's ltRandom_SkillType and used to select the
        /// matching SkillBreak entry.
        /// </summary>
        public T_Random_SkillType m_eRandom_SkillType;

        /// <summary>
        /// Left unchanged by SetData when no entry in m_aSkillBreak matches the skill type.
        /// </summary>
        public SkillBreak m_aSkillBreak;
        public Text m_aSkillName;//技能名字
        public Text m_aSkillQuaText;//技能品质
        public Image m_aIcon;//技能图标
        public Text m_aSkillDes;//技能描述
        public Text m_aSkillSpDes;//技能特殊描述

        public GameObject m_aSkillUpObj;        // 技能升级物体
        public Text m_aSkillUpGoldText;
        public Button m_aSkillBreakButton;//技能突破

        public GameObject m_aShangzheng;
        public GameObject m_aShangzhengTips;

        public Transform TalentComParent;

        /// <summary>
        /// Filled in fixed order from ltSkillAdd_0 to ltSkillAdd_2; SetData hides all of them.
        /// </summary>
        public List<Text> ltSkillAdd = new List<Text>();
        public List<GameObject> ltSkillUpEffect = new List<GameObject>();
        /// <summary>
        /// Gold cost per level for the skill's quality; multiplied by nCanUpLv for both the charge
        /// and the label.
        /// </summary>
        private int nSkillUpGold = 0;
        /// <summary>
        /// SkillUpButtonPressedValue adds frame time here and fires SkillUp every fPressInvit
        /// seconds.
        /// </summary>
        private float fPressTime = 0f;
        private float fPressInvit = 0.1f;
        private float fShowTipsTime = 0f;
        private bool bShowTips = false;
        /// <summary>
        /// Reset by OnEnable and incremented by SkillUpButtonDown, which shows a tip from the third
        /// click onward.
        /// </summary>
        private int nClickCount = 0;

        private int nLv;
        private int nBreakLv;
        /// <summary>
        /// Each 10 cards raise the level cap by one; see SkillUp and nCanUpLv.
        /// </summary>
        private int nCardNum;
        private bool bFullLv = false;
        private bool bBreakSkill = false;
        private T_Quality m_eQuality = new T_Quality();
        private int nSkilSN;
        private SkillData m_aSkillData;
        public Action<SkillData, int> OnShangZhengClickEvent = null;

        List<TalentCom> m_ltTalentCom = new List<TalentCom>();
        string TalentComPath = "Assets/Art/pgbundle/UI/package_skillui/TianFuCom.prefab";

        public GameObject m_aTipsGameObjet;
        public Text m_aTipsText;
        /// <summary>
        /// Recomputed on every SetData; zero or less blocks SkillUp.
        /// </summary>
        int nCanUpLv = 0;

        public HotFixSkillUpUIData(Transform sTrans) : base(sTrans)
        {
        }

        override protected void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aSkillBreakButton = Find("SkillBreakButton").GetComponent<Button>();
            m_aSkillBreakButton.onClick.AddListener(SkillBreakButtonOnClick);

            ltSkillAdd.Add(Find("ltSkillAdd_0").GetComponent<Text>());
            ltSkillAdd.Add(Find("ltSkillAdd_1").GetComponent<Text>());
            ltSkillAdd.Add(Find("ltSkillAdd_2").GetComponent<Text>());
            m_aSkillName = Find("SkillName").GetComponent<Text>();
            m_aSkillQuaText = Find("QuaText").GetComponent<Text>();
            m_aIcon = Find("realImage").GetComponent<Image>();
            m_aSkillDes = Find("Des").GetComponent<Text>();
            m_aSkillSpDes = Find("SkillSpDes").GetComponent<Text>();
            m_aSkillUpObj = Find("SkillUPButton").gameObject;
            m_aSkillUpGoldText = Find("SkillUpGold").GetComponent<Text>();
            m_aShangzheng = Find("CommonButton_Shangzheng").gameObject;
            m_aShangzhengTips = Find("Image_ShangzhengTips").gameObject;
            TalentComParent = Find("tianfu_TalentComParent").GetComponent<Transform>();
            m_aTipsGameObjet = Find("HurtFontPre").gameObject;
            m_aTipsText = Find("Text_TipsText").GetComponent<Text>();

            Button aSkillUpObjButton = m_aSkillUpObj.GetComponent<Button>();
            // Wired to SkillUpButtonDownNew, which calls SkillUp directly without counting clicks.
            aSkillUpObjButton.onClick.AddListener(SkillUpButtonDownNew);
            aSkillUpObjButton = m_aShangzheng.GetComponent<Button>();
            aSkillUpObjButton.onClick.AddListener(OnClickShangZhengBtn);
        }

        private void SkillBreakButtonOnClick()
        {
        }
        void OnEnable()
        {
            nClickCount = 0;
        }

        public void SkillUpButtonDownNew()
        {
            SkillUp();
        }

        private void SkillUpButtonDown()
        {
            fPressTime = 0;
            nClickCount++;
            SkillUp(); 
            if(nClickCount >= 3)
            {
                ShowTips(true, StringData.jinengshenji_6);
            }
        }

        private void SkillUp()
        {

            // Integer division: 25 cards give a cap of 25/10+1 = 3, so at level 3 tip
            // jinengshenji_5 is shown and nothing is spent.
            if (nCardNum / 10 + 1 == nLv)
            {
                ShowTips(true, StringData.jinengshenji_5);
                return;
            }
            // Covers running out of gold or reaching the maximum level, where SetData clamped
            // nCanUpLv to zero or below.
            if (nCanUpLv <= 0)
            {
                ShowTips(true, StringData.jinengshenji_4);
                return;
            }
            // Every affordable level is applied in one step; at 100 gold per level and nCanUpLv 3,
            // 300 gold is charged and 3 levels are added.
            Singleton<GameData>.Instance.SubGoldNum(nSkillUpGold * nCanUpLv);
            Singleton<GameData>.Instance.AddSkillLvUp(nSkilSN, nCanUpLv);

            // The command is queued rather than sent, so its listeners run on a later manager
            // Update, after SetData below has already refreshed this panel.
            Cmd_RefreshSkillOrPet aRefreshSkillOrPet = new Cmd_RefreshSkillOrPet();
            ///刷新技能界面
            HotFixSingleton<HotFixCommandManager>.Instance.VQueueCommand(aRefreshSkillOrPet);

            // Re-reads level, cards and gold so that nCanUpLv and the buttons match the new state.
            SetData(m_aSkillData);
        }

        void ShowTips(bool bShow,string str = "")
        {
            bShowTips = bShow;
            m_aTipsGameObjet.gameObject.SetActive(bShow);
            m_aTipsText.text = str;
        }


        private void SkillUpButtonPressed()
        {
        }

        private void SkillUpButtonPressedValue(float fValue)
        {
            // Subtracting the interval instead of resetting carries leftover time forward. With a
            // 0.1 interval and 0.03 frames, SkillUp fires on the fourth frame (0.12), and the 0.02
            // remainder shortens the next wait.
            fPressTime += PublicConst.fDeltaTime;
            if (fPressTime >= fPressInvit)
            {
                fPressTime -= fPressInvit;
                SkillUp();
            }
        }

        private void SkillUpButtonUp()
        {
            // Releasing clears the accumulator, so the next press waits a full interval.
            fPressTime = 0f;
        }

        public void OnClickShangZhengBtn()
        {
            List<int> lt = Singleton<GameData>.Instance.GetCurSelectSkill();
            Debug.Log("lt.count " + lt.Count.ToString());
            int nIndex = 0;
            // With fewer than 4 selected, the new skill goes to the next free index; for example,
            // 2 selected gives index 2.
            if (lt.Count < 4)
            {
                nIndex = lt.Count;
            }else
            {
                // With 4 or more, the first entry equal to 0 is used as the empty slot. If there
                // is none, nIndex stays 0.
                for (int i = 0; i < lt.Count; i++)
                {
                    if (lt[i] == 0)
                    {
                        nIndex = i;
                        break;
                    }
                }
            }
            // If no handler is attached, the click does nothing.
            OnShangZhengClickEvent?.Invoke(m_aSkillData, nIndex);
        }

        void RereshTalentCom()
        {
            // Previous entries are destroyed first so that repeated SetData calls do not stack
            // duplicates.
            foreach (var item in m_ltTalentCom)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(item.transform);
            }
            m_ltTalentCom.Clear();

            List<SubTalentData> lt = Singleton<GameData>.Instance.GetTalentDataBySkillSN(nSkilSN);
            // A null talent list leaves the parent empty.
            if(null == lt)
            {
                return;
            }
            foreach (var item in lt)
            {
                GameObject aObj = Singleton<ResouceLoadManager>.Instance.LoadObj(TalentComPath);
                // Entries whose prefab fails to load are skipped.
                if (null != aObj)
                {
                    TalentCom aTalentCom = aObj.GetComponent<TalentCom>();
                    m_ltTalentCom.Add(aTalentCom);
                    // Passing false keeps the prefab's local layout under the new parent instead
                    // of its world position.
                    aObj.transform.SetParent(TalentComParent, false);
                    aTalentCom.SetData(nSkilSN,item.nTalentSN, item.nStep);
                }
            }

        }
        
        public void SetData(SkillData aSkillData)
        {
            if(null != m_aTipsGameObjet)
                m_aTipsGameObjet.gameObject.SetActive(false);
            List<int> lt = Singleton<GameData>.Instance.GetCurSelectSkill();
            // Same free-slot rule as OnClickShangZhengBtn: the equip button and its tip show when
            // a slot is open.
            if(lt.Count < 4 || lt.Contains(0))
            {
                if (null != m_aShangzheng)
                {
                    m_aShangzheng.gameObject.SetActive(true);
                    m_aShangzhengTips.gameObject.SetActive(true);
                }
            }else
            {
                if (null != m_aShangzheng)
                {
                    m_aShangzheng.gameObject.SetActive(false);
                    m_aShangzhengTips.gameObject.SetActive(false);
                }
            }

            m_aSkillData = aSkillData;
            nSkilSN = aSkillData.m_nSN;
            m_eRandom_SkillType = aSkillData.ltRandom_SkillType[0];
            foreach (var item in Singleton<GameRunTimeData>.Instance.m_aSkillBreak)
            {
                if(item.m_eRandom_SkillType == m_eRandom_SkillType)
                {
                    m_aSkillBreak = item;
                    break;
                }
            }
            nLv = Singleton<GameData>.Instance.GetSkillLvBySN(aSkillData.m_nSN);
            nBreakLv = Singleton<GameData>.Instance.GetSkillBreakLvBySN(aSkillData.m_nSN);
            foreach (var item in Singleton<GameRunTimeData>.Instance.m_aConfigData.NeedBreakSkillLv)
            {
                Debug.Log("item::::"+ item.ToString());
            }
            // True when the real current level is one of the configured break levels.
            bBreakSkill = Singleton<GameRunTimeData>.Instance.m_aConfigData.NeedBreakSkillLv.Contains(nLv);
            bFullLv = Singleton<GameData>.Instance.SkillIsFullLevel(aSkillData.m_nSN);
            nCardNum = Singleton<GameData>.Instance.GetSkillCardNumBySN(aSkillData.m_nSN);
            // Forcing level 1 here changes the description, the nCanUpLv math and nNeedIndex
            // below. bBreakSkill, bFullLv and the stored level were already computed from the real
            // level.
            if (PublicConst.m_eCurSceneType == T_CopeSceneType.E_Training || PublicConst.m_eCurSceneType == T_CopeSceneType.E_Develop)
                nLv = 1;

            m_aSkillName.text = aSkillData.m_strSkillName;
            m_aSkillSpDes.text = aSkillData.strSPDescribe;
            m_aSkillDes.text = MyTools.GetSkillUpDataDescribe(aSkillData, nLv);
            m_eQuality = aSkillData.m_eQuality;

            // The quality enum value indexes the per-quality gold table.
            int nGold = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltSkillUPGold[(int)m_eQuality];
            // With 25 cards at level 1, 25/10+1-1 = 2 levels are available.
            nCanUpLv = nCardNum / 10 + 1 - nLv;
            int nCanGold = nCanUpLv * nGold;
            if (Singleton<GameData>.Instance.GoldNum < nCanGold)
            {
                // Integer cast rounds down, so with 150 gold at 100 per level only 1 level is
                // affordable.
                nCanUpLv = (int)(Singleton<GameData>.Instance.GoldNum / nGold);
            }
            DesignWordLvData aDesignWordLvData = Singleton<GameRunTimeData>.Instance.GetCurDesignWordLv();
            int nMaxLv = aDesignWordLvData.nSkillMaxLv;
            // For example, level 9 with 3 available and a maximum of 10 is clamped to 1.
            if (nCanUpLv + nLv > nMaxLv)
            {
                nCanUpLv = nMaxLv - nLv;
            }

            // Same value as nGold, kept in a field for SkillUp and the cost label.
            nSkillUpGold = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltSkillUPGold[(int)m_eQuality];
            m_aSkillQuaText.text = MyTools.GetQuality(aSkillData.m_eQuality);
            m_aIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aSkillData.SkillIconPath);

            foreach (var item in ltSkillAdd)
            {
                item.gameObject.SetActive(false);
            }
            // Index of the first break level at or above the current level, or -1 if there is
            // none; with [10, 20] and level 10 this gives 0.
            int nNeedIndex = Singleton<GameRunTimeData>.Instance.m_aConfigData.NeedBreakSkillLv.FindIndex(b => b >= nLv);
            int nCurBreakCount = Singleton<GameData>.Instance.GetSkillBreakLvBySN(nSkilSN);
            Debug.Log(string.Format("x:{0}和y:{1}", nNeedIndex,nCurBreakCount));
            if (null != m_aSkillUpObj)
            {
                if (bFullLv)
                {
                    m_aSkillUpObj.SetActive(false);
                }
                else
                { 
                    // The break button replaces upgrade when the skill sits at a break level and
                    // the breaks done equal that level's index. For example, at level 10 with no
                    // breaks, 0 == 0; after one break, 1 != 0 and upgrade shows again.
                    if(bBreakSkill == true && nCurBreakCount == nNeedIndex)
                    {
                        m_aSkillUpObj.SetActive(false);
                        m_aSkillBreakButton.gameObject.SetActive(true);
                    }else
                    {
                        m_aSkillUpObj.SetActive(true);
                        m_aSkillBreakButton.gameObject.SetActive(false);
                        if (nCanUpLv > 0)
                        {
                            m_aSkillUpGoldText.gameObject.SetActive(true);
                            // Shows the total cost for all nCanUpLv levels, matching what SkillUp
                            // will charge.
                            m_aSkillUpGoldText.text = string.Format(StringData.jinengshenji_3, nSkillUpGold * nCanUpLv);
                        }
                        else
                        {

                            m_aSkillUpGoldText.gameObject.SetActive(false);
                        }
                    }
                }
            }
            // The talent list is rebuilt on every SetData, including the one after each SkillUp.
            RereshTalentCom();
        }

        public override void Close()
        {
            base.Close();
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void Release()
        {
            base.Release();
        }
    }
}
