/*
 * Runs the skill loadout screen: a scrolling list of the player's owned skills that are not in the
 * current selection, four slot buttons holding the selection, five group toggles and nine
 * type-filter toggles. InitLoadSucceeObj binds the scene objects, and OnUIOpen then runs DevInit
 * to build the toggles, fill the list and load the slots from GameData. Clicking a list cell makes
 * it the pending skill and opens the detail panel, and clicking a slot then places that skill
 * there. Dragging one slot onto another swaps them through four pointer callbacks that record slot
 * indices in shared fields. Both paths write all four slot SNs back to GameData, with 0 for an
 * empty slot, and save.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System;

namespace HotFix
{
    public class HotFixSkillUILogic : HotFixUIBase
    {

        /// <summary>
        /// The four slot buttons. Index i here is the JiaohuanComponent tag set in
        /// InitLoadSucceeObj and also position i of GameData's current selection list.
        /// </summary>
        public List<HotFixLobbyMiniSkillButton> ltSelectSkill = new List<HotFixLobbyMiniSkillButton>();

        public HotFixLobbyUILogic m_aHotFixLobbyUILogic;
        public List<HotFixMyToggle> ltSkillGroupToggle = new List<HotFixMyToggle>();

        /// <summary>
        /// Type-filter toggles, created once in DevInit; a toggle's index is cast to
        /// T_Show_SkillType in OnSkillToggleBtn.
        /// </summary>
        private List<HotFixMyToggle> ltSkillToggle = new List<HotFixMyToggle>();
        private string strPath = "Assets/Art/pgbundle/UI/package_skillui/SkillButton.prefab";
        public UnityEngine.UI.Button m_aBG;
        public GameObject m_aCommonBackBtn;
        public ToggleGroup m_aToggleGroup;
        public UnityEngine.UI.LoopScrollRect m_aLoopScrollRect;
        public HotFixSkillUpUIData m_aSkillUpUIData;
        public HotFixLobbySkillButton m_aCurSkill;
        public GameObject m_aSkillToggleObj;
        public ToggleGroup m_aSkillToggleGroup;

        public GameObject m_aLeftDownTweenPlayer;

        public GameObject m_aSkillGroupObj;
        public Text m_aGoldText;
        public HotFixMyToggle m_aMyToggle;
        

        /// <summary>
        /// Owned skills that are not in any slot, sorted by SortSkillItemData and rebuilt by
        /// InitSkillItemData.
        /// </summary>
        private List<SkillItemData> m_ltAllSkillItemData = new List<SkillItemData>();
        private T_Show_SkillType m_eCurSkillType = T_Show_SkillType.T_Show_AllSkill;
        /// <summary>
        /// The list last given to the scroll view. With the All filter, or after DevInit, it is the
        /// same list object as m_ltAllSkillItemData, so edits made in OnMiniSkillButtonClick reach
        /// both.
        /// </summary>
        private List<SkillItemData> m_ltCurShowSkillItemData = new List<SkillItemData>();
        private string strSkillTogglePath = "Assets/Art/pgbundle/UI/package_skillui/SkillToggle.prefab";

        /// <summary>
        /// Slot index where a drag started; -1 once reset.
        /// </summary>
        private int m_aDragSkillSN = 0;
        private int m_aDragEndSkillSn = 0;
        /// <summary>
        /// Set by OnDragEvent and read in OnEndDragEvent to tell whether a drag was in progress.
        /// </summary>
        private bool m_bDrag = false;
        /// <summary>
        /// Slot index the pointer last entered; ExchangeData uses it as the drop target.
        /// </summary>
        private int m_aPointEnterSkillSN = 0;
        private int m_aPointExitSkill = 0;
        /// <summary>
        /// Whether the pointer is over a slot, as last reported by an enter or exit event.
        /// </summary>
        private bool m_bPoint = false;

         
         

        /// <summary>
        /// Wrappers for pooled scroll cells, keyed by the cell GameObject's name. Entries are added
        /// in OnAddNewItemEvent, dropped in OnDelItemEvent and looked up in OnSetScrollCellContent.
        /// </summary>
        private Dictionary<string, HotFixLobbySkillButton> mapLoopItem = new Dictionary<string, HotFixLobbySkillButton>();
        /// <summary>
        /// Sets the window level and resource path before the UI object is loaded.
        /// </summary>
        public override void Init()
        {
            base.Init();
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("skillui");
        }

        /// <summary>
        /// Subscribes to the refresh command so that skill changes made elsewhere redraw this
        /// screen; RemoveListener undoes it with the same delegate.
        /// </summary>
        protected override void AddListener()
        {
            base.AddListener();
            HotFixSingleton<HotFixCommandManager>.Instance.VAddListener(OnHandleRefreshSkillOrPet, HotFixCommandType.CmdType_RefreshSkillOrPet);
        }


        protected override void RemoveListener()
        {
            base.RemoveListener();
            HotFixSingleton<HotFixCommandManager>.Instance.VRemoveListener(OnHandleRefreshSkillOrPet, HotFixCommandType.CmdType_RefreshSkillOrPet);
        }

        private void OnHandleRefreshSkillOrPet(HotFixIEngineCommandData cmd)
        {
            RefreshSkillOrPet();
        }

        /// <summary>
        /// Binds scene objects after the UI prefab has loaded. It must run before OnUIOpen, because
        /// DevInit and the drag wiring use the fields it sets.
        /// </summary>
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();

            // 上方UI
            m_aBG = Find("BG (1)", null).GetComponent<UnityEngine.UI.Button>();
            m_aBG.onClick.AddListener(OnCancelButton);
            m_aCommonBackBtn = Find("Skill_CommonBackBtn", null).gameObject;
            var abackButton = Find("Button", m_aCommonBackBtn.transform).GetComponent<UnityEngine.UI.Button>();
            abackButton.onClick.AddListener(OnBackEvent);
            m_aToggleGroup = Find("Skill_ToggleGroup", null).GetComponent<ToggleGroup>();

            //选择好的卡牌 显示区
            HotFixLobbyMiniSkillButton aLobbyMiniSkillButtonTemp = new HotFixLobbyMiniSkillButton(Find("Skill_ltSelectSkill_0", null).gameObject.transform);
            var aJiaohuanComponent = aLobbyMiniSkillButtonTemp.m_aObj.parent.GetComponent<JiaohuanComponent>();
            // Tags slot 0. The drag callbacks get this value back as their sn argument, and
            // ExchangeData compares it with list indices.
            aJiaohuanComponent.m_aObject = 0;
            ltSelectSkill.Add(aLobbyMiniSkillButtonTemp);

            aLobbyMiniSkillButtonTemp = new HotFixLobbyMiniSkillButton(Find("Skill_ltSelectSkill_1", null).gameObject.transform);
            aJiaohuanComponent = aLobbyMiniSkillButtonTemp.m_aObj.parent.GetComponent<JiaohuanComponent>();
            aJiaohuanComponent.m_aObject = 1;
            ltSelectSkill.Add(aLobbyMiniSkillButtonTemp);

            aLobbyMiniSkillButtonTemp = new HotFixLobbyMiniSkillButton(Find("Skill_ltSelectSkill_2", null).gameObject.transform);
            aJiaohuanComponent = aLobbyMiniSkillButtonTemp.m_aObj.parent.GetComponent<JiaohuanComponent>();
            aJiaohuanComponent.m_aObject = 2;
            ltSelectSkill.Add(aLobbyMiniSkillButtonTemp);

            aLobbyMiniSkillButtonTemp = new HotFixLobbyMiniSkillButton(Find("Skill_ltSelectSkill_3", null).gameObject.transform);
            aJiaohuanComponent = aLobbyMiniSkillButtonTemp.m_aObj.parent.GetComponent<JiaohuanComponent>();
            aJiaohuanComponent.m_aObject = 3;
            ltSelectSkill.Add(aLobbyMiniSkillButtonTemp);
            


            //  忽略看不到的UI
            m_aLoopScrollRect = Find("Skill_LoopScrollRect", null).GetComponent<LoopScrollRect>();

            //拖拽中的UI
            var atemp = Find("Skill_SkillUpUIData", null);
            m_aSkillUpUIData = new HotFixSkillUpUIData(atemp.transform);


            //已选中技能UI
            var aCurSkillParent = Find("Skill_CurSkill", null);
            m_aCurSkill = new HotFixLobbySkillButton(aCurSkillParent);
            
             
            m_aSkillToggleObj = Find("Skill_SkillToggleObj", null).gameObject;
            m_aSkillToggleGroup = Find("Skill_ToggleGroup", null).GetComponent<ToggleGroup>();
            m_aLeftDownTweenPlayer = Find("Skill_LeftDownTweenPlayer", null).GetComponent<GameObject>();
            m_aSkillGroupObj = Find("Skill_SkillGroupObj", null).GetComponent<GameObject>();
            m_aGoldText = Find("Skill_GoldText", null).GetComponent<Text>();

            var atempTran = Find("Skill_ltSkillToggle_0", null);
            m_aMyToggle = new HotFixMyToggle(atempTran);
            ltSkillGroupToggle.Add(m_aMyToggle);
            atempTran = Find("Skill_ltSkillToggle_1", null);
            m_aMyToggle = new HotFixMyToggle(atempTran);
            ltSkillGroupToggle.Add(m_aMyToggle);
            atempTran = Find("Skill_ltSkillToggle_2", null);
            m_aMyToggle = new HotFixMyToggle(atempTran);
            ltSkillGroupToggle.Add(m_aMyToggle);
            atempTran = Find("Skill_ltSkillToggle_3", null);
            m_aMyToggle = new HotFixMyToggle(atempTran);
            ltSkillGroupToggle.Add(m_aMyToggle);
            atempTran = Find("Skill_ltSkillToggle_4", null);
            m_aMyToggle = new HotFixMyToggle(atempTran);
            ltSkillGroupToggle.Add(m_aMyToggle);

            // List-cell clicks make a skill pending. The detail panel's click reports a slot
            // index, which OnShangZhengClickEvent turns into a slot click.
            m_aLoopScrollRect.OnClickScrollItemCallEvent = OnClickScrollItemCallEvent;
            m_aSkillUpUIData.OnShangZhengClickEvent = OnShangZhengClickEvent;
            var aButton = Find("Button", m_aCommonBackBtn.transform).GetComponent<UnityEngine.UI.Button>();
            aButton.onClick.AddListener(OnClickBackButton);
        }


        /// <summary>
        /// Stores the slot just left and the pointer-over flag, which OnEndDragEvent checks.
        /// </summary>
        public void OnPointerExitEvent(object sn, bool temp)
        {
            m_aPointExitSkill = (Int32)sn;
            m_bPoint = temp;
        }

        /// <summary>
        /// Swaps only when a drag was running, the pointer is over a slot and the start index has
        /// not been reset. Example: a drag starts on slot 0, the pointer enters slot 2 and the drag
        /// ends with sn 0, so slots 0 and 2 swap.
        /// </summary>
        public void OnEndDragEvent(object sn, bool temp)
        {
            m_aDragEndSkillSn = (Int32)sn;

            if (m_bDrag)
            {
                if (m_bPoint && m_aDragSkillSN != -1)
                {
                    ExchangeData();
                    // Returning here leaves m_bDrag unchanged; ExchangeData has already reset the
                    // indices.
                    return;
                }
                else
                {
                    ReleseDragData();
                }
            }

            // Reached only when no swap took place; the flag takes the value the component
            // reported.
            m_bDrag = temp;
        }
        public void OnPointerEnterEvent(object sn, bool temp)
        {
            m_aPointEnterSkillSN = (Int32)sn;
            m_bPoint = temp;
        }
        public void OnDragEvent(object sn, bool temp)
        {
            m_aDragSkillSN = (Int32)sn;
            m_bDrag = temp;
        }
        public override void UpdateTick(float deltaTime)
        {
            base.UpdateTick(deltaTime);
        }

        /// <summary>
        /// Swaps the data of slot m_aDragEndSkillSn with slot m_aPointEnterSkillSN. Nothing happens
        /// when they are equal or when either index is not 0..3, because the inner loop skips j ==
        /// i and needs j to match.
        /// </summary>
        private void ExchangeData()
        {
            for (int i = 0; i < ltSelectSkill.Count; i++)
            {
                if (i == m_aDragEndSkillSn)
                {
                    for (int j = 0; j < ltSelectSkill.Count; j++)
                    {
                        if (i == j)
                        {

                        }
                        else
                        {
                            if (j == m_aPointEnterSkillSN)
                            {
                                var aTemp = ltSelectSkill[j].m_aSkillData;
                                ltSelectSkill[j].SetData(ltSelectSkill[i].m_aSkillData);
                                ltSelectSkill[i].SetData(aTemp);
                                //数据要保存进去
                                var aCurSelectSkillData = Singleton<GameData>.Instance.GetCurSelectSkill();
                                // Clears the list, then appends in slot order so that list
                                // position i matches slot i; DevInit and RefreshSelectGroup read
                                // it back in that order.
                                aCurSelectSkillData.Clear();
                                List<SkillData> ltTemps = new List<SkillData>();
                                for (int z = 0; z < ltSelectSkill.Count; z++)
                                {
                                    ltTemps.Add(ltSelectSkill[z].m_aSkillData);
                                    if (ltSelectSkill[z].m_aSkillData != null)
                                    {
                                        aCurSelectSkillData.Add(ltSelectSkill[z].m_aSkillData.m_nSN);
                                    }
                                    else
                                    {
                                        aCurSelectSkillData.Add(0);
                                    }
                                }
                                Singleton<GameData>.Instance.SavePlayerData();
                                // A swap does not change which skills are selected, so the rebuilt
                                // list holds the same entries; the scroll view is not refilled
                                // here.
                                InitSkillItemData();
                                ReleseAllDragData();
                                break;
                            }
                        }
                    }
                    return;
                }
            }

        }

        /// <summary>
        /// Clears only the index on the side given by each flag: the end index when dragging,
        /// otherwise the start index; the exit index when the pointer is over a slot, otherwise the
        /// enter index.
        /// </summary>
        private void ReleseDragData()
        {
            if (m_bDrag == true)
                m_aDragEndSkillSn = -1;
            if (m_bDrag == false)
                m_aDragSkillSN = -1;
            if (m_bPoint == false)
                m_aPointEnterSkillSN = -1;
            if (m_bPoint == true)
                m_aPointExitSkill = -1;
        }
        /// <summary>
        /// Resets every index to -1 after a swap, which blocks a repeat swap in OnEndDragEvent
        /// until a new drag sets m_aDragSkillSN. The flags are left as they are.
        /// </summary>
        private void ReleseAllDragData()
        {
            m_aDragSkillSN = -1;
            m_aPointEnterSkillSN = -1;
            m_aPointExitSkill = -1;
            m_aDragEndSkillSn = -1;
        }


        private void OnBackEvent()
        {
            Close();
        }


        #region 事件部分
        /// <summary>
        /// Runs DevInit on every open, then wires the drag callbacks onto the JiaohuanComponent of
        /// each slot's parent, the same components tagged in InitLoadSucceeObj.
        /// </summary>
        public override void OnUIOpen()
        {
            base.OnUIOpen();
            DevInit();

            foreach (var aLobbyMiniSkillButtonTemp in ltSelectSkill)
            {
                var aJiaohuanComponent = aLobbyMiniSkillButtonTemp.m_aObj.parent.GetComponent<JiaohuanComponent>() as JiaohuanComponent;
                aJiaohuanComponent.OnDragEvent = OnDragEvent;
                aJiaohuanComponent.OnPointerEnterEvent = OnPointerEnterEvent;
                aJiaohuanComponent.OnEndDragEvent = OnEndDragEvent;
                aJiaohuanComponent.OnPointerExitEvent = OnPointerExitEvent;
            }
        }

        /// <summary>
        /// arg2 is a slot index into ltSelectSkill, so a click in the detail panel follows the same
        /// placement path as a direct slot click.
        /// </summary>
        private void OnShangZhengClickEvent(SkillData arg1, int arg2)
        {
            var aLobbyMiniSkillButton = ltSelectSkill[arg2];
            OnMiniSkillButtonClick(arg1, aLobbyMiniSkillButton);
        }
        
        #endregion
        public void RefreshGold()
        {
            m_aGoldText.text = MyTools.GetNumString(Singleton<GameData>.Instance.GoldNum);
        }
        /// <summary>
        /// Called by the refresh command. It redraws gold, the pending list cell, every slot, the
        /// visible cells and the detail skill, but does not rebuild the list contents.
        /// </summary>
        public void RefreshSkillOrPet()
        {
            RefreshGold();

            if (m_aCurSelectSkill != null)
            {
                m_aCurSelectSkill.RefreshSkillData();
            }

            foreach (var aLobbyMiniSkillButton in ltSelectSkill)
            {
                aLobbyMiniSkillButton.RefreshSkillData();
            }
            //刷新所有的
            m_aLoopScrollRect.RefreshCells();

            if (m_aCurSkill != null)
                m_aCurSkill.RefreshSkillData();
        }

       

        /// <summary>
        /// nIndex runs 0..8 and is cast directly to the filter enum. Only a toggle turning on acts,
        /// and nothing happens before the skill list has been filled.
        /// </summary>
        private void OnSkillToggleBtn(int nIndex, bool bOn)
        {
            if (m_ltAllSkillItemData.Count == 0) return;
            if (bOn)
            {
                T_Show_SkillType etype = (T_Show_SkillType)nIndex;
                m_eCurSkillType = etype;
                RefreshListSkill(m_eCurSkillType);
            }
        }

        private void RefreshListSkill(T_Show_SkillType eType)
        {
            List<SkillItemData> listdata = null;
            if (eType == T_Show_SkillType.T_Show_AllSkill)
            {
                listdata = m_ltAllSkillItemData;
            }
            else
            {
                // Builds a new filtered list, so later edits to the shown list do not reach
                // m_ltAllSkillItemData; only the All filter shares the master list.
                listdata = m_ltAllSkillItemData.Where(a => a.m_aSkillData.ltShowSkillType.Contains(eType)).ToList<SkillItemData>();
            }
            SetLoopScrollData(listdata);

        }

        /// <summary>
        /// n runs 0..4 and is stored as the current group in GameData. RefreshSelectGroup then
        /// rebuilds the list and slots from GetCurSelectSkill, and the first type toggle is turned
        /// back on. ltSkillToggle must already be filled, which is why DevInit builds it before
        /// touching the group toggles.
        /// </summary>
        private void OnSelectSkillGroup(int n, bool bOn)//01234
        {

            Debug.Log("OnSelectSkillGroup " + n);
            if (bOn)
            {
                Singleton<GameData>.Instance.CurSelectSkillGroupIndxe = n;

                RefreshSelectGroup();

                foreach (var tempItem in ltSelectSkill)
                {
                    //加拖拽系统
                    var aJiaohuanComponent = tempItem.m_aObj.GetComponent<JiaohuanComponent>() as JiaohuanComponent;
                    if (aJiaohuanComponent != null)
                    {
                        aJiaohuanComponent.OnDragEvent = OnDragEvent;
                        aJiaohuanComponent.OnPointerEnterEvent = OnPointerEnterEvent;
                        aJiaohuanComponent.OnEndDragEvent = OnEndDragEvent;
                        aJiaohuanComponent.OnPointerExitEvent = OnPointerExitEvent;
                    }
                }
                ltSkillToggle[0].aToggle.isOn = true;
            }
        }
        /// <summary>
        /// OnSelectSkillGroup1 to OnSelectSkillGroup5 map to group indices 0 to 4.
        /// </summary>
        public void OnSelectSkillGroup1(bool bOn)
        {
            OnSelectSkillGroup(0, bOn);
        }

        public void OnSelectSkillGroup2(bool bOn)
        {
            OnSelectSkillGroup(1, bOn);
        }
        public void OnSelectSkillGroup3(bool bOn)
        {
            OnSelectSkillGroup(2, bOn);
        }
        public void OnSelectSkillGroup4(bool bOn)
        {
            OnSelectSkillGroup(3, bOn);
        }
        public void OnSelectSkillGroup5(bool bOn)
        {
            OnSelectSkillGroup(4, bOn);
        }


        /// <summary>
        /// Runs on each open. Type toggles are created only on the first call; later calls just
        /// turn toggle 0 on again. Slot click handlers and group toggle handlers are reassigned
        /// every time.
        /// </summary>
        public void DevInit()
        {

            RefreshGold();

            mapLoopItem.Clear();
            foreach (var aLobbyMiniSkillButton in ltSelectSkill)
            {
                aLobbyMiniSkillButton.OnButtonEvent = OnMiniSkillButtonClick;
            }

            #region 
            if (ltSkillToggle.Count == 0)
            {
                // Nine filter toggles, each named from StringData.SkillToggleName by index.
                int nMaxSkillType = 9;
                for (int i = 0; i < nMaxSkillType; i++)
                {
                    var atemp = Singleton<ResouceLoadManager>.Instance.LoadObj(strSkillTogglePath);
                    atemp.transform.SetParent(m_aSkillToggleObj.transform, false);
                    var aMyTogle = new HotFixMyToggle(atemp.transform);
                    ltSkillToggle.Add(aMyTogle);
                    // Copies the loop index, because a lambda that captured i itself would see its
                    // final value, 9.
                    int nIndex = i;
                    aMyTogle.OnSelectEvent = (bool bOn) => { OnSkillToggleBtn(nIndex, bOn); };
                    aMyTogle.aToggle.group = m_aSkillToggleGroup;
                    aMyTogle.SetName(StringData.SkillToggleName[i]);
                    if (i == 0)
                        aMyTogle.aToggle.isOn = true;
                }
            }
            else
            {
                ltSkillToggle[0].aToggle.isOn = true;
            }
            #endregion

            #region 选择技能页面
            for (int i = 0; i < ltSkillGroupToggle.Count; i++)
            {
                int n = i;
                ltSkillGroupToggle[i].OnSelectEvent = (bool bOn) => { OnSelectSkillGroup(n, bOn); };
            }
            // Turning on the stored group's toggle can fire OnSelectSkillGroup, which uses
            // ltSkillToggle[0]. The stored index must be 0..4.
            ltSkillGroupToggle[Singleton<GameData>.Instance.CurSelectSkillGroupIndxe].aToggle.isOn = true;
            #endregion
            InitSkillItemData();
            SetLoopScrollData(m_ltAllSkillItemData);

            // Fills slots from the saved SNs, so the list must not hold more than four entries. An
            // SN that is not in PlayerSkill makes List.Find return null, which leaves that slot
            // empty, the same as 0.
            for (int i = 0; i < Singleton<GameData>.Instance.GetCurSelectSkill().Count; i++)
            {
                int nSkillSn = Singleton<GameData>.Instance.GetCurSelectSkill()[i];
                if (nSkillSn != 0)
                {
                    var aSkillTemp = Singleton<GameRunTimeData>.Instance.PlayerSkill.Find(b => b.m_nSN == nSkillSn);
                    ltSelectSkill[i].SetData(aSkillTemp);
                }
                else
                {
                    ltSelectSkill[i].SetData(null);
                }
            }

        }

        //排序 未 精 稀 罕 流   在1级 
        private void InitSkillItemData()
        {
            m_ltAllSkillItemData.Clear();
            for (int i = 0; i < Singleton<GameRunTimeData>.Instance.PlayerSkill.Count; i++)
            {
                //过滤一下 在选中的技能中的技能
                if (Singleton<GameData>.Instance.GetCurSelectSkill().Contains(Singleton<GameRunTimeData>.Instance.PlayerSkill[i].m_nSN))
                {

                }
                else
                {
                    var skilltemp = new SkillItemData();
                    skilltemp.m_aSkillData = Singleton<GameRunTimeData>.Instance.PlayerSkill[i];
                    skilltemp.bUnLock = Singleton<GameData>.Instance.HasSkillUnLock(Singleton<GameRunTimeData>.Instance.PlayerSkill[i].m_nSN);
                    skilltemp.nSN = Singleton<GameRunTimeData>.Instance.PlayerSkill[i].m_nSN;
                    m_ltAllSkillItemData.Add(skilltemp);

                }
            }

            SortSkillItemData(m_ltAllSkillItemData);
        }

        /// <summary>
        /// Keeps the list reference but gives the scroll view an array copy. Later changes to the
        /// list only show after another call here. bRefill true resets the scroll position; false
        /// redraws in place.
        /// </summary>
        private void SetLoopScrollData(List<SkillItemData> arr, bool bRefill = true)
        {
            m_ltCurShowSkillItemData = arr;
            m_aLoopScrollRect.totalCount = arr.Count;
            m_aLoopScrollRect.SetObjectsToFill(arr.ToArray(), OnSetScrollCellContent);
            m_aLoopScrollRect.OnAddNewItemEvent = OnAddNewItemEvent;
            m_aLoopScrollRect.OnDelItemEvent = OnDelItemEvent;
            if (bRefill)//是否重置location
            {
                m_aLoopScrollRect.RefillCells();
            }
            else
            {
                m_aLoopScrollRect.RefreshCells();
            }
        }

        private void OnDelItemEvent(Transform aObj)
        {
            if (mapLoopItem.ContainsKey(aObj.name))
            {
                mapLoopItem.Remove(aObj.name);
            }
        }

        /// <summary>
        /// Wraps each newly created cell; a cell whose name is already present replaces the old
        /// wrapper.
        /// </summary>
        private void OnAddNewItemEvent(GameObject aObj)
        {
            var aSkillButton = new HotFixLobbySkillButton(aObj.transform);
            aSkillButton.OnClickScrollItemCallEvent = OnClickScrollItemCallEvent;
            if (!mapLoopItem.ContainsKey(aObj.name))
            {
                mapLoopItem.Add(aObj.name, aSkillButton);
            }
            else
            {
                mapLoopItem[aObj.name] = aSkillButton;
            }
        }

        /// <summary>
        /// A cell with no wrapper in mapLoopItem is left unfilled.
        /// </summary>
        private void OnSetScrollCellContent(Transform aTran, System.Object a, Int32 idx)
        {
            if (mapLoopItem.ContainsKey(aTran.name))
            {
                mapLoopItem[aTran.name].ScrollCellContent(a);
            }
        }

        /// <summary>
        /// Sorts unlocked entries before locked ones, then by ascending quality, then by ascending
        /// SN. Example: an unlocked quality-2 skill comes before a locked quality-1 skill, and
        /// unlocked quality-1 SN 3 comes before SN 7.
        /// </summary>
        private void SortSkillItemData(List<SkillItemData> lt)
        {
            //a 未 精 稀 罕 流 
            lt.Sort(delegate (SkillItemData a, SkillItemData b)
            {
                if (a.bUnLock && !b.bUnLock) return -1;
                if (!a.bUnLock && b.bUnLock) return 1;
                if (a.m_aSkillData.m_eQuality > b.m_aSkillData.m_eQuality) return 1;
                else if (a.m_aSkillData.m_eQuality == b.m_aSkillData.m_eQuality)
                {
                    if (a.m_aSkillData.m_nSN > b.m_aSkillData.m_nSN) return 1;
                    else return -1;
                }
                else
                    return -1;
            });
        }

        /// <summary>
        /// The list cell waiting to be placed into a slot; null means no placement is pending.
        /// OnUserButtonEvent sets it and OnCancelButton clears it.
        /// </summary>
        private HotFixLobbySkillButton m_aCurSelectSkill;
        /// <summary>
        /// Empties all four slots first, so slots beyond the length of the saved selection stay
        /// empty.
        /// </summary>
        void RefreshSelectGroup()
        {
            InitSkillItemData();
            SetLoopScrollData(m_ltAllSkillItemData);
            for (int i = 0; i < ltSelectSkill.Count; i++)
            {
                ltSelectSkill[i].SetData(null);
            }

            for (int i = 0; i < Singleton<GameData>.Instance.GetCurSelectSkill().Count; i++)
            {
                int nSkillSn = Singleton<GameData>.Instance.GetCurSelectSkill()[i];
                if (nSkillSn != 0)
                {
                    var aSkillTemp = Singleton<GameRunTimeData>.Instance.PlayerSkill.Find(b => b.m_nSN == nSkillSn);
                    ltSelectSkill[i].SetData(aSkillTemp);
                }
                else
                {
                    ltSelectSkill[i].SetData(null);
                }
            }
        }

        /// <summary>
        /// When a placement is pending, the chosen skill goes into the clicked slot and leaves the
        /// shown list. Any skill it displaces returns to the list and the list is re-sorted. The
        /// scroll redraws in place and the result is saved. With nothing pending, the click toggles
        /// the detail panel for the slot's skill.
        /// </summary>
        public void OnMiniSkillButtonClick(SkillData obj, HotFixLobbyMiniSkillButton aLobbyMiniSkillButton)
        {
            if (m_aCurSelectSkill != null)
            {
                var disData = aLobbyMiniSkillButton.m_aSkillData;
                aLobbyMiniSkillButton.SetData(m_aCurSelectSkill.m_aSkillData);

                //只修改1级出现的UI
                if (disData != null)
                {
                    foreach (var item in m_ltCurShowSkillItemData)
                    {
                        if (item.nSN == m_aCurSelectSkill.m_aSkillItemData.nSN)
                        {
                            m_ltCurShowSkillItemData.Remove(item);
                            break;
                        }
                    }

                    var skilltemp = new SkillItemData();
                    skilltemp.m_aSkillData = disData;
                    // A skill that was in a slot goes back into the list marked as unlocked.
                    skilltemp.bUnLock = true;
                    skilltemp.nSN = disData.m_nSN;
                    m_ltCurShowSkillItemData.Add(skilltemp);
                    SortSkillItemData(m_ltCurShowSkillItemData);
                }
                else
                {
                    foreach (var item in m_ltCurShowSkillItemData)
                    {
                        if (item.nSN == m_aCurSelectSkill.m_aSkillItemData.nSN)
                        {
                            m_ltCurShowSkillItemData.Remove(item);
                            break;
                        }
                    }
                }

                SetLoopScrollData(m_ltCurShowSkillItemData, false);
                // Clears the pending cell and closes the panels before the selection is saved.
                OnCancelButton();



                var aCurSelectSkillData = Singleton<GameData>.Instance.GetCurSelectSkill();
                aCurSelectSkillData.Clear();
                List<SkillData> ltTemps = new List<SkillData>();
                for (int i = 0; i < ltSelectSkill.Count; i++)
                {
                    ltTemps.Add(ltSelectSkill[i].m_aSkillData);
                    if (ltSelectSkill[i].m_aSkillData != null)
                    {
                        aCurSelectSkillData.Add(ltSelectSkill[i].m_aSkillData.m_nSN);
                    }
                    else
                    {
                        aCurSelectSkillData.Add(0);
                    }
                }

                Singleton<GameData>.Instance.SavePlayerData();
                InitSkillItemData();
            }
            else
            {
                if (obj != null)
                {

                    //打开技能界面和放大
                    if (m_aSkillUpUIData.m_aObj.gameObject.activeInHierarchy == false)
                    {
                        m_aCurSkill.SetData(obj.m_nSN);
                        m_aCurSkill.Open();
                        m_aSkillUpUIData.SetData(obj);
                        m_aSkillUpUIData.Open();
                    }
                    else
                    {
                        OnCancelButton();
                    }
                }
            }
        }

        /// <summary>
        /// Leaves placement mode: clears the pending cell, closes both panels, stops the slot shake
        /// and plays the corner tween backwards.
        /// </summary>
        public void OnCancelButton()
        {
            m_aCurSelectSkill = null;
            m_aCurSkill.Close();
            m_aSkillUpUIData.Close();

            foreach (var item in ltSelectSkill)
            {
                item.PlayeShake(false);
            }
            
            TweenPlayer.PlayTweenBack(m_aLeftDownTweenPlayer);
        }

        private void OnClickScrollItemCallEvent(object obj)
        {
            var aLobbySkillButton = obj as HotFixLobbySkillButton;
            OnUserButtonEvent(aLobbySkillButton);
        }

        /// <summary>
        /// Makes the clicked cell pending, opens its detail view, shakes every slot as drop targets
        /// and plays the corner tween forwards.
        /// </summary>
        private void OnUserButtonEvent(HotFixLobbySkillButton obj)
        {
            m_aCurSelectSkill = obj;

            m_aCurSkill.SetData(m_aCurSelectSkill.m_aSkillData.m_nSN);
            m_aCurSkill.Open();
            m_aSkillUpUIData.SetData(obj.m_aSkillData);
            m_aSkillUpUIData.Open();


            foreach (var item in ltSelectSkill)
            {
                item.PlayeShake(true);
            }
            
            TweenPlayer.PlayTween(m_aLeftDownTweenPlayer);
        }

        public void OnClickBackButton()
        {
            OnBackEvent();
        }

        /// <summary>
        /// Clears the pooled scroll cells before the base release.
        /// </summary>
        public override void Release()
        {
            if (null != m_aLoopScrollRect)
                m_aLoopScrollRect.ClearCells();
            base.Release();
        }
    }
}
