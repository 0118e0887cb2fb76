/*
 * Shows one challenge as a list row and reports clicks to its owner. DevInit stores the challenge
 * and fills in the description from its positive, negative and completion parts, the weight as the
 * level text, and the finished flag. OnClickBtn then raises OnClickBtnEvent with this row and the
 * stored challenge ID, so DevInit must run before any click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace HotFix
{
    public class HotFixChallengeItemDev : HotFixUICom
    {
        /// <summary>
        /// Receives the clicked row and the challenge ID. The challenge window uses the row to
        /// remove and destroy it.
        /// </summary>
        public Action<HotFixChallengeItemDev, int> OnClickBtnEvent;

        public Text m_aDes;
        public Image m_aFlag;
        public Text m_aLv;
        public Button m_aButton;

        private ChallengeData m_aChallengeData;

        public HotFixChallengeItemDev(Transform sTrans) : base(sTrans)
        {

        }
        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();

            m_aButton = m_aObj.GetComponent<Button>();
            m_aDes = Find("Text").GetComponent<Text>();
            m_aFlag = Find("Image").GetComponent<Image>();
            m_aLv = Find("Text (1)").GetComponent<Text>();

            // Clearing first stops a reused button from calling OnClickBtn more than once per
            // click.
            m_aButton.onClick.RemoveAllListeners();
            m_aButton.onClick.AddListener(OnClickBtn);
        }

        protected override void Init()
        {
            base.Init();
        }

        public override void Close()
        {
            base.Close();
        }

        public override void Release()
        {
            base.Release();
        }

        public void DevInit(ChallengeData a)
        {
            m_aChallengeData = a;

            string strDes = "";

            // A missing part shows a none marker instead of being skipped, so all three labels
            // always appear.
            if (a.m_aPlus != null)
            {
                strDes = strDes + "正向：" + a.m_aPlus.strShowName;
            }
            else
            {
                strDes += "正向：无";
            }

            if (a.m_aSub != null)
            {
                strDes = strDes + "负向：" + a.m_aSub.strShowName;
            }
            else
            {
                strDes += "负向：无";
            }

            if (a.m_aFinishCondition != null)
            {
                strDes = strDes + "达成条件：" + a.m_aFinishCondition.strShowName;
            }
            else
            {
                strDes += "达成条件：无";
            }

            m_aDes.text = strDes;

            m_aLv.text = a.nW.ToString();

            m_aFlag.gameObject.SetActive(a.m_bFinish);
        }


        public void OnClickBtn()
        {
            OnClickBtnEvent?.Invoke(this, m_aChallengeData.nID);
        }
    }
}
