/*
 * Drives a skill screen with a filtered, scrolling list of skill cards on the left and, on the
 * right, details of one skill, its talent slots, four equipped skill buttons and five group
 * toggles. InitLoadSucceeObj finds the widgets and wires their events, and each open runs DevInit
 * to rebuild the whole screen from the shared GameData and GameRunTimeData singletons. Most
 * actions follow one order: change player data, call InitSkillItemData to rebuild the card list,
 * call SetLoopScrollData to push that list into the scroll view, refresh the right panel, then
 * SavePlayerData. Scroll cells are wrapped in HotFixSkillCardButton objects, kept in mapLoopItem
 * under the cell's object name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    /// <summary>
    /// 模块描述：技能UI逻辑处理
    /// </summary>
    public partial class HotFixSkillUILogic_2 : HotFixUIBase
    {
        /// <summary>
        /// Filter toggles in the order they are added: index 0 TongYong, 1 DanDao, 2 ZhaoHuan, 3
        /// NengLiang.
        /// </summary>
        public List<Toggle> m_lSkillSect = new List<Toggle>();
        /// <summary>
        /// Cards shown in the scroll view: the skills matching m_eskilltype, sorted, followed by
        /// four empty placeholder entries added by SetLoopScrollData.
        /// </summary>
        private List<SkillCardData> m_ltCurShowSkillCardData = new List<SkillCardData>();
        /// <summary>
        /// Five group toggles whose index (0 to 4) is the value stored in
        /// GameData.CurSelectSkillGroupIndxe.
        /// </summary>
        public List<Toggle> m_lSkill_CurSkillGroup = new List<Toggle>();
        /// <summary>
        /// The four equipped-skill buttons; slot i here matches entry i of
        /// GameData.GetCurSelectSkill().
        /// </summary>
        public List<HotFixMiniSkillButton> m_lShangZhenSkill = new List<HotFixMiniSkillButton>();

        /// <summary>
        /// Separate upgrade window; its close callback rebuilds this screen through CcccloseEvent.
        /// </summary>
        private HotFixSkillUpgradeUILogic m_aHotFixSkillUpgradeUILogic;
        /// <summary>
        /// Separate window used when a skill must replace an equipped one; its pick callback is
        /// OnShangZhenUI_SkillClickEvent.
        /// </summary>
        private HotFixShangZhenUI m_aHotFixShangZhenUI;

        private Button m_aLeft_ButtonBackToLobby;
        public LoopScrollRect m_aLoopScrollSkillCard;
        /// <summary>
        /// Current filter type; it keeps the enum's default value until a filter toggle is switched
        /// on.
        /// </summary>
        T_Random_SkillType m_eskilltype;
        /// <summary>
        /// Card whose selection highlight is showing; null until a card is clicked.
        /// </summary>
        public HotFixSkillCardButton m_aCurSelectSkill;

        private Image m_aCurSkill_Icon;
        private Text m_aCurSkill_Name;
        private Text m_aCurSkill_CD;
        private Text m_aCurSkill_NengLiang;
        private Text m_aCurSkill_XiangXiJiNengMiaoShu;
        private Text m_aCurSkill_CuLueJINengMiaoShu;
        private GameObject m_aCurSkill_Content;

        /// <summary>
        /// Talent slot objects spawned under m_aCurSkill_Content; they are destroyed and rebuilt on
        /// each talent refresh.
        /// </summary>
        List<HotFixSkillTianFuPrefab> m_lHotFixSkillTianFuPrefab = new List<HotFixSkillTianFuPrefab>();

        private Text m_aJinBi_Text;

        /// <summary>
        /// Card wrappers keyed by scroll cell object name, added by OnAddNewItemEvent and removed
        /// by OnDelItemEvent. Cell names must be unique or wrappers overwrite each other.
        /// </summary>
        Dictionary<string, HotFixSkillCardButton> mapLoopItem = new Dictionary<string, HotFixSkillCardButton>();
        /// <summary>
        /// Runs after the UI prefab loads: it creates the two sub-windows, finds every widget by
        /// name and attaches listeners. The list orders built here are what the index-based
        /// handlers depend on.
        /// </summary>
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aHotFixSkillUpgradeUILogic = new HotFixSkillUpgradeUILogic();
            m_aHotFixSkillUpgradeUILogic.Init();
            // Closing the upgrade window refreshes card levels and counts here.
            m_aHotFixSkillUpgradeUILogic.CcccloseEvent = CcccloseEvent;

            m_aHotFixShangZhenUI = new HotFixShangZhenUI();
            m_aHotFixShangZhenUI.Init();
            m_aHotFixShangZhenUI.OnShangZhenUI_SkillClickEvent = OnShangZhenUI_SkillClickEvent;

            //---LeftHalf---//
            m_aLeft_ButtonBackToLobby = Find("Left_ButtonBackToLobby").GetComponent<Button>();
            m_aLeft_ButtonBackToLobby.onClick.AddListener(OnLeft_ButtonBackToLobbyClickEvent);

            Toggle temp = Find("SkillGroup_TongYong").GetComponent<Toggle>();
            temp.onValueChanged.AddListener(OnSkillGroup_TongYongValueChangedEvent);
            m_lSkillSect.Add(temp);

            temp = Find("SkillGroup_DanDao").GetComponent<Toggle>();
            temp.onValueChanged.AddListener(OnSkillGroup_DanDaoValueChangedEvent);
            m_lSkillSect.Add(temp);

            temp = Find("SkillGroup_ZhaoHuan").GetComponent<Toggle>();
            temp.onValueChanged.AddListener(OnSkillGroup_ZhaoHuanValueChangedEvent);
            m_lSkillSect.Add(temp);

            temp = Find("SkillGroup_NengLiang").GetComponent<Toggle>();
            temp.onValueChanged.AddListener(OnSkillGroup_NengLiangValueChangedEvent);
            m_lSkillSect.Add(temp);

            m_aLoopScrollSkillCard = Find("Left_LoopScroll").GetComponent<LoopScrollRect>();
            // Dragging the list clears the selection highlight (see OnValueChangedEvent).
            m_aLoopScrollSkillCard.OnBeginDragEvent = OnValueChangedEvent;
            //---LeftHalf---//

            //---RightHalf---//
            HotFixMiniSkillButton aSkillButton_1 = new HotFixMiniSkillButton(Find("Skill_1_Button"));
            m_lShangZhenSkill.Add(aSkillButton_1);

            HotFixMiniSkillButton aSkillButton_2 = new HotFixMiniSkillButton(Find("Skill_2_Button"));
            m_lShangZhenSkill.Add(aSkillButton_2);

            HotFixMiniSkillButton aSkillButton_3 = new HotFixMiniSkillButton(Find("Skill_3_Button"));
            m_lShangZhenSkill.Add(aSkillButton_3);

            HotFixMiniSkillButton aSkillButton_4 = new HotFixMiniSkillButton(Find("Skill_4_Button"));
            m_lShangZhenSkill.Add(aSkillButton_4);

            m_aCurSkill_Icon = Find("CurSkill_Icon").GetComponent<Image>();
            m_aCurSkill_Name = Find("CurSkill_Name").GetComponent<Text>();
            m_aCurSkill_CD = Find("CurSkill_CD").GetComponent<Text>();
            m_aCurSkill_NengLiang = Find("CurSkill_NengLiang").GetComponent<Text>();
            m_aCurSkill_XiangXiJiNengMiaoShu = Find("CurSkill_XiangXiJiNengMiaoShu").GetComponent<Text>();
            m_aCurSkill_CuLueJINengMiaoShu = Find("CurSkill_CuLueJINengMiaoShu").GetComponent<Text>();
            m_aCurSkill_Content = Find("CurSkill_Content").gameObject;

            temp = Find("CurSkillGroup_1").GetComponent<Toggle>();
            temp.onValueChanged.AddListener(OnCurSkillGroupValueChangedEvent_1);
            m_lSkill_CurSkillGroup.Add(temp);

            temp = Find("CurSkillGroup_2").GetComponent<Toggle>();
            temp.onValueChanged.AddListener(OnCurSkillGroupValueChangedEvent_2);
            m_lSkill_CurSkillGroup.Add(temp);

            temp = Find("CurSkillGroup_3").GetComponent<Toggle>();
            temp.onValueChanged.AddListener(OnCurSkillGroupValueChangedEvent_3);
            m_lSkill_CurSkillGroup.Add(temp);

            temp = Find("CurSkillGroup_4").GetComponent<Toggle>();
            temp.onValueChanged.AddListener(OnCurSkillGroupValueChangedEvent_4);
            m_lSkill_CurSkillGroup.Add(temp);

            temp = Find("CurSkillGroup_5").GetComponent<Toggle>();
            temp.onValueChanged.AddListener(OnCurSkillGroupValueChangedEvent_5);
            m_lSkill_CurSkillGroup.Add(temp);

            m_aJinBi_Text = Find("JinBi_Text").GetComponent<Text>();
            //---RightHalf---//
        }


        /// <summary>
        /// Callback from the upgrade window. It rebuilds the list with the current filter and uses
        /// RefreshCells instead of a refill, so the view is updated in place, then saves.
        /// </summary>
        private void CcccloseEvent(bool obj)
        {
            if (m_aCurSelectSkill != null)
            {
                m_aCurSelectSkill.m_aSkillCard_SelectImage.SetActive(false);
            }

            InitSkillItemData(m_eskilltype);
            SetLoopScrollData(m_ltCurShowSkillCardData, false);
            Singleton<GameData>.Instance.SavePlayerData();
        }
        /// <summary>
        /// Shared handler for the four filter toggles. Toggles in a group also fire with false for
        /// the one being switched off, so the rebuild runs only for true. The right panel is reset
        /// to show the first card of the new list.
        /// </summary>
        void OnSkillGroupValueChangedEvent(T_Random_SkillType m_aSkillType, bool bTemp)
        {
            // The highlight is hidden on both the off and the on event, so it never stays on a
            // card from the old filter.
            if (m_aCurSelectSkill != null)
            {
                m_aCurSelectSkill.m_aSkillCard_SelectImage.SetActive(false);
            }

            // Every case makes the same two calls with its own type, so a type outside the four
            // cases leaves the list and scroll view unchanged but still refreshes the right panel.
            if (bTemp)
            {
                m_eskilltype = m_aSkillType;

                switch (m_aSkillType)
                {
                    case T_Random_SkillType.E_TongYong:
                        InitSkillItemData(T_Random_SkillType.E_TongYong);
                        SetLoopScrollData(m_ltCurShowSkillCardData, true);
                        break;
                    case T_Random_SkillType.E_DanDao:
                        InitSkillItemData(T_Random_SkillType.E_DanDao);
                        SetLoopScrollData(m_ltCurShowSkillCardData, true);
                        break;
                    case T_Random_SkillType.E_ZhaoHuan:
                        InitSkillItemData(T_Random_SkillType.E_ZhaoHuan);
                        SetLoopScrollData(m_ltCurShowSkillCardData, true);
                        break;
                    case T_Random_SkillType.E_NengLiang:
                        InitSkillItemData(T_Random_SkillType.E_NengLiang);
                        SetLoopScrollData(m_ltCurShowSkillCardData, true);
                        break;
                    default:
                        break;
                }

                SetRightInitData();
                SetTianFuData_2();
            }
        }
        void OnSkillGroup_TongYongValueChangedEvent(bool temp)
        {
            OnSkillGroupValueChangedEvent(T_Random_SkillType.E_TongYong, temp);
        }
        void OnSkillGroup_DanDaoValueChangedEvent(bool temp)
        {
            OnSkillGroupValueChangedEvent(T_Random_SkillType.E_DanDao, temp);
        }
        void OnSkillGroup_ZhaoHuanValueChangedEvent(bool temp)
        {
            OnSkillGroupValueChangedEvent(T_Random_SkillType.E_ZhaoHuan, temp);
        }
        void OnSkillGroup_NengLiangValueChangedEvent(bool temp)
        {
            OnSkillGroupValueChangedEvent(T_Random_SkillType.E_NengLiang, temp);
        }
        /// <summary>
        /// Callback from the replacement window: skill m_nSN goes into equipped slot n. It updates
        /// the button and writes the SN into GetCurSelectSkill()[n], so n must be a valid index in
        /// both lists. Then it refreshes the cards and slots and saves.
        /// </summary>
        void OnShangZhenUI_SkillClickEvent(int m_nSN, int n)
        {
            Debug.Log("m_nSN::::" + m_nSN);
            m_lShangZhenSkill[n].SetData(Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(m_nSN));
            Debug.Log(string.Format("m_lShangZhenSkill[{0}]::::",n) + m_lShangZhenSkill[n].m_aSkillData.m_strSkillName);
            Singleton<GameData>.Instance.GetCurSelectSkill()[n] = m_nSN;
            InitSkillItemData(m_eskilltype);
            SetLoopScrollData(m_ltCurShowSkillCardData, false);
            SetRightSkillGroupData();
            Singleton<GameData>.Instance.SavePlayerData();
        }

        /// <summary>
        /// Rebuilds the talent slots for the first card in m_ltCurShowSkillCardData, so that list
        /// must hold a real skill at index 0. The slot count comes from the skill's break level.
        /// Slots that have a talent with design data get the filled icon and its name; the rest get
        /// the empty-slot icon.
        /// </summary>
        void SetTianFuData_2()
        {
            T_Random_SkillType aSkillLP = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(m_ltCurShowSkillCardData[0].nSN).ltRandom_SkillType[0];
            int nLv_2 = Singleton<GameData>.Instance.GetSkillBreakLvBySN(m_ltCurShowSkillCardData[0].nSN);
            List<SubTalentData> aTalent = Singleton<GameData>.Instance.GetTalentDataBySkillSN(m_ltCurShowSkillCardData[0].nSN);
            int aTalentCount = 0;
            if (aTalent != null)
                aTalentCount = aTalent.Count;
            int num = Singleton<GameData>.Instance.GetCurrentSoltNumBySN_AND_BreakLv(m_ltCurShowSkillCardData[0].nSN, nLv_2);

            // Old slot objects are destroyed before new ones are spawned, so slots never pile up
            // across refreshes.
            foreach (var item in m_lHotFixSkillTianFuPrefab)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(item.m_aObj);
            }
            m_lHotFixSkillTianFuPrefab.Clear();
            // Each pass adds exactly one entry after the Clear above, so
            // m_lHotFixSkillTianFuPrefab[i] is the entry just added. Example: num 3 and one talent
            // fills slot 0 and leaves slots 1 and 2 empty.
            for (int i = 0; i < num; i++)
            {
                GameObject aSGo = Singleton<ResouceLoadManager>.Instance.LoadObj("Assets/Art/pgbundle/UI/package_hotfix_skillui/CurSkill_TianFu.prefab");
                    aSGo.transform.SetParent(m_aCurSkill_Content.transform);
                aSGo.transform.localScale = Vector3.one;
                DesignTalentData dData = null;
                // A talent is read only when index i exists; slots past the talent list stay
                // empty.
                if (aTalent != null && aTalent.Count > i)
                    dData = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.E_Talent, aTalent[i].nTalentSN);
                if (aTalent != null && aTalentCount != 0 && dData != null)
                {
                    Sprite temp = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas("Assets/Art/pgbundle/package_altas_hotfix_skillui/SkillUINew.spriteatlas:tian_fu");
                    m_lHotFixSkillTianFuPrefab.Add(new HotFixSkillTianFuPrefab(aSGo.transform));
                    m_lHotFixSkillTianFuPrefab[i].SetData(temp, dData.strShowName,true);
                    aTalentCount--;
                }
                else
                {
                    Sprite temp = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas("Assets/Art/pgbundle/package_altas_hotfix_skillui/SkillUINew.spriteatlas:dan_dao_tian_fu_ao_cao");
                    m_lHotFixSkillTianFuPrefab.Add(new HotFixSkillTianFuPrefab(aSGo.transform));
                    m_lHotFixSkillTianFuPrefab[i].SetData(temp, "",false);
                }
            }
        }
        /// <summary>
        /// The five wrappers map toggles CurSkillGroup_1 to _5 to group indexes 0 to 4.
        /// </summary>
        void OnCurSkillGroupValueChangedEvent_1(bool temp)
        {
            OnCurSkillGroupValueChangedEvent(temp, 0);
        }
        void OnCurSkillGroupValueChangedEvent_2(bool temp)
        {
            OnCurSkillGroupValueChangedEvent(temp, 1);
        }
        void OnCurSkillGroupValueChangedEvent_3(bool temp)
        {
            OnCurSkillGroupValueChangedEvent(temp, 2);
        }
        void OnCurSkillGroupValueChangedEvent_4(bool temp)
        {
            OnCurSkillGroupValueChangedEvent(temp, 3);
        }
        void OnCurSkillGroupValueChangedEvent_5(bool temp)
        {
            OnCurSkillGroupValueChangedEvent(temp, 4);
        }
        /// <summary>
        /// Runs only when a group toggle is switched on. The saved group index changes only while a
        /// card is selected, but the slots are reloaded and the data saved either way.
        /// </summary>
        void OnCurSkillGroupValueChangedEvent(bool temp, int i)
        {
            if (temp)
            {
                if (m_aCurSelectSkill != null)
                    Singleton<GameData>.Instance.CurSelectSkillGroupIndxe = i;
                RefreshSelectGroup();
                Singleton<GameData>.Instance.SavePlayerData();
            }
        }

        void OnLeft_ButtonBackToLobbyClickEvent()
        {
            Close();
        }

        /// <summary>
        /// Wired to the scroll view's begin-drag event: it hides the selection highlight while the
        /// list is dragged.
        /// </summary>
        void OnValueChangedEvent(bool temp)
        {
            if (m_aCurSelectSkill == null) return;
            m_aCurSelectSkill.m_aSkillCard_SelectImage.SetActive(false);
        }
        #region Data
        /// <summary>
        /// Rebuilds m_ltCurShowSkillCardData from every player skill, with lock state and SN, then
        /// drops cards whose first random skill type differs from the filter, then sorts. Clearing
        /// first also removes the placeholders added by the last SetLoopScrollData call. That is
        /// why every rebuild calls this before SetLoopScrollData.
        /// </summary>
        void InitSkillItemData(T_Random_SkillType m_eSkillType)
        {
            m_ltCurShowSkillCardData.Clear();

            for (int i = 0; i < Singleton<GameRunTimeData>.Instance.PlayerSkill.Count; i++)
            {
                SkillCardData temp = new SkillCardData();
                temp.m_aSkillData = Singleton<GameRunTimeData>.Instance.PlayerSkill[i];
                temp.bUnLock = Singleton<GameData>.Instance.HasSkillUnLock(Singleton<GameRunTimeData>.Instance.PlayerSkill[i].m_nSN);
                temp.nSN = Singleton<GameRunTimeData>.Instance.PlayerSkill[i].m_nSN;
                m_ltCurShowSkillCardData.Add(temp);
            }

            // After RemoveAt, the i-- makes the loop look at the same index again, because the
            // next item has moved into it. Example: with filter DanDao, [A TongYong, B DanDao, C
            // DanDao] removes A at i 0, then checks B at i 0 and C at i 1, keeping both.
            for (int i = 0; i < m_ltCurShowSkillCardData.Count; i++)
            {
                switch (m_eSkillType)
                {
                    case T_Random_SkillType.E_TongYong:
                        if (m_ltCurShowSkillCardData[i].m_aSkillData.ltRandom_SkillType[0] != T_Random_SkillType.E_TongYong)
                        {
                            m_ltCurShowSkillCardData.RemoveAt(i);
                            i--;
                        }
                        break;
                    case T_Random_SkillType.E_DanDao:
                        if (m_ltCurShowSkillCardData[i].m_aSkillData.ltRandom_SkillType[0] != T_Random_SkillType.E_DanDao)
                        {
                            m_ltCurShowSkillCardData.RemoveAt(i);
                            i--;
                        }
                        break;
                    case T_Random_SkillType.E_ZhaoHuan:
                        if (m_ltCurShowSkillCardData[i].m_aSkillData.ltRandom_SkillType[0] != T_Random_SkillType.E_ZhaoHuan)
                        {
                            m_ltCurShowSkillCardData.RemoveAt(i);
                            i--;
                        }
                        break;
                    case T_Random_SkillType.E_NengLiang:
                        if (m_ltCurShowSkillCardData[i].m_aSkillData.ltRandom_SkillType[0] != T_Random_SkillType.E_NengLiang)
                        {
                            m_ltCurShowSkillCardData.RemoveAt(i);
                            i--;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Sorting happens after filtering, so only the kept cards are ordered.
            SortSkillItemData(m_ltCurShowSkillCardData);
        }

        /// <summary>
        /// Orders cards so unlocked ones come first, then by ascending quality enum value, then by
        /// ascending SN. Example: locked Common SN 3, unlocked Epic SN 9 and unlocked Common SN 5
        /// sort as SN 5, SN 9, SN 3.
        /// </summary>
        void SortSkillItemData(List<SkillCardData> lt)
        {
            lt.Sort((a, b) =>
            {
                if (a.bUnLock && !b.bUnLock)  return -1;

                if (!a.bUnLock && b.bUnLock)  return 1;
                
                if (a.m_aSkillData.m_eQuality > b.m_aSkillData.m_eQuality)
                    return 1;
                else if (a.m_aSkillData.m_eQuality == b.m_aSkillData.m_eQuality)
                {
                    if (a.m_aSkillData.m_nSN > b.m_aSkillData.m_nSN)
                        return 1;
                    else
                        return -1;
                }
                else
                    return -1;
            });
        }


        #endregion


        /// <summary>
        /// Every open rebuilds the whole screen through DevInit.
        /// </summary>
        public override void OnUIOpen()
        {
            base.OnUIOpen();
            DevInit();
        }

        /// <summary>
        /// Restores the screen from saved data. Switching on the saved group toggle fires its
        /// onValueChanged listener if the toggle was off, and that listener runs
        /// RefreshSelectGroup. Then it sets the gold text, rebuilds the list with the current
        /// filter, fills the right panel from the first card and loads the equipped slots.
        /// CurSelectSkillGroupIndxe must be 0 to 4.
        /// </summary>
        public void DevInit()
        {
            m_lSkill_CurSkillGroup[Singleton<GameData>.Instance.CurSelectSkillGroupIndxe].isOn = true;
            m_aJinBi_Text.text = Singleton<GameData>.Instance.GoldNum.ToString();
            InitSkillItemData(m_eskilltype);
            Debug.Log("m_eskilltype:::" + m_eskilltype.ToString());
            SetLoopScrollData(m_ltCurShowSkillCardData, true);
            SetRightInitData();
            SetRightSkillGroupData();

        }
        /// <summary>
        /// Loads each nonzero SN from the saved list into the equipped button at the same index.
        /// Entries of 0 leave their button as it was, unlike RefreshSelectGroup, which clears all
        /// four first. The saved list must not be longer than the four buttons.
        /// </summary>
        void SetRightSkillGroupData()
        {
            List<int> arr = Singleton<GameData>.Instance.GetCurSelectSkill();
            for (int i = 0; i < arr.Count; i++)
            {
                if (arr[i] != 0)
                {
                    SkillData aSkillTemp = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(arr[i]);
                    m_lShangZhenSkill[i].SetData(aSkillTemp);
                }
            }
        }

        /// <summary>
        /// Fills the detail panel from the first card in the current list, with descriptions built
        /// for that skill's saved level, then rebuilds its talent slots. The first card must be a
        /// real skill and not a placeholder.
        /// </summary>
        void SetRightInitData()
        {
            SkillData aSkillData = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(m_ltCurShowSkillCardData[0].nSN);
            m_aCurSkill_Icon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aSkillData.SkillIconPath);
            m_aCurSkill_Name.text = aSkillData.m_strSkillName;
            m_aCurSkill_CD.text = aSkillData.m_fCD.ToString() + "s";
            m_aCurSkill_NengLiang.text = aSkillData.m_nMagicCost.ToString();
            m_aCurSkill_XiangXiJiNengMiaoShu.text = MyTools.GetSkillDescribe(aSkillData, Singleton<GameData>.Instance.GetSkillLvBySN(aSkillData.m_nSN));
            m_aCurSkill_CuLueJINengMiaoShu.text = MyTools.GetSkillShortDescribe(aSkillData, Singleton<GameData>.Instance.GetSkillLvBySN(aSkillData.m_nSN));

            //技能天赋
            SetTianFuData_2();
        }

        /// <summary>
        /// Appends four empty placeholder cards and hands the list to the scroll view, with
        /// totalCount counting the placeholders. A list of three skills gives seven cells. The list
        /// is changed in place, so it must be rebuilt by InitSkillItemData before each call.
        /// </summary>
        void SetLoopScrollData(List<SkillCardData> arr, bool bRefill)
        {
            SkillCardData aEmptyS = new SkillCardData();
            aEmptyS.bEmpty = true;
            arr.Add(aEmptyS);
            aEmptyS = new SkillCardData();
            aEmptyS.bEmpty = true;
            arr.Add(aEmptyS);
            aEmptyS = new SkillCardData();
            aEmptyS.bEmpty = true;
            arr.Add(aEmptyS);
            aEmptyS = new SkillCardData();
            aEmptyS.bEmpty = true;
            arr.Add(aEmptyS);

            // The list is stored back because callers pass m_ltCurShowSkillCardData itself, and
            // later code reads index 0 from it.
            m_ltCurShowSkillCardData = arr;
            m_aLoopScrollSkillCard.totalCount = arr.Count;
            m_aLoopScrollSkillCard.SetObjectsToFill(arr.ToArray(), OnSetScrollCellContent);
            m_aLoopScrollSkillCard.OnAddNewItemEvent = OnAddNewItemEvent;
            m_aLoopScrollSkillCard.OnDelItemEvent = OnDelItemEvent;
            // bRefill true rebuilds the cells through RefillCells and is used when the filter or
            // group changes. false calls RefreshCells to update the existing cells, as after
            // upgrades, equips and level-ups.
            if (bRefill)
            {
                m_aLoopScrollSkillCard.RefillCells();
            }
            else
            {
                m_aLoopScrollSkillCard.RefreshCells();
            }
        }

        /// <summary>
        /// Removes the wrapper of a deleted cell so content updates are no longer sent to it.
        /// </summary>
        void OnDelItemEvent(Transform aObj)
        {
            if (mapLoopItem.ContainsKey(aObj.name))
            {
                mapLoopItem.Remove(aObj.name);
            }
        }

        /// <summary>
        /// Wraps a newly created scroll cell and routes its equip, select, level-up and break
        /// buttons here. A cell whose name is already mapped gets its old wrapper replaced.
        /// </summary>
        void OnAddNewItemEvent(GameObject aObj)
        {
            HotFixSkillCardButton aCardButton = new HotFixSkillCardButton(aObj.transform);
            aCardButton.OnClickShangZhenButtonEvent = OnClickShangZhenButtonEvent;
            aCardButton.OnClickHotFixSkillCardButtonEvent = OnClickHotFixSkillCardButtonEvent;
            aCardButton.OnShengJiClickEvent = OnShengJiClickEvent;
            aCardButton.OnTuPoClickEvent = OnTuPoClickEvent;

            if (!mapLoopItem.ContainsKey(aObj.name))
            {
                mapLoopItem.Add(aObj.name, aCardButton);
            }
            else
            {
                mapLoopItem[aObj.name] = aCardButton;
            }
        }

        /// <summary>
        /// Opens the upgrade window and passes it the value from the card button.
        /// </summary>
        private void OnTuPoClickEvent(int obj)
        {
            m_aHotFixSkillUpgradeUILogic.Open();
            m_aHotFixSkillUpgradeUILogic.SetData(obj);
        }

        /// <summary>
        /// Levels up skill a if the player has enough cards and gold. The cost row comes from the
        /// config table for the skill's quality, indexed by the selected card's nLv minus 1, so
        /// m_aCurSelectSkill must be set and nLv must be at least 1. Example: nLv 3 reads row 2,
        /// where m_nKey is the card count and m_nValue is the gold.
        /// </summary>
        void OnShengJiClickEvent(SkillData a)
        {
            float nFloat = 0;
            float nFloat_1 = 0;
            switch (a.m_eQuality)
            {
                case T_Quality.E_Common:
                    nFloat = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1PuTongSkillLvUpCardNumAndGold[m_aCurSelectSkill.nLv - 1].m_nValue;
                    nFloat_1 = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1PuTongSkillLvUpCardNumAndGold[m_aCurSelectSkill.nLv - 1].m_nKey;
                    break;
                case T_Quality.E_Rare:
                    nFloat = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1XiYouSkillLvUpCardNumAndGold[m_aCurSelectSkill.nLv - 1].m_nValue;
                    nFloat_1 = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1XiYouSkillLvUpCardNumAndGold[m_aCurSelectSkill.nLv - 1].m_nKey;
                    break;
                case T_Quality.E_Epic:
                    nFloat = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1ShiShiSkillLvUpCardNumAndGold[m_aCurSelectSkill.nLv - 1].m_nValue;
                    nFloat_1 = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1ShiShiSkillLvUpCardNumAndGold[m_aCurSelectSkill.nLv - 1].m_nKey;
                    break;
                case T_Quality.E_Legend:
                    nFloat = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1ChuanShuoSkillLvUpCardNumAndGold[m_aCurSelectSkill.nLv - 1].m_nValue;
                    nFloat_1 = Singleton<GameRunTimeData>.Instance.m_aConfigData.ltQua1ChuanShuoSkillLvUpCardNumAndGold[m_aCurSelectSkill.nLv - 1].m_nKey;
                    break;
                // For a quality outside the four cases both costs stay 0, so the check below
                // passes and the level-up goes ahead for free.
                default:
                    break;
            }

            if (Singleton<GameData>.Instance.GetSkillCardNumBySN(a.m_nSN) >= nFloat_1 && Singleton<GameData>.Instance.GoldNum >= nFloat)
            {
                Singleton<GameData>.Instance.AddSkillLvUp(a.m_nSN, 1);
                Singleton<GameData>.Instance.SubSkillCardNumBySn(a.m_nSN, (int)nFloat_1);
                Singleton<GameData>.Instance.SubGoldNum((int)nFloat);
                Singleton<GameData>.Instance.SavePlayerData();
                InitSkillItemData(m_eskilltype);
                SetLoopScrollData(m_ltCurShowSkillCardData, false);
                SetRightSkillGroupData();
                m_aJinBi_Text.text = Singleton<GameData>.Instance.GoldNum.ToString();
                Singleton<GameData>.Instance.SavePlayerData();
            }
            else
            {
                // Shows a one-button message box when cards or gold are short; nothing is changed.
                Singleton<UIManager>.Instance.OpenMessageBoxOne("你自己缺点啥心里没数是嘛？", null);
            }
        }

        /// <summary>
        /// Moves the selection highlight to the clicked card and fills the detail panel from that
        /// card's skill. SetAsLastSibling draws the highlight above the card's other children. The
        /// list then scrolls to the card's index and the talent slots are rebuilt for it.
        /// </summary>
        void OnClickHotFixSkillCardButtonEvent(HotFixSkillCardButton obj)
        {
            if (m_aCurSelectSkill != null)
            {
                m_aCurSelectSkill.m_aSkillCard_SelectImage.SetActive(false);
            }
            m_aCurSelectSkill = obj;
            m_aCurSelectSkill.m_aSkillCard_SelectImage.SetActive(true);
            m_aCurSelectSkill.m_aSkillCard_SelectImage.transform.localPosition = new Vector3(3.3f, -57f, 0);
            m_aCurSelectSkill.m_aSkillCard_SelectImage.transform.SetAsLastSibling();

            SkillData aSkillData = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(m_aCurSelectSkill.m_nSN);
            m_aCurSkill_Icon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aSkillData.SkillIconPath);
            m_aCurSkill_Name.text = aSkillData.m_strSkillName;
            m_aCurSkill_CD.text = aSkillData.m_fCD.ToString() + "s";
            m_aCurSkill_NengLiang.text = aSkillData.m_nMagicCost.ToString();
            m_aCurSkill_XiangXiJiNengMiaoShu.text = MyTools.GetSkillDescribe(aSkillData, Singleton<GameData>.Instance.GetSkillLvBySN(aSkillData.m_nSN));
            m_aCurSkill_CuLueJINengMiaoShu.text = MyTools.GetSkillShortDescribe(aSkillData, Singleton<GameData>.Instance.GetSkillLvBySN(aSkillData.m_nSN));

            m_aLoopScrollSkillCard.SrollToCell(m_aCurSelectSkill.idx, 1000);
            SetTianFuData();
        }

        /// <summary>
        /// Same slot rebuild as SetTianFuData_2, but if a card is selected, its skill replaces the
        /// first list entry as the source of break level, talents and slot count. The first-entry
        /// lookup still runs, so the list must have a real skill at index 0.
        /// </summary>
        void SetTianFuData()
        {
            T_Random_SkillType aSkillLP = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(m_ltCurShowSkillCardData[0].nSN).ltRandom_SkillType[0];
            int nLv_2 = Singleton<GameData>.Instance.GetSkillBreakLvBySN(m_ltCurShowSkillCardData[0].nSN);
            List<SubTalentData> aTalent = Singleton<GameData>.Instance.GetTalentDataBySkillSN(m_ltCurShowSkillCardData[0].nSN);
            int aTalentCount = 0;
            if (aTalent != null)
                aTalentCount = aTalent.Count;
            int num = Singleton<GameData>.Instance.GetCurrentSoltNumBySN_AND_BreakLv(m_ltCurShowSkillCardData[0].nSN, nLv_2);
            if (m_aCurSelectSkill != null)
            {
                aSkillLP = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(m_aCurSelectSkill.m_nSN).ltRandom_SkillType[0];
                nLv_2 = Singleton<GameData>.Instance.GetSkillBreakLvBySN(m_aCurSelectSkill.m_nSN);
                aTalent = Singleton<GameData>.Instance.GetTalentDataBySkillSN(m_aCurSelectSkill.m_nSN);
                if (aTalent != null)
                    aTalentCount = aTalent.Count;
                num = Singleton<GameData>.Instance.GetCurrentSoltNumBySN_AND_BreakLv(m_aCurSelectSkill.m_nSN, nLv_2);
            }

            foreach (var item in m_lHotFixSkillTianFuPrefab)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(item.m_aObj);
            }
            m_lHotFixSkillTianFuPrefab.Clear();
            for (int i = 0; i < num; i++)
            {
                    GameObject aSGo = Singleton<ResouceLoadManager>.Instance.LoadObj("Assets/Art/pgbundle/UI/package_hotfix_skillui/CurSkill_TianFu.prefab");
                    aSGo.transform.SetParent(m_aCurSkill_Content.transform);
                    aSGo.transform.localScale = Vector3.one;
                DesignTalentData dData = null;
                Debug.Log("aTalent.Count:::" + (aTalent != null ? aTalent.Count : 0).ToString());
                Debug.Log("i:::::" + i.ToString());
                if (aTalent != null && aTalent.Count > i)
                    dData = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.E_Talent, aTalent[i].nTalentSN);
                if (aTalent != null && aTalentCount != 0 && dData != null)
                {
                    Sprite temp = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas("Assets/Art/pgbundle/package_altas_hotfix_skillui/SkillUINew.spriteatlas:tian_fu");
                    m_lHotFixSkillTianFuPrefab.Add(new HotFixSkillTianFuPrefab(aSGo.transform));
                    m_lHotFixSkillTianFuPrefab[i].SetData(temp, dData.strShowName, true);
                    aTalentCount--;
                }
                else
                {
                    Sprite temp = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas("Assets/Art/pgbundle/package_altas_hotfix_skillui/SkillUINew.spriteatlas:dan_dao_tian_fu_ao_cao");
                    m_lHotFixSkillTianFuPrefab.Add(new HotFixSkillTianFuPrefab(aSGo.transform));
                    m_lHotFixSkillTianFuPrefab[i].SetData(temp, "", false);
                }
            }
        }



        /// <summary>
        /// Looks up an icon path in a config table, with the skill type's enum value as the row
        /// index and the quality's as the column index. Both must be within the table's bounds.
        /// </summary>
        string GetBaoShiPath(T_Random_SkillType aSkillLP, T_Quality aTalentQua)
        {
            return Singleton<GameRunTimeData>.Instance.m_aConfigData.ltTalentBaoShiIcon[(int)aSkillLP][(int)aTalentQua];
        }

        string GetAoCaoPath(T_Random_SkillType aSkillLp, T_Quality aTalentQua)
        {
            return Singleton<GameRunTimeData>.Instance.m_aConfigData.ltTalentAoCaoIcon[(int)aSkillLp][(int)aTalentQua];
        }

        /// <summary>
        /// Equips the selected card. The target slot n is the next index if the saved list has
        /// fewer than four entries, else the first entry that is 0. If neither applies, n stays 0.
        /// Example: [12, 0, 7, 0] gives n 1, and [12, 5, 7, 9] gives n 0.
        /// </summary>
        void OnClickShangZhenButtonEvent(int obj)
        {
            List<int> arr = Singleton<GameData>.Instance.GetCurSelectSkill();
            int n = 0;
            if (arr.Count < 4)
            {
                n = arr.Count;
            }
            else {
                for (int i = 0; i < arr.Count; i++)
                {
                    if (arr[i] == 0)
                    {
                        n = i;
                        break;
                    }
                }
            }
            // n of 0 with slot 0 already filled means no free slot. Instead the replacement window
            // opens with the selected SN, and it finishes through OnShangZhenUI_SkillClickEvent.
            if (n == 0)
            {
                if (m_lShangZhenSkill[0].m_aSkillData != null)
                {
                    m_aHotFixShangZhenUI.Open();
                    m_aHotFixShangZhenUI.SetData(m_aCurSelectSkill.m_nSN);
                    m_aCurSelectSkill.m_aSkillCard_SelectImage.SetActive(false);
                    return;
                }
            }
            SkillData aSkillData = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(m_aCurSelectSkill.m_nSN);
            Debug.Log("n::::" + n);
            m_lShangZhenSkill[n].SetData(aSkillData);

            // The saved list is rewritten from the four buttons, 0 for an empty button, so it
            // always ends with four entries in slot order.
            arr.Clear();
            foreach (var item in m_lShangZhenSkill)
            {
                if (item.m_aSkillData != null)
                {
                    arr.Add(item.m_aSkillData.m_nSN);
                }
                else
                    arr.Add(0);
            }

            // Disables the equip button on this card once it has been placed.
            m_aCurSelectSkill.m_aButtonGroup_ShangZhen.interactable = false;
            Singleton<GameData>.Instance.SavePlayerData();
        }

        /// <summary>
        /// Refreshes the whole screen after a group switch. It refills the list, clears all four
        /// equipped buttons, then loads each nonzero SN from the saved list by finding it in
        /// PlayerSkill. If the SN is not among the player's skills, that slot is set to null.
        /// </summary>
        void RefreshSelectGroup()
        {
            InitSkillItemData(m_eskilltype);
            SetLoopScrollData(m_ltCurShowSkillCardData, true);

            for (int i = 0; i < m_lShangZhenSkill.Count; i++)
            {
                m_lShangZhenSkill[i].SetData(null);
            }

            for (int i = 0; i < Singleton<GameData>.Instance.GetCurSelectSkill().Count; i++)
            {
                int nSN = Singleton<GameData>.Instance.GetCurSelectSkill()[i];
                if (nSN != 0)
                {
                    SkillData aSkillTemp = Singleton<GameRunTimeData>.Instance.PlayerSkill.Find(b => b.m_nSN == nSN);
                    m_lShangZhenSkill[i].SetData(aSkillTemp);
                }
                else
                {
                    m_lShangZhenSkill[i].SetData(null);
                }
            }
        }

        /// <summary>
        /// Row callback from the scroll view: sends cell data a and its index to the wrapper stored
        /// under the cell's name. Cells without a wrapper are skipped.
        /// </summary>
        void OnSetScrollCellContent(Transform aTran, object a, int idx)
        {
            if (mapLoopItem.ContainsKey(aTran.name))
            {
                mapLoopItem[aTran.name].ScrollCellContent(a, idx);
            }

        }
    
    }
}
