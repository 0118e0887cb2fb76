/*
 * Plain data classes with public get/set properties. TestJson holds a string-keyed dictionary of
 * TestBossCopeSceneList entries. Each entry has a serial number, a name and a list of
 * TestBossCopeData, each pairing a boss scene type with a list of scene numbers. SubTestJson is a
 * separate flat record whose nSN is a string.
 */
using System.Collections.Generic;
using System;
namespace HotFix
{
    public class TestDesignDataBase
    {
        public int nSN { get; set; }
        public string strName { get; set; }
    }



    [Serializable]
    public class TestBossCopeData
    {
        public T_BossCopeSceneType m_eType { get; set; }
        public List<int> m_ltCopeSN { get; set; }
    }


    public class TestBossCopeSceneList : TestDesignDataBase
    {
        public List<TestBossCopeData> m_ltCope { get; set; }
    }


    public class TestJson
    {
        public Dictionary<string, TestBossCopeSceneList> jsondata { get; set; }


        public TestJson()
        {
        }
    }


    public class SubTestJson
    {
        public string nSN { get; set; }
        public string strName { get; set; }

        public string m_strItemName { get; set; }
        public T_Quality m_eQuality { get; set; }
        public T_ItemType m_eItemType { get; set; }
        public int m_nItemSN { get; set; }

        public string strDescribe { get; set; }
    }
}
