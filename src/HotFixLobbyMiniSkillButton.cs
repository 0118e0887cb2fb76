/*
 * Drives a small skill icon button bound to one SkillData. InitLoadSucceeObj finds the child
 * widgets and hooks the click, and SetData relies on those widgets already being assigned. SetData
 * and RefreshSkillData read the skill's level and card count from GameData and pass them to
 * ShowSkillUpTips, which decides whether the upgrade badge shows. A click hands the current data
 * and this button to OnButtonEvent, and PlayeShake starts or stops a tween on the parent object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixLobbyMiniSkillButton : HotFixUICom
	{
		// UI赋值
		public Image m_aIcon = null;

		public GameObject m_aSkillUpTips = null;// 升级提示

		public Text m_aSkillUpText = null;// 升级级别

		public Button m_aButton = null;

		// 数据
		[HideInInspector]
		public SkillData m_aSkillData = null;
		/// <summary>
		/// Level and card count cached from GameData for the SN, compared only by ShowSkillUpTips.
		/// </summary>
		private int nLv = 0;
		private int nCardNum = 0;

		private TweenPlayer m_aTweenPlayer = null;

		// 按钮回调
		public Action<SkillData, HotFixLobbyMiniSkillButton> OnButtonEvent = null;

		public HotFixLobbyMiniSkillButton(Transform sTrans):base(sTrans){
			
		}

		protected override void InitLoadSucceeObj()
		{
			base.InitLoadSucceeObj();

			m_aIcon = Find("Image_MiniSkillButton").GetComponent<Image>();
			m_aSkillUpTips = Find("skillUp").gameObject;
			m_aSkillUpText = Find("Text_MiniSkillButton").GetComponent<Text>();
			m_aButton = m_aObj.GetComponent<Button>();
			// The tween lives on the parent, so shaking moves the whole parent; if the parent has
			// no TweenPlayer this stays null and PlayeShake does nothing.
			m_aTweenPlayer = m_aObj.transform.parent.GetComponent<TweenPlayer>();

			m_aButton.onClick.AddListener(this.ButtonClick);
		}

		//设置数据
		public void SetData(SkillData aSkillData)
		{
			m_aSkillData = aSkillData;
			// With null data the icon and badge are hidden and m_aSkillData stays null, so
			// RefreshSkillData returns early and a click passes null to the callback.
			if (aSkillData != null)
			{
				m_aIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aSkillData.SkillIconPath);

				nLv = Singleton<GameData>.Instance.GetSkillLvBySN(m_aSkillData.m_nSN);
				nCardNum = Singleton<GameData>.Instance.GetSkillCardNumBySN(m_aSkillData.m_nSN);
				ShowSkillUpTips();
				m_aIcon.gameObject.SetActive(true);
			}
			else
			{
				m_aIcon.gameObject.SetActive(false);
				if (null != m_aSkillUpTips)
					m_aSkillUpTips.SetActive(false);
			}
		}

		// 事件回调
		public void ButtonClick()
		{
			if (OnButtonEvent != null)
				OnButtonEvent(m_aSkillData, this);
		}

		private void ShowSkillUpTips()
		{
			// Outside the boss logic scene the badge is left exactly as it was, neither shown nor
			// hidden.
			if (PublicConst.m_eCurLogicSceneType != T_LogicSceneType.T_BOSS)
			{
				return;
			}
			if (null != m_aSkillUpTips)
			{
				// Example: 3 cards at level 2 shows the badge with "3"; 2 cards at level 2 hides
				// it.
				if (nCardNum > nLv)
				{
					m_aSkillUpTips.SetActive(true);
					m_aSkillUpText.text = nCardNum.ToString();
				}
				else
				{
					m_aSkillUpTips.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Re-reads level and card count after they change, without reloading the icon.
		/// </summary>
		public void RefreshSkillData()
		{
			if (m_aSkillData == null)
				return;

			nLv = Singleton<GameData>.Instance.GetSkillLvBySN(m_aSkillData.m_nSN);
			nCardNum = Singleton<GameData>.Instance.GetSkillCardNumBySN(m_aSkillData.m_nSN);
			ShowSkillUpTips();
		}

		// 播放晃动
		public void PlayeShake(bool bShake)
		{
			if (null == m_aTweenPlayer)
				return;

			if(bShake)
			{
				m_aTweenPlayer.Play();
			}
			else
			{
				m_aTweenPlayer.Stop();
			}
		}

		public override void Close(){
			base.Close();
		}

		protected override void Init(){
			base.Init();
		}

		public override void Release(){

			base.Release();
		}
	}
}
