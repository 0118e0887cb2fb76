/*
 * UI components built on HotFixUICom. Each looks up its Text and Image children by name once the
 * object has loaded, then fills them from game data. HotFixBaoxiangHeroCom also changes saved
 * state when shown: it either grants the hero or, if the hero is already owned, grants that hero's
 * change item. HotFixBaoxiangTalentCom shows a skill name, a talent name, a step number and an up
 * marker. On either class, SetData depends on InitLoadSucceeObj having assigned the widget fields
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    internal class HotFixBaoxiangHeroCom : HotFixUICom
    {
        public Text m_aText;
        public HotFixBaoxiangHeroCom(Transform sTrans) : base(sTrans)
        {

        }

        protected override void Init()
        {
            base.Init();

        }

        public override void Close()
        {
            base.Close();
        }

        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            // The loaded object must have a child named "Text"; until this runs, m_aText is
            // unassigned.
            m_aText = Find("Text").GetComponent<Text>();
        }

        public override void Release()
        {
            base.Release();
        }

        /// <summary>
        /// Shows the hero name and grants a reward. A hero the player does not own is added through
        /// AddHero. An owned hero yields aChangeItem instead, with m_nKey as the item SN and
        /// m_nValue cast to int. Calling this twice with a new SN therefore adds the hero on the
        /// first call and the item on the second.
        /// </summary>
        public void SetData(int nSN)
        {
            var data = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[nSN];
            m_aText.text = data.m_strItemName;
            var bHaveHero = Singleton<GameData>.Instance.HaveHero(nSN);
            if (bHaveHero)
            {
                Singleton<GameData>.Instance.AddItem(data.aChangeItem.m_nKey, (int)data.aChangeItem.m_nValue);
            }
            else
            {
                Singleton<GameData>.Instance.AddHero(nSN);
            }
        }
    }

    public class HotFixBaoxiangTalentCom : HotFixUICom
    {
        public Text m_aSkillName;
        public Text m_aTalentName;
        public Text m_aStep;
        public Image m_aUp;
        private int m_nSkillSN;
        private int m_nTalentSN;
        private int m_nStep;
        public HotFixBaoxiangTalentCom(Transform sTrans) : base(sTrans)
        {
        }

        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            // Child names map to fields: "Text" is the skill name, "Text (1)" the talent name,
            // "Text (2)" the step and "Image" the up marker.
            m_aSkillName = Find("Text").GetComponent<Text>();
            m_aTalentName = Find("Text (1)").GetComponent<Text>();
            m_aStep = Find("Text (2)").GetComponent<Text>();
            m_aUp = Find("Image").GetComponent<Image>();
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

        /// <summary>
        /// Both SNs must resolve in the design data, because fields of the lookup results are read
        /// directly. bUp toggles the marker and is returned unchanged.
        /// </summary>
        public bool SetData(int nSkillSN, int nTalentSN,int nStep,bool bUp)
        {
            m_nSkillSN = nSkillSN;
            m_nTalentSN = nTalentSN;
            m_nStep = nStep;
        
            var d1= Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(nSkillSN);
            var d2= Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.T_DD_TalentData, nTalentSN);
            
            m_aSkillName.text = d1.m_strSkillName;
            m_aTalentName.text = d2.strShowName;
            m_aStep.text = nStep.ToString();
            m_aUp.gameObject.SetActive(bUp);
            return bUp;
        }
    }
}
