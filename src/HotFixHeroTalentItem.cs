/*
 * Talent list entry: once loaded, it finds its name Text, and SetData writes the given string into
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace HotFix
{
    public class HotFixHeroTalentItem : HotFixUICom
    {
        public Text m_aTalent_GameObject_Name;

        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aTalent_GameObject_Name = Find("Talent_GameObject_Name").GetComponent<Text>();
        }

        
        public void SetData(String name)
        {
            m_aTalent_GameObject_Name.text = name;
        }
        public HotFixHeroTalentItem(Transform aTrans) : base(aTrans)
        {
        }
    }
}
