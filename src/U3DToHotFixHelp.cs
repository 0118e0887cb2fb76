/*
 * Static entry points that forward scene, loading-screen and network events into the hot-fix logic
 * and UI manager singletons. GetItemDrop also turns a level's drop table into weight lists, one
 * per category, and stores them in the runtime data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HotFix
{
    public class U3DToHotFixHelp
    {
        public static void Test()
        {
            Debug.Log("Test!!!!!!!!!!!!!!!!! ");
        }

        public static void OnSceneLoaded(string strSceneName)
        {
            MyLog.Log("OnSceneLoaded " + strSceneName);

            // Any scene name other than Login or Lobby passes the NONE state. The enum is passed
            // as its int value.
            int nType = (int)T_LobbyUIState.E_LOBBY_UI_NONE;

            switch (strSceneName)
            {
                case "Login":
                    nType = (int)T_LobbyUIState.E_LOBBY_UI_LOGIN;
                    break;
                case "Lobby":
                    nType = (int)T_LobbyUIState.E_LOBBY_UI_LOBBY;
                    break;
            }

            HotFixSingleton<HotFixLogicManager>.Instance.InitSceneByType(nType);
        }

        public static void ChangeToSceneByType(int nSceneType)
        {
            HotFixSingleton<HotFixLogicManager>.Instance.ChangeToSceneByType(nSceneType);
        }

        public static void OnOpenLoading(bool bOpen)
        {
            HotFixSingleton<HotFixUIManager>.Instance.OnOpenLoading(bOpen);
        }

        public static void OnHandleMessage(NetEngine.MSGProtoBuf obj)
        {
            HotFixSingleton<HotFixLogicManager>.Instance.OnHandleMessage(obj);
        }

        public static void OnHandleConnected()
        {
            HotFixSingleton<HotFixLogicManager>.Instance.OnHandleConnected();
        }

        public static void OnHandleDisconnect()
        {
            HotFixSingleton<HotFixLogicManager>.Instance.OnHandleDisconnect();
        }

        /// <summary>
        /// Looks up drop data for the main level and level, and returns without changing anything
        /// when none exists. Each of the five categories (gold, skill, low-level item, high-level
        /// item, Moshi item) gets a three-entry list: the weight from nMonster1 with the table's
        /// first value, the weight from nMonster2 with the second value, and a fixed 1. The lists
        /// are passed on in that category order.
        /// </summary>
        public static void GetItemDrop(int nMainLv, int nLv, int nLayer, int nMonster1, int nMonster2)
        {
            DesignItemDrop itemDropData = Singleton<GameRunTimeData>.Instance.GetItemDropData(nMainLv, nLv);
            

            if (itemDropData == null)
                return;

            float w1 = GetItemDropW(itemDropData.nCountGold, 0.3f, nLayer, nMonster1, itemDropData.m_ngold1);
            float w2 = GetItemDropW(itemDropData.nCountGold, 0.3f, nLayer, nMonster2, itemDropData.m_ngold2);
            List<float> list1 = new List<float>();
            list1.Add(w1);
            list1.Add(w2);
            list1.Add(1);

            float w3 = GetItemDropW(itemDropData.nCountSkill, 0.3f, nLayer, nMonster1, itemDropData.m_nskill1);
            float w4 = GetItemDropW(itemDropData.nCountSkill, 0.3f, nLayer, nMonster2, itemDropData.m_nskill2);
            List<float> list2 = new List<float>();
            list2.Add(w3);
            list2.Add(w4);
            list2.Add(1);

            float w5 = GetItemDropW(itemDropData.nCountLowLvItem, 0.3f, nLayer, nMonster1, itemDropData.m_nskilllowlvitem1);
            float w6 = GetItemDropW(itemDropData.nCountLowLvItem, 0.3f, nLayer, nMonster2, itemDropData.m_nskilllowlvitem2);
            List<float> list3 = new List<float>();
            list3.Add(w5);
            list3.Add(w6);
            list3.Add(1);

            float w7 = GetItemDropW(itemDropData.nCountHigLvItem, 0.3f, nLayer, nMonster1, itemDropData.m_nskillhiglvitem1);
            float w8 = GetItemDropW(itemDropData.nCountHigLvItem, 0.3f, nLayer, nMonster2, itemDropData.m_nskillhiglvitem2);
            List<float> list4 = new List<float>();
            list4.Add(w7);
            list4.Add(w8);
            list4.Add(1);

            float w9 = GetItemDropW(itemDropData.nCountMoshi, 0.3f, nLayer, nMonster1, itemDropData.m_nmoshiitem1);
            float w10 = GetItemDropW(itemDropData.nCountMoshi, 0.3f, nLayer, nMonster2, itemDropData.m_nmoshiitem2);
            List<float> list5 = new List<float>();
            list5.Add(w9);
            list5.Add(w10);
            list5.Add(1);

            Singleton<GameRunTimeData>.Instance.SetSceneItemDropData(list1, list2, list3, list4, list5);
        }

        /// <summary>
        /// The weight is nAllCount × fw × (50 + nLayer)/3285, divided by nMonsterNum × nCurNum. For
        /// example, nAllCount 100, fw 0.3, nLayer 10, nMonsterNum 4 and nCurNum 2 give 30 × 60/3285
        /// ≈ 0.548, then ÷ 8 ≈ 0.0685. Every call here passes fw 0.3.
        /// </summary>
        private static float GetItemDropW(int nAllCount, float fw, int nLayer, int nMonsterNum, int nCurNum)
        {
            if (nMonsterNum == 0)
            {
                // A zero monster count is logged as an error and replaced by 5, so the division
                // below stays finite.
                nMonsterNum = 5;
                MyLog.LogError("错误的怪物数量");
            }

            // A zero count for this slot yields weight 0 rather than dividing by zero.
            if (nCurNum == 0)
            {
                return 0.0f;
            }
            // The integer sum 50 + nLayer is divided by a float literal, so the ratio is computed
            // in float, not integer, arithmetic.
            return (nAllCount * fw * ((50 + nLayer) / 3285f)) / (nMonsterNum * nCurNum);
        }
    }
}
