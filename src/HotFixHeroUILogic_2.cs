/*
 * Drives a hero roster screen. On each open it shows the gold total, builds one card per known
 * hero (owned first, then by serial number) and feeds the cards to a looping scroll view. It then
 * fills the right-hand panel with the first card's name, attribute rows, talent rows and
 * next-level bonus. Each scroll cell gets a HotFixLoopHeroItem wrapper, kept in mapLoopItem by
 * cell name, and its icon, deploy and upgrade clicks come back to handlers here. Selecting an
 * owned hero sets m_nCurSN and m_aCurSelectHeroItem, which the details, deploy and upgrade
 * handlers then read. A successful upgrade rebuilds the list, the cells and the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotFix
{
	public class HotFixHeroUILogic_2 : HotFixUIBase
	{
		/// <summary>
		/// Invoked with this window after base.Close() has run, so whoever opened the screen can
		/// react to it closing.
		/// </summary>
		public Action<HotFixHeroUILogic_2> OnHotFixHeroUICloseEvent = null;

		public HotFixHeroStoryUI m_aHotFixHeroStoryUI;
		
		/// <summary>
		/// Cards in display order. After SetLoopScrollData the list ends with two empty padding
		/// cards, so it holds the hero count plus two.
		/// </summary>
		private List<HeroCardData> m_ltCurShowHeroCardData = new List<HeroCardData>();
		/// <summary>
		/// Row instances under Attribute_Details and Talent_Group. Both lists are destroyed and
		/// rebuilt on every panel refresh.
		/// </summary>
		public List<GameObject> ltHeroAttItem = new List<GameObject>();
		public List<GameObject> ltHeroTalent = new List<GameObject>();
		/// <summary>
		/// Maps a cell GameObject's name to its wrapper, because the scroll callbacks pass only a
		/// Transform.
		/// </summary>
		private Dictionary<string, HotFixLoopHeroItem> mapLoopItem = new Dictionary<string, HotFixLoopHeroItem>();

		private Button m_aTop_Back;
		private Text m_aJinBi_Num;
		public LoopScrollRect m_aLoopScrollHeroCard;
		
		private Text m_aRight_Hero_Name;
		private Button m_aRight_Hero_Details;
		public GameObject m_aAttribute_Details;
		public GameObject m_aTalent_Group;
		public Text m_aNextLevel_Name;
		public Text m_aNextLevel_Value;

		/// <summary>
		/// Serial number of the hero on the right panel. The details and upgrade handlers act on
		/// this value.
		/// </summary>
		public int m_nCurSN;
		/// <summary>
		/// The card whose action buttons are open. It stays null until the first click on an owned
		/// hero.
		/// </summary>
		private HotFixLoopHeroItem m_aCurSelectHeroItem;

		public override void InitLoadSucceeObj()
		{
			base.InitLoadSucceeObj();
			
			m_aHotFixHeroStoryUI = new HotFixHeroStoryUI();
			m_aHotFixHeroStoryUI.Init();
			
			m_aTop_Back = Find("Top_Back").GetComponent<Button>();
			m_aTop_Back.onClick.AddListener(OnTop_BackClick);
			m_aJinBi_Num = Find("JinBi_Num").GetComponent<Text>();
			m_aLoopScrollHeroCard = Find("LoopScroll").GetComponent<LoopScrollRect>();
			// Existing value-change listeners are dropped, and the start of any drag closes the
			// open card's buttons.
			m_aLoopScrollHeroCard.onValueChanged.RemoveAllListeners();
			m_aLoopScrollHeroCard.OnBeginDragEvent = OnBeginDragEvent;
			
			m_aRight_Hero_Name = Find("Right_Hero_Name").GetComponent<Text>();
			m_aRight_Hero_Details = Find("Right_Hero_Details").GetComponent<Button>();
			m_aRight_Hero_Details.ButtonAddListener(OnRight_Hero_DetailsClick);
			m_aAttribute_Details = Find("Attribute_Details").gameObject;
			m_aTalent_Group = Find("Talent_Group").gameObject;

			m_aNextLevel_Name = Find("NextLevel_Name").GetComponent<Text>();
			m_aNextLevel_Value = Find("NextLevel_Value").GetComponent<Text>();
		}

		private void OnRight_Hero_DetailsClick()
		{
			// Hides the selected card's buttons before opening the story view for m_nCurSN.
			if (m_aCurSelectHeroItem != null)
				m_aCurSelectHeroItem.m_aHero_GroupBtn.SetActive(false);
			
			m_aHotFixHeroStoryUI.Open();
			m_aHotFixHeroStoryUI.SetData(m_nCurSN);
		}

		private void OnBeginDragEvent(bool arg0)
		{
			if (m_aCurSelectHeroItem != null)
			{
				m_aCurSelectHeroItem.m_aHero_GroupBtn.SetActive(false);
			}
		}
	    private void DevInit()
	    {
		    m_aJinBi_Num.text = MyTools.GetNumString((float)Singleton<GameData>.Instance.GoldNum);
		    
		    // Rebuilds the card list and refills the scroll view from scratch. This call appends
		    // the two padding cards.
		    InitCurShowHeroCardData();
		    SetLoopScrollData(m_ltCurShowHeroCardData, true);
		    
		    // InitRightData reads index 0 directly, which after sorting is an owned hero whenever
		    // one exists. m_nCurSN is then set from the same card.
		    InitRightData();

		    m_nCurSN = m_ltCurShowHeroCardData[0].nSN;
	    }

	    private void InitRightData()
	    {
		    DesignPlayerPawnData aHeroData = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[m_ltCurShowHeroCardData[0].nSN];
		    m_aRight_Hero_Name.text = aHeroData.m_strItemName;
		    
		    SetAttributeData(aHeroData);
		    SetTalentData(aHeroData);
		    SetNextLvUpData(aHeroData);
	    }

	    private void SetNextLvUpData(DesignPlayerPawnData aHeroData)
	    {
		    // The current level indexes ltHeroTalentData directly, so a level 3 hero shows entry 3
		    // here while SetTalentData lists entries 0 to 2.
		    int nLv = Singleton<GameData>.Instance.GetHeroBySN(aHeroData.m_nSN).nLv;
		    m_aNextLevel_Value.gameObject.SetActive(true);
		    // Only the first attribute's key and value are shown, and rate-like stats get a
		    // percent suffix. A key outside the eight cases leaves both labels with their previous
		    // text.
		    if (aHeroData.ltHeroTalentData[nLv].ltAttribute.Count > 0)
		    {
			    switch ((T_BaseCharacterAttribute)aHeroData.ltHeroTalentData[nLv].ltAttribute[0].m_nKey)
			    {
				    case  T_BaseCharacterAttribute.CharacterAttribute_MaxHealth:
					    m_aNextLevel_Name.text = Localization.Get("IDS_HeroNextLvUp_shengming");
					    m_aNextLevel_Value.text = "+"+aHeroData.ltHeroTalentData[nLv].ltAttribute[0].m_nValue;
					    break;
				    case T_BaseCharacterAttribute.CharacterAttribute_MinAttack:
					    m_aNextLevel_Name.text = Localization.Get("IDS_HeroNextLvUp_gongji");
					    m_aNextLevel_Value.text = "+"+aHeroData.ltHeroTalentData[nLv].ltAttribute[0].m_nValue;
					    break;
				    case T_BaseCharacterAttribute.CharacterAttribute_AttackRandomNumMin:
					    m_aNextLevel_Name.text = Localization.Get("IDS_HeroNextLvUp_baoji");
					    m_aNextLevel_Value.text = "+"+aHeroData.ltHeroTalentData[nLv].ltAttribute[0].m_nValue+"%";
					    break;
				    case T_BaseCharacterAttribute.CharacterAttribute_AttackRandomNumMax:
					    m_aNextLevel_Name.text = Localization.Get("IDS_HeroNextLvUp_baoshang");
					    m_aNextLevel_Value.text = "+"+aHeroData.ltHeroTalentData[nLv].ltAttribute[0].m_nValue+"%";
					    break;
				    case T_BaseCharacterAttribute.CharacterAttribute_AttackSpeedRate:
					    m_aNextLevel_Name.text = Localization.Get("IDS_HeroNextLvUp_gongsu");
					    m_aNextLevel_Value.text = "+"+aHeroData.ltHeroTalentData[nLv].ltAttribute[0].m_nValue+"%";
					    break;
				    case T_BaseCharacterAttribute.CharacterAttribute_MoveSpeedRate:
					    m_aNextLevel_Name.text = Localization.Get("IDS_HeroNextLvUp_yisu");
					    m_aNextLevel_Value.text = "+"+aHeroData.ltHeroTalentData[nLv].ltAttribute[0].m_nValue;
					    break;
				    case T_BaseCharacterAttribute.RegenEnergy:
					    m_aNextLevel_Name.text = Localization.Get("IDS_HeroNextLvUp_nengliang");
					    m_aNextLevel_Value.text = "+"+aHeroData.ltHeroTalentData[nLv].ltAttribute[0].m_nValue;
					    break;
				    case T_BaseCharacterAttribute.CharacterAttribute_SkillCritValue:
					    m_aNextLevel_Name.text = Localization.Get("IDS_HeroNextLvUp_huineng");
					    m_aNextLevel_Value.text = "+"+aHeroData.ltHeroTalentData[nLv].ltAttribute[0].m_nValue+"%";
					    break;
			    }

			    return;
		    }
		    // With no attributes, the value label is hidden and the name label shows the talent
		    // description instead.
		    m_aNextLevel_Value.gameObject.SetActive(false);
		    m_aNextLevel_Name.text = (aHeroData.ltHeroTalentData[nLv].strTalentDes);
	    }

	    private void SetTalentData(DesignPlayerPawnData aHeroData)
	    {
		    // Old rows are destroyed through the resource manager before the list is cleared, so
		    // repeated refreshes don't stack rows.
		    foreach (var VARIABLE in ltHeroTalent)
		    {
			    Singleton<ResouceLoadManager>.Instance.DestroyObj(VARIABLE.transform);
		    }
		    ltHeroTalent.Clear();
		    if (aHeroData.ltHeroTalentData == null)
			    return;
		    int nLv = Singleton<GameData>.Instance.GetHeroBySN(aHeroData.m_nSN).nLv;
		    // Adds one row per unlocked talent. A level 3 hero gets entries 0, 1 and 2, minus any
		    // whose description is null.
		    for (int nIdx = 0; nIdx < nLv; nIdx++)
		    {
			    string strSkillTips = aHeroData.ltHeroTalentData[nIdx].strTalentDes;
			    if (strSkillTips != null)
			    {
				    GameObject go = Singleton<ResouceLoadManager>.Instance.LoadObj("Assets/Art/pgbundle/UI/package_hotfix_heroui/Talent_GameObject.prefab");
				    go.transform.SetParent(m_aTalent_Group.transform);
				    go.transform.localScale = Vector3.one;
				    ltHeroTalent.Add(go);
				    HotFixHeroTalentItem aTalentItem = new HotFixHeroTalentItem(go.transform);
				    aTalentItem.SetData(strSkillTips);
			    }
		    }
	    }

	    private void SetAttributeData(DesignPlayerPawnData aHeroData)
	    {
		    foreach (var VARIABLE in ltHeroAttItem)
		    {
			    Singleton<ResouceLoadManager>.Instance.DestroyObj(VARIABLE.transform);
		    }
		    ltHeroAttItem.Clear();
		    // Always creates eight rows, one per attribute in the switch's fixed order. Each row
		    // reads its own value from aHeroData.
		    for (int nIdx = 0; nIdx < 8; nIdx++)
		    {
			    GameObject go = Singleton<ResouceLoadManager>.Instance.LoadObj(
				    "Assets/Art/pgbundle/UI/package_hotfix_heroui/Details_.prefab");
			    go.transform.SetParent(m_aAttribute_Details.transform);
			    go.transform.localScale = Vector3.one;
			    ltHeroAttItem.Add(go);
			    HotFixHeroAttributeItem aAttItem = new HotFixHeroAttributeItem(go.transform);
				switch (nIdx)
			    {
				    case 0:
					    aAttItem.SetData(T_BaseCharacterAttribute.CharacterAttribute_Health,aHeroData);
					    break; 
				    case 1:
					    aAttItem.SetData(T_BaseCharacterAttribute.CharacterAttribute_MinAttack,aHeroData);
					    break; 
				    case 2:
					    aAttItem.SetData(T_BaseCharacterAttribute.CharacterAttribute_AttackRandomNumMin,aHeroData);
					    break;
				    case 3:
					    aAttItem.SetData(T_BaseCharacterAttribute.CharacterAttribute_AttackRandomNumMax,aHeroData);
					    break; 
				    case 4:
					    aAttItem.SetData(T_BaseCharacterAttribute.CharacterAttribute_AttackSpeedRate,aHeroData);
					    break; 
				    case 5:
					    aAttItem.SetData(T_BaseCharacterAttribute.CharacterAttribute_MoveSpeedRate,aHeroData);
					    break;
				    case 6:
					    aAttItem.SetData(T_BaseCharacterAttribute.RegenEnergy,aHeroData);
					    break; 
				    case 7:
					    aAttItem.SetData(T_BaseCharacterAttribute.CharacterAttribute_SkillCritValue,aHeroData);
					    break; 
				    
			    }
		    }
	    }
	    private void InitCurShowHeroCardData()
	    {
		    m_ltCurShowHeroCardData.Clear();
		    // Makes one card per entry in the runtime hero table, marked unlocked when the player
		    // owns that hero.
		    foreach (var VARIABLE in Singleton<GameRunTimeData>.Instance.m_aAllHeroData)
		    {
			    HeroCardData heroCardData = new HeroCardData();
			    heroCardData.nSN = VARIABLE.Value.m_nSN;
				heroCardData.bUnLock = Singleton<GameData>.Instance.HaveHero(VARIABLE.Value.m_nSN);
			    m_ltCurShowHeroCardData.Add(heroCardData);
		    }
		    SortSkillItemData(m_ltCurShowHeroCardData);
	    }
	    
	    private void SortSkillItemData(List<HeroCardData> lt)
	    {
			    // Owned heroes come first, then ascending serial number within each group. For
			    // example, owned 9 and 5 and unowned 2 sort as 5, 9, 2.
			    lt.Sort((a, b) =>
			    {
				    if (a.bUnLock && !b.bUnLock)
					    return -1;
				    else if (!a.bUnLock && b.bUnLock)
					    return 1;
				    else if (a.nSN > b.nSN)
					    return 1;
				    return -1;
			    });
	    }
	    private void SetLoopScrollData(List<HeroCardData> arr,bool bRefill)
	    {
		    // Two empty cards pad the end of the list. HotFixLoopHeroItem hides every widget for
		    // them, leaving blank space after the last hero.
		    HeroCardData aHeroCardData = new HeroCardData();
		    aHeroCardData.bEmpty = true;
		    arr.Add(aHeroCardData);
		    aHeroCardData = new HeroCardData();
		    aHeroCardData.bEmpty = true;
		    arr.Add(aHeroCardData);
		    
		    m_ltCurShowHeroCardData = arr;
		    // totalCount matches the array, so the scroll view asks for one cell per card. The add
		    // and delete callbacks keep mapLoopItem in step with the cells it creates and removes.
		    m_aLoopScrollHeroCard.totalCount = arr.Count;
		    m_aLoopScrollHeroCard.SetObjectsToFill(arr.ToArray(), OnSetScrollCellContent);
		    m_aLoopScrollHeroCard.OnAddNewItemEvent = OnAddNewItemEvent;
		    m_aLoopScrollHeroCard.OnDelItemEvent = OnDelItemEvent;
		    // RefillCells rebuilds the cells from the start, while RefreshCells only re-renders
		    // the existing ones.
		    if (bRefill)
		    {
			    m_aLoopScrollHeroCard.RefillCells();
		    }
		    else
		    {
			    m_aLoopScrollHeroCard.RefreshCells();
		    }
	    }

	    private void OnDelItemEvent(Transform aObj)
	    {
		    if (mapLoopItem.ContainsKey(aObj.name))
		    {
			    mapLoopItem.Remove(aObj.name);
		    }
	    }

	    private void OnAddNewItemEvent(GameObject aObj)
	    {
		    // Each new cell gets a fresh wrapper wired to this window's handlers. A name already
		    // in the map is overwritten with the new wrapper.
		    HotFixLoopHeroItem aLoopHeroItem = new HotFixLoopHeroItem(aObj.transform);
				aLoopHeroItem.OnHero_IconClickEvent = OnHero_IconClickEvevt;
				aLoopHeroItem.OnGroupBtn_ShangZhenClickEvent = OnGroupBtn_ShangZhenClickEvent;
				aLoopHeroItem.OnGroupBtn_ShengJiClickEvent = OnGroupBtn_ShengJiClickEvent;
				if (!mapLoopItem.ContainsKey(aObj.name))
				{
					mapLoopItem.Add(aObj.name,aLoopHeroItem);
				}
				else
				{
					mapLoopItem[aObj.name] = aLoopHeroItem;    
				}
	    }

	    private void OnGroupBtn_ShengJiClickEvent(int sn,bool arg1, bool arg2,float item,float gold)
	    {
		    // arg1 and arg2 are the card's item and gold sufficiency flags, and both must hold.
		    // The hero levelled up is m_nCurSN, the item removed has serial sn, and the float
		    // costs are truncated to int.
		    if (arg1 && arg2)
		    {
			    Singleton<GameData>.Instance.AddHeroLvUp(m_nCurSN);
			    Singleton<GameData>.Instance.SubItem(sn,(int)item);
				Singleton<GameData>.Instance.SubGoldNum((int)gold);
				Singleton<UIManager>.Instance.OpenMessageBoxOne("努力总算是有所收获，向你表示祝贺！\n"+
				                                                $"并且这边已扣除您{item}块碎片和{gold}块钱\n祝您生活愉快!");	    
				m_aCurSelectHeroItem.m_aHero_GroupBtn.SetActive(false);
				// The list, cells and right panel are rebuilt from saved data so the new level and
				// next costs show.
				InitCurShowHeroCardData();
				SetLoopScrollData(m_ltCurShowHeroCardData, true);
				InitRightData();
		    }
		    else
		    {
			    // When either cost falls short, a message box shows the required item count and
			    // gold, and nothing is changed.
			    Singleton<UIManager>.Instance.OpenMessageBoxOne($"你仔细瞧瞧是碎片不够还是钱不够？\n需要{item}个碎片，{gold}块钱，再去攒攒？");
		    }
	    }

	    private void OnGroupBtn_ShangZhenClickEvent(int obj)
	    {
		    // Records the deployed hero in GameData and disables this card's deploy button.
		    Singleton<GameData>.Instance.SelectHeroSN = obj;
		    m_aCurSelectHeroItem.m_aGroupBtn_ShangZhen.interactable = false;
	    }

	    private void OnHero_IconClickEvevt(int sn,HotFixLoopHeroItem aItem)
	    {
		    // Clicks on heroes the player doesn't own are ignored.
		    if (!Singleton<GameData>.Instance.HaveHero(sn)) return;
		    
		    // Only a different, previously selected card has its buttons hidden. The clicked
		    // card's buttons are shown again in SetCurSelectHeroItemData.
		    if (m_aCurSelectHeroItem != null && m_aCurSelectHeroItem != aItem)
		    {
				m_aCurSelectHeroItem.m_aHero_GroupBtn.SetActive(false);    
		    }
		    
		    m_nCurSN = sn;
		    m_aCurSelectHeroItem = aItem;
		    // Scrolls to the cell's stored index, refreshes the panel, then opens the card's
		    // buttons.
		    m_aLoopScrollHeroCard.SrollToCell(m_aCurSelectHeroItem.idx, 1000);
		    SetRightData();
		    SetCurSelectHeroItemData();
	    }

	    private void SetCurSelectHeroItemData()
	    {
		    m_aCurSelectHeroItem.m_aHero_GroupBtn.SetActive(true);
		    m_aCurSelectHeroItem.m_aGroupBtn_ShangZhen.interactable = true;
		    // Deploy stays disabled while this card's hero is already GameData's selected hero.
		    if (m_aCurSelectHeroItem.m_nSN == Singleton<GameData>.Instance.SelectHeroSN)
		    {
			    m_aCurSelectHeroItem.m_aGroupBtn_ShangZhen.interactable = false;
		    }
	    }

	    private void SetRightData()
	    {
		    // Unlike InitRightData, this refresh leaves the next-level labels unchanged.
		    DesignPlayerPawnData aHeroData = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[m_nCurSN];
		    m_aRight_Hero_Name.text = aHeroData.m_strItemName;

		    SetAttributeData(aHeroData);
		    SetTalentData(aHeroData);
	    }
	    private void OnSetScrollCellContent(Transform aTran, object a, int idx)
	    {
		    // Cells with no registered wrapper are left untouched.
		    if (mapLoopItem.ContainsKey(aTran.name))
		    {
			    mapLoopItem[aTran.name].ScrollCellContent(a, idx);    
		    }
	    }
	    
	    private void OnTop_BackClick()
		{
			Close();
		}

		public override void OnUIOpen()
		{
			base.OnUIOpen();
			// Data is rebuilt on every open, so gold and ownership follow the current save.
			DevInit();
		}

		public override void Release()
		{
			base.Release();
		}

		public override void Open()
		{
			base.Open();
		}

		public override void Close()
		{
			base.Close();
			OnHotFixHeroUICloseEvent?.Invoke(this);
		}

		public override void Init()
		{
			base.Init();
			m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
			UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("hotfixheroui");
		}
	}
}
