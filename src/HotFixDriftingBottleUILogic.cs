/*
 * Beach window for drifting bottles. Open calls InitDriftingBottle, which tops the saved bottles
 * up to four by a random draw over the design table. It then rebuilds one HotFixDriftingBottleItem
 * per save entry, placing each along six hour markers by its time left. UpdateTick advances every
 * item. Clicking an expired bottle queues a reward command. The response handler, registered in
 * AddListener, credits the rewards, deletes that bottle from save data and the item list, and
 * rebuilds the list so a new bottle refills the slot. Bottles whose time runs out are moved under
 * Beach_Group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace HotFix
{
    public class HotFixDriftingBottleUILogic : HotFixUIBase
    {
        public Button m_aDriftingBottle_ButtonBack;

        public GameObject m_aBeach_Group;

        /// <summary>
        /// Live widgets, one per save entry, rebuilt as a whole by InitDriftingBottle.
        /// </summary>
        List<HotFixDriftingBottleItem> m_ltHotFixDriftingBottleItem = new List<HotFixDriftingBottleItem>();

        /// <summary>
        /// Path markers in add order; SetPositon uses indexes 0 to 5 as the hours_1, hours_2,
        /// hours_3, hours_6, hours_12 and hours_21 points.
        /// </summary>
        public List<GameObject> m_aQuaHours = new List<GameObject>();

        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();

            m_aDriftingBottle_ButtonBack = Find("DriftingBottle_ButtonBack").GetComponent<Button>();

            HotFixTools.ButtonAddListener(m_aDriftingBottle_ButtonBack, OnDriftingBottle_ButtonBackClick);


            // The add order fixes the marker indexes that SetPositon relies on, so it must not
            // change.
            m_aQuaHours.Add(Find("hours_1").gameObject);
            m_aQuaHours.Add(Find("hours_2").gameObject);
            m_aQuaHours.Add(Find("hours_3").gameObject);
            m_aQuaHours.Add(Find("hours_6").gameObject);
            m_aQuaHours.Add(Find("hours_12").gameObject);
            m_aQuaHours.Add(Find("hours_21").gameObject);


            m_aBeach_Group = Find("Beach_Group").gameObject;


        }

        protected override void AddListener()
        {
            base.AddListener();


            // The handler receives the response to the reward request; RemoveListener unregisters
            // the same pair.
            HotFixSingleton<HotFixCommandManager>.Instance.VAddListener(GetDriftingBottleReward, HotFixCommandType.CmdType_RequestDriftingBottle);
        }

        protected override void RemoveListener()
        {
            base.RemoveListener();

            HotFixSingleton<HotFixCommandManager>.Instance.VRemoveListener(GetDriftingBottleReward, HotFixCommandType.CmdType_RequestDriftingBottle);
        }

        void OnDriftingBottle_ButtonBackClick()
        {
            Close();
        }

        public override void Init()
        {
            base.Init();

            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;

            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("hotfixDriftingBottleui");

        }

        public override void Open()
        {
            base.Open();

            InitDriftingBottle();

        }
        /// <summary>
        /// Tops up and rebuilds the bottles. Called on Open and again after each reward is
        /// collected.
        /// </summary>
        public void InitDriftingBottle()
        {
            Debug.Log("GameData.Instance.m_aSaveData.m_ltDriftingBottleSaveData.Count::::" + Singleton<GameData>.Instance.m_aSaveData.m_ltDriftingBottleSaveData.Count);
            // Each pass adds exactly one save entry, so the loop ends when there are four; with
            // four or more saved, nothing is added.
            while (Singleton<GameData>.Instance.m_aSaveData.m_ltDriftingBottleSaveData.Count < 4)
            {
                var ran = new System.Random();
                double x = Math.Round(ran.NextDouble(), 4); //随机数x为0~1间的随机小数，精确到4位小数


                Debug.Log("x::::::::" + x);
                int nDriftingBottle = 0;

                // Picks a bottle type: thresholds in ltDriftingBottleDropw are checked in list
                // order, and the first one that x exceeds picks the key at that same position in
                // the design table's key order. With thresholds [0.9, 0.5, 0] and x = 0.7, the
                // first check fails and the second passes, so the second key is used. If x exceeds
                // none of them, nDriftingBottle stays 0.
                Dictionary<int, DesignDataBase>.KeyCollection ss = Singleton<GameRunTimeData>.Instance.GetLtDesignDataBaseByType(T_DesignData.eDriftingBottleData).Keys;
                for (int j = 0;j< Singleton<GameRunTimeData>.Instance.m_aConfigData.ltDriftingBottleDropw.Count;j++)
                {
                    int sss1 = 0;
                    if (x>Singleton<GameRunTimeData>.Instance.m_aConfigData.ltDriftingBottleDropw[j])
                    {
                        // Walks the key collection, counting with sss1 until it reaches position
                        // j.
                        foreach (int ssss in ss) {

                            if (sss1++==j)
                            {
                                nDriftingBottle = ssss;
                                break;

                            }
                        }
                       

                        break;
                    }
                }
                DesignDriftingBottleData aDriftingBottleData = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignDriftingBottleData>(T_DesignData.eDriftingBottleData, nDriftingBottle);
                // nTime is in hours; the bottle's end time is now plus nTime hours, saved under a
                // new general ID.
                int nTime = aDriftingBottleData.nTime;
                Singleton<GameData>.Instance.AddDriftingBottleItem(MyTools.GetSaveGeneralID(), nDriftingBottle, DateTime.Now.AddHours(nTime));


            }
            // Destroys the previous widgets before rebuilding, so reopening or refreshing does not
            // stack duplicates.
            foreach (HotFixDriftingBottleItem h in m_ltHotFixDriftingBottleItem)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(h.m_aObj);
            }

            m_ltHotFixDriftingBottleItem.Clear();
            foreach (DriftingBottleSaveData a in Singleton<GameData>.Instance.m_aSaveData.m_ltDriftingBottleSaveData)
            {
                GameObject ss = Singleton<ResouceLoadManager>.Instance.LoadObj("Assets/Art/pgbundle/UI/package_hotfix_driftingbottleui/DriftingBottle.prefab", null);
                ss.transform.SetParent(m_aUIObj.transform);

                DesignDriftingBottleData aDriftingBottleData = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignDriftingBottleData>(T_DesignData.eDriftingBottleData, a.m_nItemSN);



                TimeSpan ts = DateTime.FromBinary(a.m_tOverTime) - DateTime.Now;

                // The scale is reset before placement. SetPositon may reparent the object, and
                // SetAsLastSibling then draws it above its siblings.
                ss.transform.localScale = Vector3.one;
                SetPositon(ts, ss);
                ss.transform.SetAsLastSibling();

                HotFixDriftingBottleItem ssss = new HotFixDriftingBottleItem(ss.transform);
                // Callbacks are wired before SetData, so the item is fully set up before its first
                // tick.
                ssss.OnImageButtonClickEvent = OnImageButtonClickEvent;
                ssss.TimeOverEvent = TimeOverEvent;
                ssss.SetData(a);
                m_ltHotFixDriftingBottleItem.Add(ssss);
            }
        }

        /// <summary>
        /// Moves an expired bottle's object onto the beach; it is called each tick while that
        /// bottle stays expired.
        /// </summary>
        private void TimeOverEvent(Transform obj)
        {
            obj.SetParent(m_aBeach_Group.transform);
        }

        void OnImageButtonClickEvent(HotFixDriftingBottleItem aHotFixDriftingBottleItem)
        {
            // Uses the item's last computed time left; only a bottle at zero or less requests its
            // reward, and any other click shows a wait message.
            if (aHotFixDriftingBottleItem.m_aTimeSpan.Ticks <= 0)
            {
                Cmd_GetDriftingBottleRewardTest ss = new Cmd_GetDriftingBottleRewardTest();
                ss.uniqueID = aHotFixDriftingBottleItem.aDriftingBottleSaveData.m_nOnlySn;

                HotFixSingleton<HotFixCommandManager>.Instance.VQueueCommand(ss);

            }
            else
            {
                Singleton<UIManager>.Instance.OpenMessageBoxOne("心急吃不了热豆腐哦兄嘚~");
            }


        }


        /// <summary>
        /// Applies a reward response. Each key/value pair is credited, with key 7020001 going to
        /// AddGoldNum and every other key going to AddItem. The matching widget is then destroyed,
        /// removed from save data and from the list, and the bottles are rebuilt.
        /// </summary>
        void GetDriftingBottleReward(HotFixIEngineCommandData cmd)
        {
            Cmd_RequestDriftingBottleRewardTest aCmd_RequestDriftingBottle = cmd as Cmd_RequestDriftingBottleRewardTest;

            foreach (KeyValue keyValue in aCmd_RequestDriftingBottle.lttRe)
            {
                if (keyValue.m_nKey == 7020001)
                {
                    Singleton<GameData>.Instance.AddGoldNum((int)keyValue.m_nValue);
                }
                else
                {
                    Singleton<GameData>.Instance.AddItem(keyValue.m_nKey, (int)keyValue.m_nValue);
                }
            }
            foreach (HotFixDriftingBottleItem aHotFixDriftingBottleItem in m_ltHotFixDriftingBottleItem)
            {
                if (aHotFixDriftingBottleItem.aDriftingBottleSaveData.m_nOnlySn == aCmd_RequestDriftingBottle.uniqueID)
                {
                    Singleton<ResouceLoadManager>.Instance.DestroyObj(aHotFixDriftingBottleItem.m_aObj);

                    Singleton<GameData>.Instance.SubDriftingBottleItem(aHotFixDriftingBottleItem.aDriftingBottleSaveData.m_nOnlySn);
                    // It is removed from the list before InitDriftingBottle runs, so the rebuild
                    // does not try to destroy the same object again.
                    m_ltHotFixDriftingBottleItem.Remove(aHotFixDriftingBottleItem);
                    Singleton<UIManager>.Instance.OpenMessageBoxOne("你获得了奖励！\n你觉得等待是有意义的吗？");
                    InitDriftingBottle();
                    // The break is required: the list was changed and then rebuilt inside this
                    // foreach, and continuing the enumeration would throw.
                    break;
                }
            }
        }

        /// <summary>
        /// Places a bottle by its time left, interpolating linearly between consecutive markers. A
        /// time halfway between PublicConst.SixHour and TwelveHour gives percentage 0.5, which puts
        /// the bottle midway between hours_6 and hours_12. Zero or less reparents it to the beach
        /// at full scale. Up to OneHour pins it at hours_1. Above TwentyOneHour, no branch matches
        /// and the position is left as it is.
        /// </summary>
        public void SetPositon(TimeSpan time , GameObject a)
        {
            if (time.Ticks <= 0)
            {
                a.transform.SetParent(m_aBeach_Group.transform);
                a.transform.localScale = Vector3.one;
            }
            else if (time.Ticks <= PublicConst.OneHour)
            {

                a.transform.position= m_aQuaHours[0].transform.position;
            }
            else if (time.Ticks <=PublicConst.TwoHour)
            {
                // The tick count is cast to float before dividing, so percentage runs from 0 at
                // the band's lower bound to 1 at its upper bound instead of being truncated.
                float percentage = ((float)(time.Ticks - PublicConst.OneHour)) / (PublicConst.TwoHour - PublicConst.OneHour);
                a.transform.position= ((m_aQuaHours[1].transform.position - m_aQuaHours[0].transform.position) * percentage) + m_aQuaHours[0].transform.position;

            }
            else if (time.Ticks <= PublicConst.ThreeHour)
            {
                float percentage = ((float)(time.Ticks - PublicConst.TwoHour)) / (PublicConst.ThreeHour - PublicConst.TwoHour);
                a.transform.position= ((m_aQuaHours[2].transform.position - m_aQuaHours[1].transform.position) * percentage) + m_aQuaHours[1].transform.position;

            }
            else if (time.Ticks <= PublicConst.SixHour)
            {
                float percentage = ((float)(time.Ticks - PublicConst.ThreeHour)) / (PublicConst.SixHour - PublicConst.ThreeHour);
                a.transform.position= ((m_aQuaHours[3].transform.position - m_aQuaHours[2].transform.position) * percentage) + m_aQuaHours[2].transform.position;
            }
            else if (time.Ticks <= PublicConst.TwelveHour)
            {
                float percentage = ((float)(time.Ticks - PublicConst.SixHour)) / (PublicConst.TwelveHour - PublicConst.SixHour);
                a.transform.position= ((m_aQuaHours[4].transform.position - m_aQuaHours[3].transform.position) * percentage) + m_aQuaHours[3].transform.position;
            }
            else if (time.Ticks <= PublicConst.TwentyOneHour)
            {
                float percentage = ((float)(time.Ticks - PublicConst.TwelveHour)) / (PublicConst.TwentyOneHour - PublicConst.TwelveHour);
                a.transform.position= ((m_aQuaHours[5].transform.position- m_aQuaHours[4].transform.position) * percentage) + m_aQuaHours[4].transform.position;
            }
        }





        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Bottle countdowns and expiry only advance while this window is ticking, because each
        /// item is ticked from here.
        /// </summary>
        public override void UpdateTick(float deltaTime)
        {
            base.UpdateTick(deltaTime);

            foreach(HotFixDriftingBottleItem h in m_ltHotFixDriftingBottleItem)
            {
                h.Tick(deltaTime);
            }
        }
    }
}
