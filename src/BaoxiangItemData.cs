/*
 * Data holder made only of public fields: a T_BaoXiangItemType tag plus hero, skill, talent, step,
 * up-flag and old-talent values.
 */
using UnityEngine;


namespace HotFix
{
    public class BaoxiangItemData
    {
        public T_BaoXiangItemType m_eType;
        public int nHeroSN;
        public int nSkillSN;
        public int nTalentSN;
        public int nStep;
        public bool bUp;
        public int nOldTalentSN;
        public BaoxiangItemData()
        {

        }
    }

}
