/*
 * Shows one talent entry in the skill screen as a sprite on the root object's Image, with an
 * optional name label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixSkillTianFuPrefab : HotFixUICom
    {
        public Image m_aCurSkill_TianFu;
        public Text m_aTianFu_Name;

        public HotFixSkillTianFuPrefab(Transform sTrans) : base(sTrans)
        {
        }

        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aCurSkill_TianFu = m_aObj.GetComponent<Image>();
            m_aTianFu_Name = Find("TianFu_Name").GetComponent<Text>();
        }

        /// <summary>
        /// The name label is hidden on each call and shown again with sName only when bTianfu is
        /// true. The sprite is always replaced, even with a null sprite.
        /// </summary>
        public void SetData(Sprite iTianFu,string sName,bool bTianfu)
        {
            m_aCurSkill_TianFu.sprite = iTianFu;
            m_aTianFu_Name.gameObject.SetActive(false);
            if(bTianfu)
            {
                m_aTianFu_Name.text = sName;
                m_aTianFu_Name.gameObject.SetActive(true);
            }
        }
    }
}
