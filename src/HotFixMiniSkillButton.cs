/*
 * Shows one skill icon. SetData stores the skill, loads its sprite and reads its level from
 * GameData, or hides the icon when given null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
	public class HotFixMiniSkillButton : HotFixUICom
	{
		public Image m_aSkillIcon;
		public Button m_aButton;
		public SkillData m_aSkillData;
		/// <summary>
		/// Skill level read from GameData on each non-null SetData.
		/// </summary>
		int nLv;
		public HotFixMiniSkillButton(Transform sTrans) : base(sTrans)
		{
		}

		protected override void InitLoadSucceeObj()
		{
			base.InitLoadSucceeObj();
			m_aSkillIcon = Find("Image").GetComponent<Image>();
		}

		public void SetData(SkillData aSkillData)
		{
			m_aSkillData = aSkillData;
			if (aSkillData != null)
			{
				m_aSkillIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aSkillData.SkillIconPath);
				nLv = Singleton<GameData>.Instance.GetSkillLvBySN(m_aSkillData.m_nSN);
				m_aSkillIcon.gameObject.SetActive(true);
			}
			else
			{
				m_aSkillIcon.gameObject.SetActive(false);
			}
		}
	}
}
