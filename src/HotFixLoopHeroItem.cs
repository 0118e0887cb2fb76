/*
 * Wraps one cell of the hero scroll list. It binds its child widgets, renders a HeroCardData and
 * forwards icon, deploy and upgrade clicks to the owning screen through its Action fields.
 * ScrollCellContent stores the card and scroll index, then SetData picks the padding, locked or
 * owned layout. For an owned hero it also computes the upgrade costs and the sufficiency flags
 * that the upgrade button passes on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotFix
{
	public class HotFixLoopHeroItem : HotFixUICom
	{
		public Image m_aHero_Icon;
		public Button m_aHero_Icon_Button;
		public Text m_aHero_Lv;
		public Slider m_aHero_Slider;
		public Text m_aHero_Slider_Num;
		public GameObject m_aHero_CanUpIcon;
		public GameObject m_aHero_GroupBtn;
		public Button m_aGroupBtn_ShangZhen;
		public Text m_aShengJi_LvUpNeedGoldNum;
		public Button m_aGroupBtn_ShengJi;
		public GameObject m_aKuang;

		public int m_nSN;

		public int idx;

	    public Action<int,HotFixLoopHeroItem> OnHero_IconClickEvent = null;
		public Action<int> OnGroupBtn_ShangZhenClickEvent = null;
		public Action<int,bool, bool, float, float> OnGroupBtn_ShengJiClickEvent = null;

		/// <summary>
		/// Results of the last SetData: whether held items and gold cover the next upgrade, the two
		/// costs, and the item serial. The upgrade click forwards all five.
		/// </summary>
		public bool bNeedItem = false;
		public bool bNeedGold = false;
		public float fNeedItem = 0;
		public float fNeedGole = 0;
		public int needItemsn = 0;

		public bool bEmpty = false;
		public HeroCardData m_aHeroCardData;

		public HotFixLoopHeroItem(Transform aTrans):base(aTrans)
		{ }

		protected override void InitLoadSucceeObj()
		{
			base.InitLoadSucceeObj();
			m_aKuang = Find("Hero_Kuang").gameObject;
			m_aHero_Icon = Find("Hero_Icon").GetComponent<Image>();
			m_aHero_Icon_Button = Find("Hero_Icon").GetComponent<Button>();
			m_aHero_Icon_Button.ButtonAddListener(OnHero_IconClick);
			m_aHero_Lv = Find("Hero_Lv").GetComponent<Text>();
			m_aHero_Slider = Find("Hero_Slider").GetComponent<Slider>();
			m_aHero_Slider_Num = Find("Hero_Slider_Num").GetComponent<Text>();
			m_aHero_CanUpIcon = Find("Hero_CanUpIcon").gameObject;
			m_aHero_GroupBtn = Find("Hero_GroupBtn").gameObject;
			m_aGroupBtn_ShangZhen = Find("GroupBtn_ShangZhen").GetComponent<Button>();
			m_aGroupBtn_ShangZhen.ButtonAddListener(OnGroupBtn_ShangZhenClick);
			m_aShengJi_LvUpNeedGoldNum = Find("ShengJi_LvUpNeedGoldNum").GetComponent<Text>();
			m_aGroupBtn_ShengJi = Find("GroupBtn_ShengJi").GetComponent<Button>();
			m_aGroupBtn_ShengJi.ButtonAddListener(OnGroupBtn_ShengJiClick);
		}

		private void OnGroupBtn_ShengJiClick()
		{
			OnGroupBtn_ShengJiClickEvent?.Invoke(needItemsn,bNeedItem,bNeedGold,fNeedItem,fNeedGole);
		}

		private void OnGroupBtn_ShangZhenClick()
		{
			OnGroupBtn_ShangZhenClickEvent?.Invoke(m_nSN);
		}

		public void OnHero_IconClick()
		{
			OnHero_IconClickEvent?.Invoke(m_nSN,this);
		}

		public void ScrollCellContent(object a, int idx)
		{
			m_aHeroCardData = a as HeroCardData;
			bEmpty = m_aHeroCardData.bEmpty;
			// The scroll index is kept so the screen can scroll to this cell when it is selected.
			this.idx = idx;
			SetData(m_aHeroCardData.nSN);
		}

		public void SetData(int nSN)
		{
			// Flags and visibility are reset first because cells are reused for different cards
			// while scrolling.
			bNeedItem = false;
			bNeedGold = false;
			m_aHero_GroupBtn.SetActive(false);
			m_aKuang.SetActive(true);
			m_aHero_Icon.gameObject.SetActive(true);
			m_aHero_Lv.gameObject.SetActive(true);
			m_aHero_Slider.gameObject.SetActive(true);
			m_aHero_Slider_Num.gameObject.SetActive(true);
			if (bEmpty)
			{
				m_aKuang.SetActive(false);
				m_aHero_Icon.gameObject.SetActive(false);
				m_aHero_Lv.gameObject.SetActive(false);
				m_aHero_Slider.gameObject.SetActive(false);
				m_aHero_Slider_Num.gameObject.SetActive(false);
				return;
			}
			m_nSN = nSN;
			bool bHave = Singleton<GameData>.Instance.HaveHero(nSN);
			DesignPlayerPawnData aHeroData = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[nSN];
			m_aHero_Icon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aHeroData.m_aStrIcon);
			m_aHero_Icon.color = Color.white;
			// An unowned hero shows a black-tinted icon with no level and computes no upgrade
			// data.
			if (!bHave)
			{
				m_aHero_Icon.color = Color.black;
				m_aHero_Lv.gameObject.SetActive(false);
				return;
			}
			else
			{
				m_aHero_Lv.gameObject.SetActive(true);
				m_aHero_Icon.gameObject.SetActive(true);
			}
			HeroSaveData aHeroSaveData = Singleton<GameData>.Instance.GetHeroBySN(nSN);
			if (aHeroSaveData != null)
				m_aHero_Lv.text = aHeroSaveData.nLv.ToString();
			if (aHeroData.ltUpItem == null)
				return;
			// Costs come from the upgrade entry at level minus one. In ltNeedItem, element 0 holds
			// the gold amount and element 1 holds the item serial and count.
			List<KeyValue> lt = aHeroData.ltUpItem[aHeroSaveData.nLv - 1].ltNeedItem;
			int sn = lt[1].m_nKey;
			needItemsn = sn;
			ItemSaveData aItemSaveData = Singleton<GameData>.Instance.GetItemSaveData(sn);
			int nItemNum = 0;
			if (aItemSaveData != null)
			{
				nItemNum = aItemSaveData.nNum;
			}
			float fNeed = lt[1].m_nValue;
			m_aHero_Slider_Num.text = nItemNum+"/"+fNeed;
			fNeedItem = fNeed;
			// An int divided by a float gives a float, so holding 15 items against a need of 10
			// gives 1.5 and sets bNeedItem. With 500 gold against 800, bNeedGold stays false and
			// the can-upgrade icon stays hidden.
			m_aHero_Slider.value = nItemNum / fNeed;
			var nGoldNum = Singleton<GameData>.Instance.GoldNum;
			float fGoldNeed = lt[0].m_nValue ;
			fNeedGole = fGoldNeed;
			m_aHero_CanUpIcon.SetActive(false);
			m_aShengJi_LvUpNeedGoldNum.text = fGoldNeed.ToString();
			if (nItemNum / fNeed >= 1 && nGoldNum >= fGoldNeed)
			{
				m_aHero_CanUpIcon.SetActive(true);
			}

			if (nItemNum / fNeed >= 1)
			{
				bNeedItem = true;
			}
			if (nGoldNum >= fGoldNeed)
			{
				bNeedGold = true;
			}
		}
	}
}
