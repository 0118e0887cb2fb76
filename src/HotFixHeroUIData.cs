/*
 * Fills a hero detail panel from the hero table in GameRunTimeData and handles leveling that hero
 * up. SetData stores the hero number, lock flag and level. It then writes the icon, name,
 * description, level, stats (through a nested HotFixLobbyPlayDataUI), talent and next-level cost
 * text, and a stone count. OnClickLvUpBtn checks the cost list for the current level with
 * CheckUpNeedItem, spends the items, records the level-up and calls SetData again with the level
 * plus one; on a shortfall it queues a tip command instead. InitLoadSucceeObj must have resolved
 * the child widgets before SetData runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixHeroUIData : HotFixUICom
    {
        /// <summary>
        /// Hero serial number, used as the key into GameRunTimeData.m_aAllHeroData and passed to
        /// the level-up save call.
        /// </summary>
        public int m_nSN;
        /// <summary>
        /// Hero design record looked up by SetData; GetTalentDes, GetLvUpNeedItemDes and
        /// OnClickLvUpBtn all read it, so they depend on SetData having run first.
        /// </summary>
        private DesignPlayerPawnData aItem;
        public Image m_aIcon;
        public Text m_aNameText;
        public Text m_aDesText;
        public Text m_aLv;
        public Text m_aTalentDes;
        
        public Text m_aHunShi;
        /// <summary>
        /// Current hero level, 1-based: list lookups use m_nL - 1, so level 1 reads index 0.
        /// </summary>
        private int m_nL = 0;
        /// <summary>
        /// When true, the panel shows no talent text and a stone count of 0, and the level-up
        /// button does nothing.
        /// </summary>
        bool bLock = false;

        public HotFixLobbyPlayDataUI m_aHotFixLobbyPlayDataUI;


        public HotFixHeroUIData(Transform aTransform) : base(aTransform)
        {
        }


        /// <summary>
        /// Resolves the panel's child widgets by name and wraps the LobbyPlayDataUI child in its
        /// own stats component, which SetData later fills.
        /// </summary>
        protected override void InitLoadSucceeObj()
        {
            Debug.Log("HotFixHeroUIData1111111111111111");
            base.InitLoadSucceeObj();


            
            m_aIcon=Find("HeroUIData_Icon").GetComponent<Image>();
            m_aNameText = Find("HeroUIData_NameText").GetComponent<Text>();
            m_aDesText = Find("HeroUIData_DesText").GetComponent<Text>();
            m_aLv = Find("HeroUIData_Lv").GetComponent<Text>();
            m_aTalentDes = Find("HeroUIData_TalentDes").GetComponent<Text>();
            m_aHunShi= Find("HeroUIData_HunShi").GetComponent<Text>();
            Transform aTran = Find("LobbyPlayDataUI");
            m_aHotFixLobbyPlayDataUI = new HotFixLobbyPlayDataUI(aTran);

        }


        protected override void Init()
        {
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
        /// The arguments are cached before the lookup, so the other methods see the new level even
        /// when the hero entry is null; in that case the method returns early and no widget text
        /// changes.
        /// </summary>
        public void SetData(int nSN, bool _bLock, int nL)
        {
            m_nSN = nSN;
            m_nL = nL;
            bLock = _bLock;


            aItem = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[nSN];
            if (aItem == null) return;
            m_aLv.text = nL.ToString();
            m_aIcon.sprite=Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas((aItem.m_aStrIcon));
            m_aNameText.text = aItem.m_strItemName;
            m_aDesText.text = aItem.m_sDes;
            m_aHotFixLobbyPlayDataUI.ShowData(m_nSN);

            //天赋
            m_aTalentDes.text = GetTalentDes() + "\n" + GetLvUpNeedItemDes();

            // The stone count is the saved amount of the hero's aChangeItem key. A locked hero, or
            // one with no save record for that key, shows 0.
            KeyValue aKv = aItem.aChangeItem;
            int num = 0;
            if(!bLock)
            {
                ItemSaveData aItemSave=Singleton<GameData>.Instance.GetItemSaveData(aKv.m_nKey);
                if (aItemSave != null)
                {
                    num = aItemSave.nNum;
                }
            }
            m_aHunShi.text ="魂石："+num.ToString();
        }


        /// <summary>
        /// Returns the talent text for the current level. It returns an empty string when the hero
        /// is locked, has no talent list, or has a list shorter than the level. Example: level 3
        /// with 3 entries reads index 2; level 4 with 3 entries returns empty.
        /// </summary>
        private string GetTalentDes()
        {
            string strL = "";
            if (bLock) return strL;

            List<HeroTalentData> aList = aItem.ltHeroTalentData;
                               
            if (aList == null || aList.Count < m_nL)
            {
                return strL;
            }

            HeroTalentData aTanentData = aList[m_nL-1];

            return aTanentData.strTalentDes;
        }

        /// <summary>
        /// The cost of going from level m_nL to the next is read from ltUpItem at index m_nL - 1.
        /// Items are subtracted only after every requirement passes. The level-up is then saved and
        /// SetData redraws with level + 1, which also refreshes the cost text for the following
        /// level.
        /// </summary>
        public void OnClickLvUpBtn()
        {
            if (bLock) return;
            string strMsg = "";
            List<HeroLvNeedData> aList = aItem.ltUpItem;
            HeroLvNeedData aData = aList[m_nL - 1];
            if (CheckUpNeedItem(aData.ltNeedItem,ref strMsg))
            {
                foreach (KeyValue aKv in aData.ltNeedItem)
                {
                    Singleton<GameData>.Instance.SubItem(aKv.m_nKey, (int)aKv.m_nValue);
                }

                Singleton<GameData>.Instance.AddHeroLvUp(m_nSN,1);

                SetData(m_nSN,false,m_nL + 1);
            }else
            {
                // On failure, the message built by CheckUpNeedItem is shown through a queued
                // Cmd_MidTips command.
                Cmd_MidTips aCmd = new Cmd_MidTips();
                aCmd.str = strMsg;
                Singleton<CommandManager>.Instance.VQueueCommand(aCmd);
            }

           
        }


        /// <summary>
        /// Walks the requirement list in order and stops at the first shortfall, appending one
        /// message to strOut and returning false. strOut is appended to, not replaced, so callers
        /// pass an empty string. Key 7020001 is compared with GameData.GoldNum; any other key is
        /// compared with the item's saved count, and a missing save record counts as not enough. An
        /// empty list returns true.
        /// </summary>
        public bool CheckUpNeedItem( List<KeyValue> lt, ref string strOut)
        {
            foreach (KeyValue kv in lt)
            {
                if (kv.m_nKey == 7020001)
                {
                    if (kv.m_nValue > Singleton<GameData>.Instance.GoldNum)
                    {
                        strOut += "金币不足";
                        return false;
                    }
                }
                else
                {
                    ItemSaveData a = Singleton<GameData>.Instance.GetItemSaveData(kv.m_nKey);
                    if (a == null || a.nNum<kv.m_nValue)
                    {
                        // The item's design record supplies the display name used in the shortfall
                        // message.
                        ItemData aItem = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<ItemData>(T_DesignData.E_ItemData, kv.m_nKey);
                        strOut += aItem.m_strItemName + "不足";

                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the next-level cost line: the prefix followed by one name, amount and comma entry
        /// per requirement, with key 7020001 labeled as gold. Returns only the prefix when the hero
        /// has no cost list, and an empty string when the list has fewer entries than the level.
        /// Example: level 2 reads the requirements at index 1.
        /// </summary>
        private string GetLvUpNeedItemDes()
        {
            string strL = "下一级需要：";

            List<HeroLvNeedData> aList = aItem.ltUpItem;
            if (aList == null) return strL;

            if (aList.Count < m_nL)
            {
                strL = "";
                return strL;
            }

            HeroLvNeedData aData = aList[m_nL - 1];
            for (int i = 0; i < aData.ltNeedItem.Count; i++)
            {
                if (aData.ltNeedItem[i].m_nKey == 7020001)
                {
                    strL += "金币：" + aData.ltNeedItem[i].m_nValue + "，";
                }
                else
                {
                    ItemData aItem= Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<ItemData>(T_DesignData.E_ItemData, aData.ltNeedItem[i].m_nKey);
                    // Requirements whose item record is not found are left out of the text.
                    if (aItem != null)
                    {
                        strL += aItem.m_strItemName + "：" + aData.ltNeedItem[i].m_nValue + "，";
                    }
                }
            }

            return strL;

        }

    }
}
