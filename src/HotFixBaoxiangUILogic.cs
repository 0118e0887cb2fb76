/*
 * Rolls a ten-draw chest each time the window opens, applies the talent upgrades it yields, turns
 * the remaining talent draws into talent dust and shows every draw. OnUIOpen pools the candidate
 * talents by quality, draws each slot by weight as a hero or a talent with a random step, and
 * keeps the best talent draw per skill and talent type in map using CompareBaoxiangTalentData.
 * Those kept draws are compared with what each skill already holds, and the winners are written to
 * GameData and flagged bUp. DevInit then rebuilds the widgets from lt and picks the button label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace HotFix
{
    public class HotFixBaoxiangUILogic : HotFixUIBase
    {
        
        /// <summary>
        /// Lobby logic called by OnStartGameEvent; nothing in this class assigns it.
        /// </summary>
        public HotFixLobbyUILogic_2 m_aHotFixLobbyUILogic;

        public Button m_abutton;
        public Text m_Text;

        public Transform m_Content;

        /// <summary>
        /// Every draw of the current opening in roll order, heroes included. DevInit renders from
        /// it and the dust total is summed over it.
        /// </summary>
        List<BaoxiangItemData> lt = new List<BaoxiangItemData>();
        /// <summary>
        /// Best talent draw per skill SN, then per talent nType. The values are the same objects
        /// held in lt, so setting bUp or nOldTalentSN on them also marks the matching entries of
        /// lt.
        /// </summary>
        Dictionary<int, Dictionary<int, BaoxiangItemData>> map = new Dictionary<int, Dictionary<int, BaoxiangItemData>>();

        /// <summary>
        /// Widgets created by the last DevInit, kept so that the next DevInit can destroy them
        /// first.
        /// </summary>
        List<HotFixBaoxiangTalentCom> ltBaoxiangTalentCom = new List<HotFixBaoxiangTalentCom>();
        List<HotFixBaoxiangHeroCom> ltBaoxiangHeroCom = new List<HotFixBaoxiangHeroCom>();

        string strTalentPath = "Assets/Art/pgbundle/UI/package_baoxiang/BXTianfu.prefab";
        string strHeroPath = "Assets/Art/pgbundle/UI/package_baoxiang/BXHero.prefab";

        /// <summary>
        /// UI对象加载成功
        /// </summary>
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_Text = Find("Text").GetComponent<Text>();
            m_Content = Find("BG").GetComponent<Transform>();
            m_abutton = Find("Button").GetComponent<Button>();
            m_abutton.onClick.AddListener(OnBackEvent);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            base.Init();
            //设置层级
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            //获得UI预制体地址
            UI_PATH = Singleton<UIManager>.Instance.GetUIPath("baoxingui");
            return;
        }
        /// <summary>
        /// 添加回调函数
        /// </summary>
        protected override void AddListener()
        {
            base.AddListener();
        }

        /// <summary>
        /// 移除回调函数
        /// </summary>
        protected override void RemoveListener()
        {
            base.RemoveListener();

        }
        /// <summary>
        /// 开始游戏 回调
        /// </summary>
        void OnStartGameEvent()
        {
            Debug.Log("一键替换");
            m_aHotFixLobbyUILogic.StartGameEvent();
            Close();
        }
        /// <summary>
        /// 界面返回按钮
        /// </summary>
        void OnBackEvent()
        {
            Close();
        }



        /// <summary>
        /// 界面打开时调用
        /// </summary>
        public override void OnUIOpen()
        {
            base.OnUIOpen();    
            // Built fresh on each open from the currently unlocked skills, so newly unlocked
            // skills join the pool at the next open.
            var ltSkillLv = GetCurAllDesignTalentData();


            lt.Clear();
            map.Clear();
            // Ten draws per opening. A talent draw whose last step value is zero is logged and
            // dropped, so lt can hold fewer than ten entries.
            for (int i = 0; i < 10; i++)
            {
                // Weighted roll over the configured chest weights. The result 4 means a hero draw,
                // and any other result is cast to a quality key into ltSkillLv.
                var num = MyTools.RandomFun(Singleton<GameRunTimeData>.Instance.m_aConfigData.m_aBaoXiangW.ltBaoXiangW);

                BaoxiangItemData a = new BaoxiangItemData();
               
                if (num == 4)
                {
                    a.m_eType =T_BaoXiangItemType. E_Hero;
                    var num2 = Singleton<GameRunTimeData>.Instance.m_ltRandomHeroData.Count;
                    var num3 = UnityEngine.Random.Range(0, num2);
                    a.nHeroSN = Singleton<GameRunTimeData>.Instance.m_ltRandomHeroData[num3];
                    lt.Add(a);
                    continue;
                }

                // One talent is picked uniformly from the pool of the rolled quality.
                var ltDesignTalentData = ltSkillLv[(T_Quality)num];
                var num1 = UnityEngine.Random.Range(0, ltDesignTalentData.Count);
                var aDesignTalentData = ltDesignTalentData[num1];


                a.m_eType = T_BaoXiangItemType.E_SkillTalent;
                a.nSkillSN = Singleton<GameRunTimeData>.Instance.GetOneSkillByTalent(aDesignTalentData.m_nSN);
                a.nTalentSN = aDesignTalentData.m_nSN;

                float aParam = aDesignTalentData.ltStep[aDesignTalentData.ltStep.Count-1];
                if (MyTools.IsZero(aParam))
                {
                    MyLog.LogError("错误的天赋颗粒度", aDesignTalentData.m_nSN);
                    continue;
                }
                //颗粒度的步数,因为肯定为正数,所以不存一个bool类型的值表示方向
                int nSkillTalentStepCount = Math.Abs((int)((aDesignTalentData.ltMaxValue[aDesignTalentData.ltMaxValue.Count - 1] - aDesignTalentData.ltMinValue[aDesignTalentData.ltMinValue.Count - 1]) / aParam));
                // The int overload excludes the upper bound, so with 16 steps nStep lies anywhere
                // from 0 to 16.
                int randomMin = UnityEngine.Random.Range(0, nSkillTalentStepCount + 1);

                a.nStep = randomMin;

                lt.Add(a);

                // Two draws for the same skill and talent type collapse into one entry. The losing
                // draw stays in lt without bUp and is later paid out as dust.
                if (!map.ContainsKey(a.nSkillSN))
                {
                    map.Add(a.nSkillSN, new Dictionary<int, BaoxiangItemData>());
                }
                var dic = map[a.nSkillSN];
                if (!dic.ContainsKey(aDesignTalentData.nType))
                {
                    dic.Add(aDesignTalentData.nType, a);
                }
                else
                {
                    var newData = CompareBaoxiangTalentData(dic[aDesignTalentData.nType], a);
                    dic[aDesignTalentData.nType] = newData;
                }
            }
            // Second pass: each kept draw is compared with the talent the skill already holds for
            // the same type.
            foreach (var key in map.Keys)
            {
                var nSkillSN = map[key];
                foreach (var key2 in map[key].Keys)
                {
                    var a = nSkillSN[key2];

                    var oldTalent = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.E_DesignTalentData, a.nTalentSN);

                    var subTalentData = Singleton<GameData>.Instance.GetOneTalentDataByType(a.nSkillSN, oldTalent.nType);
                    // Empty slot: the draw is installed with 0 as the replaced SN, and
                    // nOldTalentSN is not set on this path, so it yields no dust below.
                    if (subTalentData == null)
                    {
                        a.bUp = true;
                        Singleton<GameData>.Instance.AddTalentToSkill(0, a.nSkillSN, a.nTalentSN, a.nStep);
                    }
                    else
                    {
                        var newTalent = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.E_DesignTalentData, subTalentData.nTalentSN);
                        // A higher quality replaces the held talent whatever its step.
                        if (oldTalent.eQuality > newTalent.eQuality)
                        {
                            a.bUp = true;
                            a.nOldTalentSN = subTalentData.nTalentSN;

                            Singleton<GameData>.Instance.AddTalentToSkill(subTalentData.nTalentSN, a.nSkillSN, a.nTalentSN, a.nStep);
                        }
                        else if (oldTalent.eQuality == newTalent.eQuality)
                        {
                            if (a.nStep > subTalentData.nStep)
                            {
                                a.bUp = true;
                                a.nOldTalentSN = subTalentData.nTalentSN;
                                Singleton<GameData>.Instance.AddTalentToSkill(subTalentData.nTalentSN, a.nSkillSN, a.nTalentSN, a.nStep);
                            }
                        }
                    }
                }
            }

            // Dust: an unflagged talent draw pays for its own quality, and a flagged draw pays for
            // the talent it replaced. Example: unflagged white and blue plus one upgrade over a
            // green give 10 + 30 + 20 = 60.
            int nNum = 0;


            foreach (var aBox in lt)
            {
                if (aBox.m_eType != T_BaoXiangItemType.E_SkillTalent)
                {
                    continue;
                }
                var nTalentSN = aBox.nTalentSN;
                if (aBox.bUp)
                {
                    if (aBox.nOldTalentSN != 0)
                    {
                        nTalentSN = aBox.nOldTalentSN;
                    }
                    else
                    {
                        continue;
                    }
                }

                var dbTalentSN = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.E_DesignTalentData, nTalentSN);
                switch (dbTalentSN.eQuality)
                {
                    case T_Quality.E_White:
                        nNum += 10;
                        break;
                    case T_Quality.E_Green:
                        nNum += 20;
                        break;
                    case T_Quality.E_Blue:
                        nNum += 30;
                        break;
                    case T_Quality.E_Purple:
                        nNum += 40;
                        break;
                    default:
                        break;
                }
            }
            Singleton<GameData>.Instance.AddTalentDust(nNum);

            // Rendering comes last so that the widgets receive the final bUp flags.
            DevInit(lt);
        }
        /// <summary>
        /// Returns the better of two draws of one talent type. The higher quality wins; at equal
        /// quality the larger nStep wins, and a tie keeps a, the draw already stored. Mismatched
        /// types are logged and a is kept.
        /// </summary>
        BaoxiangItemData CompareBaoxiangTalentData(BaoxiangItemData a, BaoxiangItemData b)
        {
            var a1 = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.E_DesignTalentData, a.nTalentSN);
            var b1 = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.E_DesignTalentData, b.nTalentSN);

            if (a1.nType != b1.nType)
            {
                MyLog.LogError("错误的对比，天赋sn",a.nTalentSN,b.nTalentSN);
                return a;
            }

            if(a1.eQuality < b1.eQuality)
            {
                return b;
            }else if(a1.eQuality > b1.eQuality)
            {
                return a;
            }else
            {
                if (a.nStep < b.nStep)
                {
                    return b;
                }
                else
                {
                    return a;
                }
            }
        }
        /// <summary>
        /// Pools every talent of every unlocked skill by quality and skips talents without design
        /// data. A talent listed under several skills is added once per skill, which raises its
        /// chance. Qualities with no talents get no key.
        /// </summary>
        Dictionary<T_Quality, List<DesignTalentData>> GetCurAllDesignTalentData()
        {
            Dictionary<T_Quality, List<DesignTalentData>> map = new Dictionary<T_Quality, List<DesignTalentData>>();

            foreach (var a in Singleton<GameData>.Instance.m_aSaveData.ltUnLoackSkillLv)
            {
                var aListTalent = Singleton<GameRunTimeData>.Instance.GetOneSkillAllTalent(a.nSN);
                foreach (var nTalent in aListTalent)
                {
                    var b1 = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignTalentData>(T_DesignData.E_DesignTalentData, nTalent);
                    if (b1 == null)
                    {
                        MyLog.LogError("技能配置了天赋，天赋SN：", nTalent, "技能sn", a.nSN);
                        continue;
                    }

                    if (!map.ContainsKey(b1.eQuality))
                    {
                        map.Add(b1.eQuality, new List<DesignTalentData>());
                    }

                    var li = map[b1.eQuality];
                    li.Add(b1);
                }
            }
            return map;
        }


        /// <summary>
        /// Destroys the previous widgets, then instantiates one talent or hero widget per entry in
        /// order. The label shows the replace text if any talent widget's SetData returns true, and
        /// the confirm text otherwise.
        /// </summary>
        public void DevInit(List<BaoxiangItemData> lt)
        {
            List<int> ltNum = new List<int>();

            bool bUp = false;

            //销毁 特质
            foreach (var a in ltBaoxiangTalentCom)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(a.m_aObj);
            }
            ltBaoxiangTalentCom.Clear();
            //销毁 佣兵
            foreach (var a in ltBaoxiangHeroCom)
            {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(a.m_aObj);
            }
            ltBaoxiangHeroCom.Clear();

            for (int i = 0; i < lt.Count; i++)
            {
                if (lt[i].m_eType == T_BaoXiangItemType.E_SkillTalent)
                {
                    var a = Singleton<ResouceLoadManager>.Instance.LoadObj(strTalentPath);
                    a.transform.SetParent(m_Content, false);
                    var b = new HotFixBaoxiangTalentCom(a.transform);
                    ltBaoxiangTalentCom.Add(b);

                    bUp |= b.SetData(lt[i].nSkillSN, lt[i].nTalentSN, lt[i].nStep, lt[i].bUp);
                }
                else
                {
                    var a = Singleton<ResouceLoadManager>.Instance.LoadObj(strHeroPath);
                    a.transform.SetParent(m_Content, false);
                    var b = new HotFixBaoxiangHeroCom(a.transform);
                    ltBaoxiangHeroCom.Add(b);

                    b.SetData(lt[i].nHeroSN);
                }
            }

            if(bUp)
            {
                m_Text.text = "一键替换";
            }
            else
            {
                m_Text.text = "确定";
            }

        }


        /// <summary>
        /// Button entry point; it closes the window, as the back button does.
        /// </summary>
        public void OnClickBtn()
        {
            OnBackEvent();
        }
    }
}
