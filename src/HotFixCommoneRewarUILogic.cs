/*
 * Shows a reward window that lists item names with counts. The caller passes a list of
 * CommoneItemData to SetData. Each open then clears the old entries and instantiates one prefab
 * per item, named from the item design data found by nSN. HotFixCommoneRewardItem is a row wrapper
 * with name and count texts, and OnClickButton forwards to OnClickEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HotFix
{
    class HotFixCommoneRewardItem : HotFixUICom
    {
        public Text m_aNameText;
        public Text m_aNum;

        public HotFixCommoneRewardItem(Transform sTrans) : base(sTrans)
        {
        }

        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aNameText = Find("Text (1)").GetComponent<Text>();
            m_aNum = Find("Text (2)").GetComponent<Text>();
        }
        protected override void Init()
        {
            base.Init();
        }

        public override void Release()
        {
            base.Release();
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// The count is shown as plain integer text.
        /// </summary>
        public void SetData(string strName, int nNum)
        {
            m_aNameText.text = strName;
            m_aNum.text = nNum.ToString();
        }
    }

    public class CommoneItemData
    {
        /// <summary>
        /// Item design SN, which DevInit uses to look up the displayed name.
        /// </summary>
        public int nSN;
        public int nRelationSN; //关联sn
        public int nNum;  //数量
    }
    public class HotFixCommoneRewarUILogic : HotFixUIBase
    {
        /// <summary>
        /// Raised by OnClickButton. Only code in the same assembly can set it.
        /// </summary>
        public Action OnClickEvent { get; internal set; }

        List<CommoneItemData> ltCommoneItemData = new List<CommoneItemData>();

        string strPath = "Assets/Art/pgbundle/UI/package_reward/CommoneItem.prefab";

        public Transform m_Content;
        List<HotFixCommoneRewardItem> ltCommoneRewardItem = new List<HotFixCommoneRewardItem>();
        public override void Init()
        {
            base.Init();
            //设置层级
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            //获得UI预制体地址
            UI_PATH = Singleton<UIManager>.Instance.GetUIPath("CommoneReward");
            return;
        }

        /// <summary>
        /// UI对象加载成功
        /// </summary>
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();

            m_Content = Find("BG").GetComponent<Transform>();

        }


        public void SetData(List<CommoneItemData> lt)
        {
            // The list is stored by reference, not copied, so changes the caller makes before the
            // window opens are shown.
            ltCommoneItemData = lt;
        }

      
        void OnClickEventCb()
        {
            Close();
        }

        /// <summary>
        /// 界面打开时调用
        /// </summary>
        public override void OnUIOpen()
        {
            base.OnUIOpen();

            DevInit(ltCommoneItemData);
        }

        public override void Close()
        {
            base.Close();
        }

        public void DevInit(List<CommoneItemData> lt)
        {
            // With no data, the previous entries are left in place.
            if (lt == null) return;

            List<int> ltNum = new List<int>();

            foreach (var b in ltCommoneRewardItem)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(b.m_aObj);
            }
            ltCommoneRewardItem.Clear();

            for (int i = 0; i < lt.Count; i++)
            {
                var a = Singleton<ResouceLoadManager>.Instance.LoadObj(strPath);
                a.transform.SetParent(m_Content, false);
                // Each entry is filled through the CommoneRewardItem component on the instantiated
                // prefab.
                CommoneRewardItem b = a.GetComponent<CommoneRewardItem>();

                // The name comes from the item design record for nSN; nRelationSN is not used
                // here.
                ItemData c = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<ItemData>(T_DesignData.E_DesignItemData, lt[i].nSN);

                b.SetData(c.m_strItemName, lt[i].nNum);
            }
        }



        public void OnClickButton()
        {
            OnClickEvent?.Invoke();
        }
    }
}
