/*
 * Fills one material row in the skill break screen with a name, an owned/needed count and an
 * optional icon. It works on a child object found by name under the given transform once loading
 * succeeds.
 */
using UnityEngine;
using UnityEngine.UI;


namespace HotFix
{
    public class HotFixSkillBreakCaiLiao : HotFixUICom
    {
        public Image m_aCaiLiao_Icon;
        public Text m_aCaiLiao_Name;
        public Text m_aCaiLiao_num;

        public HotFixSkillBreakCaiLiao(Transform sTrans) : base(sTrans)
        {
        }

        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aCaiLiao_Icon = Find("CaiLiao_Icon").GetComponent<Image>();
            m_aCaiLiao_Name = Find("CaiLiao_Name").GetComponent<Text>();
            m_aCaiLiao_num = Find("CaiLiao_num").GetComponent<Text>();
        }

        /// <summary>
        /// For 3 owned and 5 needed, the count reads "3/5". The icon is replaced only when an Image
        /// is passed, by copying its sprite. Otherwise the current sprite stays.
        /// </summary>
        public void SetData(string sName,int nHave,int nNeed,Image iIcon = null)
        {
            m_aCaiLiao_Name.text = sName;
            m_aCaiLiao_num.text = nHave.ToString()+"/"+nNeed.ToString();

            if (null != iIcon)
                m_aCaiLiao_Icon.sprite = iIcon.sprite;
        }
    }
}
