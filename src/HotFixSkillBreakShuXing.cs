/*
 * Shows one attribute row for a skill break: its name, its current value and the value after the
 * break is added.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixSkillBreakShuXing : HotFixUICom
    {
        public Text m_aShuXing_name;
        public Text m_aShuXing_value;
        public Text m_aShuXing_upgradeValue;

        public HotFixSkillBreakShuXing(Transform sTrans) : base(sTrans)
        {
        }

        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aShuXing_name = Find("ShuXing_name").GetComponent<Text>();
            m_aShuXing_value = Find("ShuXing_value").GetComponent<Text>();
            m_aShuXing_upgradeValue = Find("ShuXing_upgradeValue").GetComponent<Text>();
        }
        
        /// <summary>
        /// The current value text is always written but only shown when bShowInitValue is true. The
        /// upgraded value is the sum, so 10 and 2.5 show "12.5".
        /// </summary>
        public void SetData(string strName,bool bShowInitValue,float fInitValue,float fAddValue)
        {
            m_aShuXing_name.text = strName;
            m_aShuXing_value.gameObject.SetActive(bShowInitValue);
            m_aShuXing_value.text = fInitValue.ToString();
            m_aShuXing_upgradeValue.text = (fInitValue + fAddValue).ToString();
        }
    }
}
