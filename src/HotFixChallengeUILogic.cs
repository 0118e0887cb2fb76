/*
 * Lists every challenge as a row and either starts or rewards the one clicked. DevInit rebuilds
 * the rows from ChallengeDataManager and routes each row's click through OnClickBtnEvent into
 * OnClickChallengeEvent. A finished challenge pays its reward. An unfinished one picks a scene
 * from its completion condition and checks that every skill its factors require is equipped; it
 * then records the scene and challenge and asks the lobby to start a game. After any click the row
 * is destroyed and the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixChallengeUILogic : HotFixUIBase
    {
        /// <summary>
        /// Rows built by the last DevInit, kept so the next call can destroy them.
        /// </summary>
        public List<HotFixChallengeItemDev> ltChallengeItemDev = new List<HotFixChallengeItemDev>();
        public HotFixLobbyUILogic_2 m_aHotFixLobbyUILogic;

        public GameObject CommonBackBtn;
        public Transform m_aContent;

        string strChallengeComPath = "Assets/Art/pgbundle/UI/package_challengeleui/Challenge_ChallengeItem.prefab";
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            base.Init();
            //设置层级
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            //获得UI预制体地址
            UI_PATH = Singleton<UIManager>.Instance.GetUIPath("ChallengeUI");
            return;
        }

        /// <summary>
        /// UI对象加载成功
        /// </summary>
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();

            m_aContent = Find("Content").GetComponent<Transform>();

            CommonBackBtn = Find("CommonBackBtn").gameObject;

            var backButton = Find("Button", CommonBackBtn.transform).GetComponent<Button>();
            backButton.onClick.AddListener(OnClickBackButton);
        }


        void OnClickChallengeEvent(int nID)
        {
            var item = Singleton<ChallengeDataManager>.Instance.m_ltChallengeData.Find((a)=>a.nID == nID);
            // A finished challenge only claims its reward and never starts a game.
            if (item.m_bFinish)
            {
                Singleton<ChallengeDataManager>.Instance.GetChallengeReward(nID);
                return;
            }
            else
            {
                // Condition to wujing scene type: E_Strength to E_Ordinary, E_Buchang to
                // E_Buchang, E_Yongbing to E_SpawnTeam, E_Tianfu to E_Guard. Any other type leaves
                // m_aCurCopeScene at its previous value.
                switch (item.m_aFinishCondition.m_eChallengeCopeType)
                {
                    case ChallengeCopeType.E_Strength:
                        PublicConst.m_aCurCopeScene = Singleton<GameRunTimeData>.Instance.ltWujingCopeSceneData.Find((a) => a.m_eCopeSceneType == T_CopeSceneType.E_Ordinary);
                        break;
                    case ChallengeCopeType.E_Buchang:
                        PublicConst.m_aCurCopeScene = Singleton<GameRunTimeData>.Instance.ltWujingCopeSceneData.Find((a) => a.m_eCopeSceneType == T_CopeSceneType.E_Buchang);
                        break;
                    case ChallengeCopeType.E_Yongbing:
                        PublicConst.m_aCurCopeScene = Singleton<GameRunTimeData>.Instance.ltWujingCopeSceneData.Find((a) => a.m_eCopeSceneType == T_CopeSceneType.E_SpawnTeam);
                        break;
                    case ChallengeCopeType.E_Tianfu:
                        PublicConst.m_aCurCopeScene = Singleton<GameRunTimeData>.Instance.ltWujingCopeSceneData.Find((a) => a.m_eCopeSceneType == T_CopeSceneType.E_Guard);
                        break;
                    default:
                        break;
                }

                // Each SN in a Skill-type factor list must be among the currently selected skills.
                // The names of missing skills are collected in brackets into one message, and the
                // start is refused.
                bool bIsUnLoack = false;
                string sName = null;
                if(item.m_aPlus!=null && item.m_aPlus.m_aFactorData!=null && item.m_aPlus.m_aFactorData.m_eFactorDataType == T_FactorDataType.Skill)
                {
                    for (int i = 0; i < item.m_aPlus.m_aFactorData.ltSN.Count;i++)
                    {
                        if(!Singleton<GameData>.Instance.GetCurSelectSkill().Contains(item.m_aPlus.m_aFactorData.ltSN[i]))
                        {
                            var skill = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(item.m_aPlus.m_aFactorData.ltSN[i]);
                            sName = sName + "【"+skill.m_strSkillName +"】";
                            bIsUnLoack = true;
                        }
                    }
                    if (bIsUnLoack)
                    {
                        Singleton<UIManager>.Instance.OpenMessageBoxTwo("勇士！你尚未装配上"+"\""+sName+"\"" + "，请装配上再来挑战！", null, null);
                        return;
                    }

                }


                // The negative factor gets the same check. A failed positive check returns early,
                // so bIsUnLoack and sName still hold their initial values here.
                if (item.m_aSub != null && item.m_aSub.m_aFactorData != null && item.m_aSub.m_aFactorData.m_eFactorDataType == T_FactorDataType.Skill)
                {
                    for (int i = 0; i < item.m_aSub.m_aFactorData.ltSN.Count; i++)
                    {
                        if (!Singleton<GameData>.Instance.GetCurSelectSkill().Contains(item.m_aSub.m_aFactorData.ltSN[i]))
                        {
                            var skill = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(item.m_aSub.m_aFactorData.ltSN[i]);
                            sName = sName + "【" + skill.m_strSkillName + "】";
                            bIsUnLoack = true;
                        }
                    }
                    if (bIsUnLoack)
                    {
                        Singleton<UIManager>.Instance.OpenMessageBoxTwo("勇士！你尚未装配上" + "\"" + sName + "\"" + "，请装配上再来挑战！", null, null);
                        return;
                    }

                }


            }

            // All checks passed. The scene type is taken from the scene chosen above and the scene
            // index restarts at 0. The challenge is marked current before the lobby starts the
            // game.
            PublicConst.m_eCurSceneType = PublicConst.m_aCurCopeScene.m_eCopeSceneType;
            PublicConst.m_nCurCopeSceneIndex = 0;
            Singleton<ChallengeDataManager>.Instance.SetCurChallengeData(nID);
            m_aHotFixLobbyUILogic.StartGameEvent();
        }

        /// <summary>
        /// 界面打开时调用
        /// </summary>
        public override void OnUIOpen()
        {
            base.OnUIOpen();

            DevInit();

        }

        /// <summary>
        /// 界面返回按钮
        /// </summary>
        void OnBackEvent()
        {
            Close();
        }

        /// <summary>
        /// Destroys the previous rows, then instantiates one row per challenge in list order and
        /// wires its click to OnClickBtnEvent.
        /// </summary>
        public void DevInit()
        {
            //销毁
            foreach (var b in ltChallengeItemDev)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(b.m_aObj);
            }
            ltChallengeItemDev.Clear();

            foreach (var aData in Singleton<ChallengeDataManager>.Instance.m_ltChallengeData)
            {
                var a = Singleton<ResouceLoadManager>.Instance.LoadObj(strChallengeComPath);
                a.transform.SetParent(m_aContent, false);
                var aHotFixChallengeItemDev = new HotFixChallengeItemDev(a.transform);
                aHotFixChallengeItemDev.OnClickBtnEvent = OnClickBtnEvent;
                aHotFixChallengeItemDev.DevInit(aData);
                ltChallengeItemDev.Add(aHotFixChallengeItemDev);
            }
        }

        /// <summary>
        /// Runs the click handling first, then drops and destroys the clicked row and closes the
        /// window. This happens whether the challenge was rewarded, refused or started.
        /// </summary>
        private void OnClickBtnEvent(HotFixChallengeItemDev a, int nID)
        {
            OnClickChallengeEvent(nID);
            ltChallengeItemDev.Remove(a);

            Singleton<ResouceLoadManager>.Instance.DestroyObj(a.m_aObj);
            Close();
        }

        public void OnClickBackButton()
        {
            OnBackEvent();
        }

    }
}
