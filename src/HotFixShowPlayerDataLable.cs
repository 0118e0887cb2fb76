/*
 * One stat row made of a caption Text and a value Text found under the row root; SetData writes
 * the caption and formats the value according to the mode.
 */
using UnityEngine;
using UnityEngine.UI;
namespace HotFix
{
    public class HotFixShowPlayerDataLable : HotFixUICom
    {
        public Text m_aCurValue;
        public Text m_aDes;
        public HotFixShowPlayerDataLable(Transform a_mTran) : base(a_mTran)
        {
        }

        protected override void Init()
        {
            base.Init();
        }

        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aCurValue = Find("Text").GetComponent<Text>();
            m_aDes = Find("Base").GetComponent<Text>();
        }

        /// <summary>
        /// n == 0 formats the value through MyTools.GetNumString. Any other n multiplies it by 100
        /// and rounds to a whole percent, so 0.257 gives 26% and 1.5 gives 150%.
        /// </summary>
        public void SetData(string strDes,float fCurValue,int n)
        {
            m_aDes.text = strDes;
            if (n == 0)
            {
                m_aCurValue.text = MyTools.GetNumString(fCurValue);
            }
            else
            {
                m_aCurValue.text =(fCurValue* 100).ToString("0") + "%";
            }
        }
    }
}
