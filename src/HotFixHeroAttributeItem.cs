/*
 * Fills one row of a hero attribute panel. SetData sets the localized label for the requested
 * attribute and takes the base value from the hero's design data. HeroUpAtt then adds talent
 * bonuses for each talent level the saved hero has reached, and the total is written out. Crit,
 * crit value, attack speed and MP revert are shown multiplied by 100 with a "%" sign; the other
 * attributes are shown as plain numbers. Attribute types the switch does not list leave both texts
 * unchanged.
 */
using UnityEngine.UI;
using UnityEngine;

namespace HotFix
{
    public class HotFixHeroAttributeItem : HotFixUICom
    {
        public Text m_aDetails_Name;
        public Text m_aDetails_Value;

        /// <summary>
        /// Per-attribute results; each call to SetData sets only the field for the requested type.
        /// </summary>
        private float shengming;
        private float gongji;
        private float baoji;
        private float baoshang;
        private float gongsu;
        private float yisu;
        private float nengliang;
        private float huineng;
        /// <summary>
        /// Design data and hero level saved by SetData for HeroUpAtt to read.
        /// </summary>
        private DesignPlayerPawnData value;
        private int lv;
        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aDetails_Name = Find("Details_Name").GetComponent<Text>();
            m_aDetails_Value = Find("Details_Value").GetComponent<Text>();
        }
        public void SetData(T_BaseCharacterAttribute type, DesignPlayerPawnData value)
        {
            this.value = value;
            // The saved hero's level decides how many talent entries HeroUpAtt adds in.
            lv = Singleton<GameData>.Instance.GetHeroBySN(value.m_nSN).nLv;
            switch (type)
            {
                case T_BaseCharacterAttribute.MaxHp:
                    m_aDetails_Name.text = Localization.Get("IDS_HeroAtt_ShengMing");
                    shengming = value.m_nMaxHp;
                    shengming=HeroUpAtt(T_BaseCharacterAttribute.MaxHp, shengming);
                    m_aDetails_Value.text = shengming.ToString();
                    break;
                case T_BaseCharacterAttribute.MaxAttack:
                    m_aDetails_Name.text = Localization.Get("IDS_HeroAtt_Gongji");
                    gongji = value.m_nMaxAttack;
                    gongji=HeroUpAtt(T_BaseCharacterAttribute.MaxAttack, gongji);
                    m_aDetails_Value.text = gongji.ToString();
                    break;
                case T_BaseCharacterAttribute.Crit:
                    m_aDetails_Name.text = Localization.Get("IDS_HeroAtt_BaoJi");
                    // When m_nCrit is 0, the else branch starts from the field's current baoji,
                    // which is 0 on a fresh item.
                    if (value.m_nCrit!=0)
                    {
                    baoji = value.m_nCrit;
                    baoji=HeroUpAtt(T_BaseCharacterAttribute.Crit, baoji);
                    // A total of 0.5 is shown as "50%".
                    m_aDetails_Value.text = (baoji*100f).ToString()+"%";
                    }
                    else
                    {
                        baoji = HeroUpAtt(T_BaseCharacterAttribute.Crit, baoji);
                        m_aDetails_Value.text = (baoji * 100f).ToString() + "%";
                    }
                    break;
                case T_BaseCharacterAttribute.CritValue:
                    m_aDetails_Name.text = Localization.Get("IDS_HeroAtt_BaoShang");
                    baoshang = value.m_nCritValue;
                    baoshang=HeroUpAtt(T_BaseCharacterAttribute.CritValue, baoshang);
                    m_aDetails_Value.text = (baoshang*100f).ToString()+"%";
                    break;
                case T_BaseCharacterAttribute.AttackSpeed:
                    m_aDetails_Name.text = Localization.Get("IDS_HeroAtt_GongSu");
                    gongsu = value.m_nAttackSpeed;
                    gongsu=HeroUpAtt(T_BaseCharacterAttribute.AttackSpeed, gongsu);
                    m_aDetails_Value.text = (gongsu * 100f).ToString() + "%";
                    break;
                case T_BaseCharacterAttribute.MoveSpeed:
                    m_aDetails_Name.text = Localization.Get("IDS_HeroAtt_YiSu");
                    yisu = value.m_nMoveSpeed;
                    yisu=HeroUpAtt(T_BaseCharacterAttribute.MoveSpeed, yisu);
                    m_aDetails_Value.text = yisu.ToString();
                    break;
                case T_BaseCharacterAttribute.MaxMp:
                    m_aDetails_Name.text = Localization.Get("IDS_HeroAtt_NengLiang");
                    nengliang = value.m_nMaxMp;
                    nengliang=HeroUpAtt(T_BaseCharacterAttribute.MaxMp, nengliang);
                    m_aDetails_Value.text = nengliang.ToString();
                    break;
                case T_BaseCharacterAttribute.RevertMp:
                    m_aDetails_Name.text = Localization.Get("IDS_HeroAtt_HuiNeng");
                    // Same pattern as crit: a zero m_nRevertMp leaves the field's current huineng
                    // as the starting value.
                    if (value.m_nRevertMp != 0)
                    {
                        huineng = value.m_nRevertMp;
                        huineng=HeroUpAtt(T_BaseCharacterAttribute.RevertMp, huineng);
                        m_aDetails_Value.text = (huineng*100f).ToString()+"%";
                    }
                    else
                    {
                        huineng=HeroUpAtt(T_BaseCharacterAttribute.RevertMp, huineng);
                        m_aDetails_Value.text = (huineng * 100f).ToString() + "%";
                    }
                    break;
            }

        }
        /// <summary>
        /// Adds the talent bonuses for attribute x to base y. For each of the first lv entries of
        /// ltHeroTalentData, it adds m_nValue for every KeyValue whose key equals (int)x. The list
        /// needs at least lv entries. Null KeyValue entries are skipped by the ?. comparison. For
        /// example, with lv 2, base 100 and MaxHp bonuses of +50 and +30 in entries 0 and 1, the
        /// result is 180. With lv 0 or no talent list, y comes back unchanged.
        /// </summary>
        float HeroUpAtt(T_BaseCharacterAttribute x,float y)
        {
            if (value.ltHeroTalentData == null) return y;
            for (int a = 0; a < lv; a++)
            {
                foreach (KeyValue aa in value.ltHeroTalentData[a].ltAttribute)
                {
                    if (aa?.m_nKey == (int)x)
                    {
                        y += aa.m_nValue;
                    }
                }

            }
            return y;
        }

        public HotFixHeroAttributeItem(Transform aTrans) : base(aTrans)
        {
        }
    }
}
