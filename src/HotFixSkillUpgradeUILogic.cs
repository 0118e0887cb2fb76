/*
 * Window for breaking through a skill's level. SetData(nSN) stores the SN and rebuilds two lists
 * of rows from prefabs: attribute rows from the skill's break data and material rows from the
 * config, both read at the skill's current break level. The tupo button repeats the lookups,
 * checks the saved item counts and, on success, consumes the materials, adds world experience,
 * raises the break level, shows a message, invokes CcccloseEvent(true) and closes. Before each
 * rebuild, the rows made by the previous SetData are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace HotFix
{
    public class HotFixSkillUpgradeUILogic : HotFixUIBase
    {
        /// <summary>
        /// Set only by SetData and read by the tupo click, so SetData has to run before the button
        /// is used.
        /// </summary>
        public int m_nSN;
        /// <summary>
        /// aSkillBreak and nBreakLv are reloaded on every tupo click. Break reads ltUpData with the
        /// level from before the increase.
        /// </summary>
        public SkillBreak aSkillBreak;
        public int nBreakLv;
        /// <summary>
        /// Invoked with true only after a successful break. Failed checks close nothing and do not
        /// invoke it.
        /// </summary>
        public System.Action<bool> CcccloseEvent = null;
        public Button m_atop_ButtonBack;
        public Text m_aJinbi_TextNumber;
        public GameObject m_aShuXing_Content;
        /// <summary>
        /// Holds only the most recently created attribute row; all spawned rows are tracked in
        /// temp.
        /// </summary>
        public HotFixSkillBreakShuXing m_aHotFixSkillBreakShuXing;
        public GameObject m_aCaiLiao_Content;
        public HotFixSkillBreakCaiLiao m_aHotFixSkillBreakCaiLiao;
        public Button m_abottom_tupo;

        /// <summary>
        /// temp holds spawned attribute rows and tttemp holds spawned material rows. Each list is
        /// destroyed and cleared before its section is rebuilt.
        /// </summary>
        public List<GameObject> temp = new List<GameObject>();
        public List<GameObject> tttemp = new List<GameObject>();
        #region 生命周期
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_atop_ButtonBack = Find("top_ButtonBack").GetComponent<Button>();
            // Clearing first means a repeated load leaves exactly one back handler attached.
            m_atop_ButtonBack.onClick.RemoveAllListeners();
            m_atop_ButtonBack.onClick.AddListener(Ontop_ButtonBackClickEvent);
            m_aJinbi_TextNumber = Find("Jinbi_TextNumber").GetComponent<Text>();
            m_aShuXing_Content = Find("ShuXing_Content").gameObject;
            m_aCaiLiao_Content = Find("CaiLiao_Content").gameObject;
            m_abottom_tupo = Find("bottom_tupo").GetComponent<Button>();
            HotFixTools.ButtonAddListener(m_abottom_tupo, OnBottom_tupoClickEvent);

        }

        private void OnBottom_tupoClickEvent()
        {
            aSkillBreak= Singleton<GameRunTimeData>.Instance.GetSkillBreakDataBySN(m_nSN);
            nBreakLv= Singleton<GameData>.Instance.GetSkillBreakLvBySN(m_nSN);
            // The material list is chosen by m_eRandom_SkillType: Attack uses
            // _LtBreakSkillUpItem1, Tank uses 2, Support uses 3 and Auxiliary uses 4. Any other
            // type does nothing. The break level is the index, so level 0 reads the first entry,
            // and the list must have an entry for that level.
            switch (aSkillBreak.m_eRandom_SkillType)
            {
                case T_Random_SkillType.T_Attack:
                    var cailiao = Singleton<GameRunTimeData>.Instance.m_aConfigData._LtBreakSkillUpItem1[nBreakLv].ltNeedItem;                   
                   if (CheckCaiLiaoNum(cailiao))
                    {
                        Break(cailiao);
                    }                    
                    break;
                case T_Random_SkillType.T_Tank:
                    var cailiao1 = Singleton<GameRunTimeData>.Instance.m_aConfigData._LtBreakSkillUpItem2[nBreakLv].ltNeedItem;
                    if (CheckCaiLiaoNum(cailiao1))
                    {
                        Break(cailiao1);
                    }                       
                    break;
                case T_Random_SkillType.T_Support:
                    var cailiao2= Singleton<GameRunTimeData>.Instance.m_aConfigData._LtBreakSkillUpItem3[nBreakLv].ltNeedItem;
                    if (CheckCaiLiaoNum(cailiao2))
                    {
                        Break(cailiao2);
                    }
                    
                    break;
                case T_Random_SkillType.T_Auxiliary:
                    var cailiao3 = Singleton<GameRunTimeData>.Instance.m_aConfigData._LtBreakSkillUpItem4[nBreakLv].ltNeedItem;
                    if (CheckCaiLiaoNum(cailiao3))
                    {
                        Break(cailiao3);
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Subtracts every material, grants nWorldExp from ltUpData at the current level, and only
        /// then raises the break level. The order makes the experience come from the level just
        /// completed. The window closes without rebuilding its rows.
        /// </summary>
        private void Break(List<KeyValue> ltNeedItem)
        {
            foreach (var need in ltNeedItem)
            {
                Singleton<GameData>.Instance.SubItem(need.m_nKey, (int)need.m_nValue);
            }
            Singleton<GameData>.Instance.AddWorldExp(aSkillBreak.ltUpData[nBreakLv].nWorldExp);
            Singleton<GameData>.Instance.AddSkillBreakLvBySn(m_nSN);
            Singleton<UIManager>.Instance.OpenMessageBoxOne("咦惹~突破成功~", null);
            CcccloseEvent?.Invoke(true);
            Close();
        }

        /// <summary>
        /// Returns false at the first material whose saved record is missing or whose count is
        /// below what is needed, after showing a message box. For example, needing 5 with 3 owned
        /// fails, while 5 owned passes. An empty list returns true.
        /// </summary>
        private bool CheckCaiLiaoNum(List<KeyValue> ltNeedItem)
        {

            for (int i = 0; i < ltNeedItem.Count; i++)
            {
                var item = Singleton<GameData>.Instance.m_aSaveData.m_ltItemSaveData.Find(e => e.nSN == ltNeedItem[i].m_nKey);
                if (item != null && ltNeedItem[i].m_nValue > item.nNum)
                {
                    Singleton<UIManager>.Instance.OpenMessageBoxOne("你知道材料不够的原因是什么吗？", null);
                    return false;
                }
                else if (item == null)
                {
                    Singleton<UIManager>.Instance.OpenMessageBoxOne("你能告诉我材料不够的原因是什么吗？", null);
                    return false;
                }
            }
            return true;
        }

        private void Ontop_ButtonBackClickEvent()
        {
            Close();
        }

        public override void Init()
        {
            base.Init();
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("hotfixskillupgradeui");
        }
        #endregion

        /// <summary>
        /// Rebuilds attributes before materials; both read the stored skill's current break level.
        /// </summary>
        public void SetData(int nSN)
        {
            m_nSN = nSN;
            SetShuXingData(nSN);
            SetCaiLiaoData(nSN);
        }

        /// <summary>
        /// Uses the same type-to-config mapping as the tupo click, so the materials shown match the
        /// ones checked and consumed.
        /// </summary>
        private void SetCaiLiaoData(int nSN)
        {
            var d = Singleton<GameRunTimeData>.Instance.GetSkillBreakDataBySN(nSN);
            var breaklv = Singleton<GameData>.Instance.GetSkillBreakLvBySN(nSN);
            switch (d.m_eRandom_SkillType)
            {
                case T_Random_SkillType.T_Attack:
                    var CaiLiaoData= Singleton<GameRunTimeData>.Instance.m_aConfigData._LtBreakSkillUpItem1[breaklv];
                    SetCaiLiao(CaiLiaoData);
                    break;
                case  T_Random_SkillType.T_Tank:
                    var CaiLiaoData1 = Singleton<GameRunTimeData>.Instance.m_aConfigData._LtBreakSkillUpItem2[breaklv];
                    SetCaiLiao(CaiLiaoData1);
                    break;
                case  T_Random_SkillType.T_Support:
                    var CaiLiaoData2 = Singleton<GameRunTimeData>.Instance.m_aConfigData._LtBreakSkillUpItem3[breaklv];
                    SetCaiLiao(CaiLiaoData2);
                    break;
                case  T_Random_SkillType.T_Auxiliary:
                    var CaiLiaoData3= Singleton<GameRunTimeData>.Instance.m_aConfigData._LtBreakSkillUpItem4[breaklv];
                    SetCaiLiao(CaiLiaoData3);
                    break;
            }
        }

        /// <summary>
        /// Destroys the previous material rows, then spawns one row per needed item. Each row shows
        /// the item name, the owned count (0 when the save has no record) and the needed count.
        /// </summary>
        private void SetCaiLiao(BreakSkillUpItem Item)
        {
            foreach (var go in tttemp)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(go.transform);
            }
            tttemp.Clear();
            foreach (var aa in Item.ltNeedItem)
            {
                ItemSaveData temp= Singleton<GameData>.Instance.GetItemSaveData(aa.m_nKey) ;
                var ItemData = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<ItemData>(T_DesignData.T_DD_ItemData, aa.m_nKey);
                GameObject aGameObject = Singleton<ResouceLoadManager>.Instance.LoadObj("Assets/Art/pgbundle/UI/package_hotfix_skillui/mid_CaiLiao.prefab");
                tttemp.Add(aGameObject);
                aGameObject.transform.SetParent(m_aCaiLiao_Content.transform);
                // SetParent keeps the world transform by default, so the local scale is reset to
                // one after parenting.
                aGameObject.transform.localScale = Vector3.one;
                m_aHotFixSkillBreakCaiLiao = new HotFixSkillBreakCaiLiao(aGameObject.transform);
                if (temp!=null)
                m_aHotFixSkillBreakCaiLiao.SetData(ItemData.m_strItemName, temp.nNum, (int)aa.m_nValue, null);
                else
                    m_aHotFixSkillBreakCaiLiao.SetData(ItemData.m_strItemName,0, (int)aa.m_nValue, null);

            }
        }

        /// <summary>
        /// Spawns at most three attribute rows. Row 0 shows the break type name and up value, and
        /// row 1 shows the base character attribute and its value. Row 2 is the talent slot row and
        /// appears only when nSolt is non-zero. ltUpData must have an entry at the current break
        /// level.
        /// </summary>
        private void SetShuXingData(int nSN)
        {
            var skillBreak = Singleton<GameRunTimeData>.Instance.GetSkillBreakDataBySN(nSN);
            var breaklv = Singleton<GameData>.Instance.GetSkillBreakLvBySN(nSN);            
            var ltUpData=skillBreak.ltUpData[breaklv];
            SkillData aSkillData= Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(nSN);
            foreach (var go in temp)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(go.transform);
            }
            temp.Clear();
            for (int i = 0; i < 3; i++)
            {
                if (i<2)
                {
                    GameObject aGameObject = Singleton<ResouceLoadManager>.Instance.LoadObj("Assets/Art/pgbundle/UI/package_hotfix_skillui/mid_ShuXing.prefab");
                    temp.Add(aGameObject);
                    aGameObject.transform.SetParent(m_aShuXing_Content.transform);
                    aGameObject.transform.localScale = Vector3.one;
                    m_aHotFixSkillBreakShuXing = new HotFixSkillBreakShuXing(aGameObject.transform);
                    if (i==0)
                    {
                        m_aHotFixSkillBreakShuXing.SetData(ltUpData.m_sSkillBreakTypeName, false, 0, ltUpData.m_fSkillBreakUpValue);
                        
                    }
                    else
                    {                       
                        string aName = MyTools.GetCharacterBreakAttribute(ltUpData.ltAddBaseCharacterAttribute);
                        m_aHotFixSkillBreakShuXing.SetData(aName, false, 0, ltUpData.m_fAddBaseCharacterAttribute);
                    }
                }
                else
                {
                    Debug.Log("ltUpData.nSolt:::"+ ltUpData.nSolt);
                    if (ltUpData.nSolt!=0)
                    {
                        GameObject aGameObject = Singleton<ResouceLoadManager>.Instance.LoadObj("Assets/Art/pgbundle/UI/package_hotfix_skillui/mid_ShuXing.prefab");
                        temp.Add(aGameObject);
                        aGameObject.transform.SetParent(m_aShuXing_Content.transform);
                        aGameObject.transform.localScale = Vector3.one;
                        m_aHotFixSkillBreakShuXing = new HotFixSkillBreakShuXing(aGameObject.transform);
                        int soltnum= Singleton<GameData>.Instance.GetCurrentSoltNumBySN_AND_BreakLv(nSN, breaklv);
                        // The slot row shows the current slot count. Its second number is
                        // nSoltMaxNum minus the current count at break level 1, and nSolt at any
                        // other level. For example, with a max of 4 and 1 current slot at level 1,
                        // it shows 3.
                        m_aHotFixSkillBreakShuXing.SetData("天赋槽位", true, soltnum, breaklv==1? aSkillData.nSoltMaxNum- soltnum : ltUpData.nSolt);
                    }                    
                }
            }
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
