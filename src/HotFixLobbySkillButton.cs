/*
 * Fills one skill list cell, and also reuses the same widgets for gold, hero and SP reward cards.
 * The constructor looks up all child widgets at once and wires the use button. SetData(int) sends
 * SNs below PublicConst.SkillSNStart to SetPetData; other SNs are looked up in GameRunTimeData and
 * shown with icon, name, description, quality sprites, level slider and upgrade badge. The fields
 * bLock, nLv and nCardNum are written by the setters and read later by ShowSkillUpTips, so they
 * must be set first. ScrollCellContent binds a SkillItemData row from a scrolling list.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixLobbySkillButton : HotFixUICom
	{
		public Image m_aIcon = null;
		[HideInInspector]
		public SkillData m_aSkillData = null;
		public Image m_aIconSmall = null;
		public Text m_aName = null;
		public Text m_aDes;
		public Toggle m_aTggle = null;
		public GameObject m_aUseButton = null;
        public Image m_aKuang = null;
        public Image m_aUpSprite = null;
        public Image m_aSliderSprite = null;
        public Slider m_aSlider = null;
        public Text m_aSkillLv = null;
        public GameObject m_aLock = null;
		[HideInInspector]
		public bool bLock = false;
		public Image m_aSkillBG = null;
		public Image m_aPetBG = null;
		public Image m_aGoldBG = null;
		public Text m_aGoldText = null;
		public GameObject m_aSkillUpTips = null;// 升级提示
		public Text m_aSkillUpText = null;// 升级级别
		private int nLv = 0;
		private int nCardNum = 0;
		private int m_nSN = 0;

		/// <summary>
		/// Row last bound by ScrollCellContent.
		/// </summary>
		public SkillItemData m_aSkillItemData = null;

		/// <summary>
		/// Raised from UseButtonOnClick with this cell as the argument.
		/// </summary>
		public Action<object> OnClickScrollItemCallEvent = null;

		public HotFixLobbySkillButton(Transform aTran)
        : base(aTran)
        {
			m_aIcon = Find("IconSmall_SkillButton").GetComponent<Image>();
			m_aName = Find("SkillName_SkillButton").GetComponent<Text>();
			m_aDes = Find("SkillDes_SkillButton").GetComponent<Text>();
			m_aTggle = Find("").GetComponent<Toggle>();
			m_aUseButton = Find("Button_SkillButton").gameObject;
            m_aKuang = Find("biankuang_SkillButton").GetComponent<Image>();
            m_aUpSprite = Find("UpSprite_SkillButton").GetComponent<Image>();
            m_aSliderSprite = Find("SliderSprite_SkillButton").GetComponent<Image>();

            m_aSlider = Find("Slider_SkillButton").GetComponent<Slider>();
            m_aSkillLv = Find("SkillLv_SkillButton").GetComponent<Text>();
            m_aLock = Find("Lock_SkillButton").gameObject;
			m_aSkillUpTips = Find("skillUp_SkillButton").gameObject;
			m_aSkillUpText = Find("SkillUpText_SkillButton").GetComponent<Text>();

			// Same child as m_aUseButton; its clicks go to UseButtonOnClick.
			Button aSmallButton = Find("Button_SkillButton").GetComponent<Button>();
			aSmallButton.onClick.AddListener(this.UseButtonOnClick);
        }

		/// <summary>
		/// The badge is hidden on the pet path because ShowSkillUpTips is not run there. Example:
		/// an SN equal to SkillSNStart or above goes to the skill path.
		/// </summary>
		public void SetData(int nSN, bool _bLock = false)
		{
			m_nSN = nSN;
			if (nSN < PublicConst.SkillSNStart)
			{
				if (null != m_aSkillUpTips)
					m_aSkillUpTips.SetActive(false);
				SetPetData(nSN);
			}
			else
			{
				SkillData aSkillData = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(nSN);
				SetData(aSkillData, _bLock);
			}
		}

		/// <summary>
		/// Only shows or hides the lock object; bLock keeps its value, so the badge logic is
		/// unaffected. Passing true shows the lock.
		/// </summary>
		public void HideLock(bool _bLock)
		{
			m_aLock.SetActive(_bLock);
		}

		/// <summary>
		/// Unlike SetData, only ChallengeRoom forces level 1 here; NewHandTrain and the Island
		/// event rule are not applied.
		/// </summary>
		public void RefreshSkillData()
		{
			if (m_aSkillData == null)
				return;

			nLv = Singleton<GameData>.Instance.GetSkillLvBySN(m_aSkillData.m_nSN);
			nCardNum = Singleton<GameData>.Instance.GetSkillCardNumBySN(m_aSkillData.m_nSN);

			if (PublicConst.m_eCurSceneType == T_CopeSceneType.T_ChallengeRoom)
				nLv = 1;

			m_aDes.text = MyTools.GetSkillShortDescribe(m_aSkillData, nLv);
			if (null != m_aSkillLv)
				m_aSkillLv.text = "Lv." + nLv.ToString();

			ShowSkillUpTips();
			ShowSkillLv(m_aSkillData.m_nSN, nLv);
		}

		private void SetData(SkillData aSkillData, bool _bLock)
		{
			// When m_aSkillBG exists, this shows the skill background and description and hides
			// the pet, gold and gold text parts.
			if (null != m_aSkillBG)
			{
				m_aSkillBG.gameObject.SetActive(true);
				m_aPetBG.gameObject.SetActive(false);
				m_aGoldBG.gameObject.SetActive(false);

				m_aDes.gameObject.SetActive(true);
				m_aGoldText.gameObject.SetActive(false);
			}

			nLv = Singleton<GameData>.Instance.GetSkillLvBySN(aSkillData.m_nSN);
			nCardNum = Singleton<GameData>.Instance.GetSkillCardNumBySN(aSkillData.m_nSN);

			// In these scenes every skill shows level 1, so the description, label, slider and
			// badge all use 1.
			if (PublicConst.m_eCurSceneType == T_CopeSceneType.T_ChallengeRoom ||
			    PublicConst.m_eCurSceneType == T_CopeSceneType.T_NewHandTrain)
				nLv = 1;

            // On the island with event E_11 active, the full level replaces the saved one, so the
            // slider reads 1.
            if (PublicConst.m_eCurSceneType == T_CopeSceneType.T_Island
                && Singleton<RandomEventManager>.Instance.HasKey(T_Globe_Event.E_11_RandomEvent))
            {
                nLv = MyTools.GetSkillFullLv(aSkillData.m_nSN);
            }

            if (null != m_aSkillLv)
				m_aSkillLv.text = "Lv." + nLv.ToString();

			// Stored before ShowSkillUpTips runs at the end, which reads it.
			bLock = _bLock;
			m_aLock.SetActive(bLock);

			m_aIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aSkillData.SkillIconPath);
			m_aName.text = aSkillData.m_strSkillName;
			m_aDes.text = MyTools.GetSkillShortDescribe(aSkillData, nLv);
			m_aSkillData = aSkillData;
            ShowKuan(m_aSkillData.m_eQuality);
            ShowUpSprite(m_aSkillData.m_eQuality);
            ShowSliderSprite(m_aSkillData.m_eQuality);
            ShowSkillLv(m_aSkillData.m_nSN, nLv);

			ShowSkillUpTips();
		}

		// 显示技能等级
		private void ShowSkillLv(int nSN ,int nCurLv)
		{
			// Example: level 3 of a full level of 5 gives 0.6; the 1f keeps this from being
			// integer division, which would give 0.
			int nMax = MyTools.GetSkillFullLv(nSN);
			if(null != m_aSlider) m_aSlider.value = nCurLv * 1f / nMax;
		}

		// 显示下方滑条
		private void ShowSliderSprite(T_Quality t_Quality)
		{
			if (null == m_aSliderSprite)
				return;

			// The sprite name is the prefix plus the quality's integer value; ShowUpSprite and
			// ShowKuan follow the same pattern with other prefixes.
			string strPath = PublicConst.Commone2Spriteatlas + "skill_bottom_slide_" + (int)t_Quality;
			Sprite aSprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(strPath);
			m_aSliderSprite.sprite = aSprite;
		}

		// 显示上方滑条
		private void ShowUpSprite(T_Quality t_Quality)
		{
			if (null == m_aUpSprite)
				return;

			string strPath = PublicConst.Commone2Spriteatlas + "skill_up_" + (int)t_Quality;
			Sprite aSprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(strPath);
			m_aUpSprite.sprite = aSprite;
		}

		// 设置技能品质
		private void ShowKuan(T_Quality t_Quality)
		{
			int nQuality = (int)t_Quality;

			string strPath = PublicConst.Commone2Spriteatlas + "skill_kuang_new_" + nQuality;
			Sprite aSprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(strPath);
			m_aKuang.sprite = aSprite;
		}

		// 显示升级提示
		private void ShowSkillUpTips()
		{
			if (null != m_aSkillUpTips)
			{
				// Locked cells and the ChallengeRoom and NewHandTrain scenes never show the badge.
				if (bLock || PublicConst.m_eCurSceneType == T_CopeSceneType.T_ChallengeRoom || 
					PublicConst.m_eCurSceneType == T_CopeSceneType.T_NewHandTrain)
					m_aSkillUpTips.SetActive(false);
				else
				{           
					// Target level is card count divided by 10 with integer division, plus 1.
					// Example: 25 cards gives 3, so the badge shows "3" at level 2 and hides at
					// level 3; 0 cards gives 1.
					if (nCardNum / 10 + 1 > nLv)
					{
						m_aSkillUpTips.SetActive(true);
						m_aSkillUpText.text = (nCardNum / 10 + 1).ToString();
					}
					else
					{
						m_aSkillUpTips.SetActive(false);
					}
				}
			}
			
		}

		/// <summary>
		/// Turns the cell into a gold reward: hides the description, shows the gold text and uses
		/// the orange frame. m_aSkillData and the badge are left as they were.
		/// </summary>
		public void SetGoldData(int nGold)
		{
			if (null != m_aSkillBG)
			{
				m_aSkillBG.gameObject.SetActive(false);
				m_aPetBG.gameObject.SetActive(false);
				m_aGoldBG.gameObject.SetActive(true);

				m_aDes.gameObject.SetActive(false);
				m_aGoldText.gameObject.SetActive(true);
			}

			bLock = false;
			m_aLock.SetActive(bLock);

			m_aIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(PublicConst.GoldIconPath);
			m_aName.text = StringData.tongguanjiangli_4;
			m_aGoldText.text =  string.Format(StringData.tongguanjiangli_3, nGold);

            ShowKuan(T_Quality.orange);
        }

		/// <summary>
		/// Same layout as a skill cell, but with a fixed hero icon, literal name and description
		/// and an orange frame; SetSPData follows the same pattern.
		/// </summary>
		public void SetHeroData()
		{
			if (null != m_aSkillBG)
			{
				m_aSkillBG.gameObject.SetActive(true);
				m_aPetBG.gameObject.SetActive(false);
				m_aGoldBG.gameObject.SetActive(false);
				
				m_aDes.gameObject.SetActive(true);
				m_aGoldText.gameObject.SetActive(false);
			}
			
			bLock = false;
			m_aLock.SetActive(bLock);
			
			m_aIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(PublicConst.HeroIconPath);
			m_aName.text = "冒险家碎片";
			m_aDes.text = "一张牛逼哄哄的卡牌。用于召唤冒险家";

            ShowKuan(T_Quality.orange);

        }

		public void SetSPData()
		{
			if (null != m_aSkillBG)
			{
				m_aSkillBG.gameObject.SetActive(true);
				m_aPetBG.gameObject.SetActive(false);
				m_aGoldBG.gameObject.SetActive(false);
				
				m_aDes.gameObject.SetActive(true);
				m_aGoldText.gameObject.SetActive(false);
			}
			
			bLock = false;
			m_aLock.SetActive(bLock);
			
			m_aIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(PublicConst.DaodanIconPath);
			m_aName.text = "捣蛋卡";
			m_aDes.text = "啊哈！这张奖励卡牌滋味不错，我没收了";
			
			ShowKuan(T_Quality.orange);
		}

		private void SetPetData(int nPetSN)
		{

		}
		
		//按钮监听回调方法
        public void UseButtonOnClick()
        {
			if (OnClickScrollItemCallEvent != null)
				OnClickScrollItemCallEvent(this);
        }

		public void OnTggleCallBack(bool bOn)
        {
        }
		
	
		/// <summary>
		/// Uses the skill's own unlock text when it has one, otherwise StringData.Skill_1, then
		/// appends the level 1 short description. Needs m_aSkillData to be set.
		/// </summary>
		public void LockButtonClick()
		{
			string strDes = StringData.Skill_1;
			if (!string.IsNullOrEmpty(m_aSkillData.strUnLocktDescribe))
			{
				strDes = m_aSkillData.strUnLocktDescribe;
			}
			strDes += MyTools.GetSkillShortDescribe(m_aSkillData, 1);
			Singleton<UIManager>.Instance.OpenMessageBoxOne(strDes, null);
		}

		//用于滑动列表绑定数据
		public void ScrollCellContent(object _data)
		{
			// The row's unlock flag is inverted into the lock flag, so a row with bUnLock false
			// shows as locked.
			m_aSkillItemData = _data as SkillItemData;
			SetData(m_aSkillItemData.m_aSkillData.m_nSN, !m_aSkillItemData.bUnLock);
		}
    }

	/// <summary>
	/// Base for scrolling list items, holding a click callback and an empty virtual
	/// ScrollCellContent1 for subclasses to override.
	/// </summary>
	public class HotFixLoopScrollItemBase : HotFixUICom
	{
		public Action<object> OnClickScrollItemCallEvent = null;

		public HotFixLoopScrollItemBase(Transform aTran) : base(aTran)
		{

		}
		
		public virtual void ScrollCellContent1(object _data)
		{
			
		}
	}
	
	/// <summary>
	/// One scroll row. ScrollCellContent reads the SN from m_aSkillData and reads the unlock flag.
	/// </summary>
	public class SkillItemData
	{
		public SkillData m_aSkillData;
		public bool bUnLock;
		public int nSN;
	}
}
