/*
 * Lobby HUD window that owns the lobby's sub-windows and starts a game run. InitLoadSucceeObj
 * creates and Inits the drifting bottle, hero, skill, chuangguan, baoxiang and challenge windows,
 * and gives three of them a reference back to this lobby. It then finds its widgets by name, fills
 * the portrait, experience bar and gold, and wires click handlers that open those windows. Closing
 * the hero window refreshes gold and portrait. StartGameEvent records the open page, fills
 * GameRunTimeData.SelectPlayerSkill through InitSelectSkill and InitCopeSkill, and then triggers
 * Cmd_StartGame. Release passes on to the sub-windows it holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace HotFix
{
    public class HotFixLobbyUILogic_2 : HotFixUIBase
    {
        /// <summary>
        /// The sub-window fields are null until InitLoadSucceeObj creates them, which is why
        /// Release checks each one for null.
        /// </summary>
        private HotFixHeroUILogic_2 m_aHotFixHeroUILogic;
        private HotFixSkillUILogic_2 m_aHotFixSkillUILogic;
        private HotFixChuangguanUILogic m_aHotFixChuangGuanUILogic;
        private HotFixBaoxiangUILogic m_aHotFixBaoxiangUILogic;
        private HotFixChallengeUILogic m_aHotFixChallengeUILogic;
        private HotFixDriftingBottleUILogic m_aHotFixDriftingBottleUILogic;
        public Image m_aImageTouXiang;
        public Slider m_aSliderJingYanTiao;
        public Text m_aTextZuanSHi;
        public Text m_aTextJinBi;
        public Text m_aTextName;
        public Text m_aTextLV;
        /// <summary>
        /// Every button is located, but handlers are attached here only to chuangguan, piaoliuping,
        /// kaibao, tiaozhan, hero and skill.
        /// </summary>
        private Button m_aButtonChongQian;
        private Button m_aButtonYouJian;
        private Button m_aButtonSheZhi;
        private Button m_aButtonChuangGuan;
        private Button m_aButtonBOSS;
        private Button m_aButtonDaLuanDou;
        private Button m_aButtonDaQunJia;
        private Button m_aButtonHuoDong;
        private Button m_aButtonQianDao;
        private Button m_aButtonPiaoLiuPing;
        private Button m_aButtonShop;
        private Button m_aButtonKaiBao;
        private Button m_aButtonYueKa;
        private Button m_aButtonLanHuo;
        private Button m_aButtonTiaoZhan;
        private Button m_aButtonHero;
        private Button m_aButtonSkill;
        private Button m_aButtonChengJiu;
        private Button m_aButtonTuJian;
        private Button m_aButtonBag;
        #region 生命周期
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            m_aHotFixDriftingBottleUILogic = new HotFixDriftingBottleUILogic();
            m_aHotFixDriftingBottleUILogic.Init();
            m_aHotFixHeroUILogic = new HotFixHeroUILogic_2();
            m_aHotFixHeroUILogic.Init();
            // After the hero window closes, this callback refreshes the lobby so gold and portrait
            // reflect changes made there.
            m_aHotFixHeroUILogic.OnHotFixHeroUICloseEvent = OnHotFixHeroUICloseEvent;
            m_aHotFixSkillUILogic = new HotFixSkillUILogic_2();
            m_aHotFixSkillUILogic.Init();
            m_aHotFixChuangGuanUILogic = new HotFixChuangguanUILogic();
            m_aHotFixChuangGuanUILogic.Init();
            // Chuangguan, baoxiang and challenge get a reference to this lobby; the other
            // sub-windows do not.
            m_aHotFixChuangGuanUILogic.m_aHotFixLobbyUILogic = this;
            m_aHotFixBaoxiangUILogic = new HotFixBaoxiangUILogic();
            m_aHotFixBaoxiangUILogic.Init();
            m_aHotFixBaoxiangUILogic.m_aHotFixLobbyUILogic = this;
            m_aHotFixChallengeUILogic = new HotFixChallengeUILogic();
            m_aHotFixChallengeUILogic.Init();
            m_aHotFixChallengeUILogic.m_aHotFixLobbyUILogic = this;
            m_aImageTouXiang = Find("hero_Image_touxiang").GetComponent<Image>();
            // SelectHeroSN must be a key of m_aAllHeroData, since the indexer is used without a
            // check.
            var data = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[Singleton<GameData>.Instance.SelectHeroSN];
            m_aImageTouXiang.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(data.m_aStrIcon);
            m_aSliderJingYanTiao = Find("hero_Slider_jingyantiao").GetComponent<Slider>();
            // The cast to float comes before the division, so the ratio is fractional rather than
            // integer division. For example, nExp 30 against nMaxExp 120 for the current level
            // gives 0.25.
            var expRate = (float)Singleton<GameData>.Instance.m_aSaveData.m_aWorldSaveData.nExp / Singleton<GameRunTimeData>.Instance.GetDesignWordLvDataByLv(Singleton<GameData>.Instance.m_aSaveData.m_aWorldSaveData.nLv).nMaxExp;
            // An exact 0 ratio is shown as 0.1 instead; every other ratio is used as computed.
            m_aSliderJingYanTiao.value = (expRate == 0) ? 0.1f : expRate;
            m_aTextZuanSHi = Find("zuanshi_Text_num").GetComponent<Text>();
            m_aTextJinBi = Find("jinbi_Text_num").GetComponent<Text>();
            // Gold is formatted through MyTools.GetNumString. The diamond text is found here but
            // not filled.
            m_aTextJinBi.text = MyTools.GetNumString(Singleton<GameData>.Instance.GoldNum);
            m_aTextName = Find("hero_Text_name").GetComponent<Text>();
            m_aTextLV = Find("hero_Text_lv").GetComponent<Text>();
            m_aButtonYouJian = Find("Top_Button_youjian").GetComponent<Button>();
            m_aButtonSheZhi = Find("Top_Button_shezhi").GetComponent<Button>();
            m_aButtonChongQian = Find("zuanshi_Button_chongqian").GetComponent<Button>();
            m_aButtonChuangGuan = Find("chuangguan_Button").GetComponent<Button>();
            m_aButtonChuangGuan.onClick.AddListener(ChuangGuanButtonOnClick);
            m_aButtonBOSS = Find("boss_Button").GetComponent<Button>();
            m_aButtonDaLuanDou = Find("daluandou_Button").GetComponent<Button>();
            m_aButtonDaQunJia = Find("daqunjia_Button").GetComponent<Button>();
            m_aButtonHuoDong = Find("huodong_Button").GetComponent<Button>();
            m_aButtonQianDao = Find("qiandao_Button").GetComponent<Button>();
            m_aButtonPiaoLiuPing = Find("piaoliuping_Button").GetComponent<Button>();
            HotFixTools.ButtonAddListener(m_aButtonPiaoLiuPing, OnButtonPiaoLiuPingClick);
            m_aButtonShop = Find("shop_Button").GetComponent<Button>();
            m_aButtonKaiBao = Find("kaibao_Button").GetComponent<Button>();
            m_aButtonKaiBao.onClick.AddListener(KaiBaoButtonOnClick);
            m_aButtonYueKa = Find("yueka_Button").GetComponent<Button>();
            m_aButtonLanHuo = Find("lanhuo_Button").GetComponent<Button>();
            m_aButtonTiaoZhan = Find("tiaozhan_Button").GetComponent<Button>();
            m_aButtonTiaoZhan.onClick.AddListener(TiaoZhanButtonOnClick);
            m_aButtonHero = Find("hero_Button").GetComponent<Button>();
            m_aButtonHero.onClick.AddListener(OnButtonHeroClick);
            m_aButtonSkill = Find("skill_Button").GetComponent<Button>();
            m_aButtonSkill.onClick.AddListener(SkillButtonOnClick);
            m_aButtonChengJiu = Find("chengjiu_Button").GetComponent<Button>();
            m_aButtonTuJian = Find("tujian_Button").GetComponent<Button>();
            m_aButtonBag = Find("bag_Button").GetComponent<Button>();
        }

        private void OnButtonPiaoLiuPingClick()
        {
            m_aHotFixDriftingBottleUILogic.Open();
        }

        private void OnHotFixHeroUICloseEvent(HotFixHeroUILogic_2 obj)
        {
            RefreshLobbyUI();
        }

        /// <summary>
        /// Refreshes only the gold text and the portrait; name, level and experience bar keep their
        /// values from load.
        /// </summary>
        private void RefreshLobbyUI()
        {
            m_aTextJinBi.text = MyTools.GetNumString(Singleton<GameData>.Instance.GoldNum);
            var data = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[Singleton<GameData>.Instance.SelectHeroSN];
            m_aImageTouXiang.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(data.m_aStrIcon);
        }

        public override void Init()
        {
            base.Init();
            // Sets the HUD window level and resolves UI_PATH from the "hotfixlobbyui" key.
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_HUD;
            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("hotfixlobbyui");
        }

        #region 事件
        public void OnButtonHeroClick()
        {
            m_aHotFixHeroUILogic.Open();
        }
        public void TiaoZhanButtonOnClick()
        {
            m_aHotFixChallengeUILogic.Open();
        }
        public void KaiBaoButtonOnClick()
        {
            m_aHotFixBaoxiangUILogic.Open();
        }
        /// <summary>
        /// When PublicConst.bHasRunTimeData is set, the player is asked to resume the saved battle,
        /// and the chuangguan window is not opened.
        /// </summary>
        public void ChuangGuanButtonOnClick()
        {
            if (PublicConst.bHasRunTimeData)
            {
                OpenRunTimeDataMsg();
                return;
            }
            m_aHotFixChuangGuanUILogic.Open();
        }
        public void SkillButtonOnClick()
        {
            m_aHotFixSkillUILogic.Open();
        }
        #endregion

        protected override void AddListener()
        {
            base.AddListener();
        }

        protected override void RemoveListener()
        {
            base.RemoveListener();
        }

        public override void Close()
        {
            base.Close();
        }
        //UI打开
        public override void OnUIOpen()
        {
            base.OnUIOpen();
        }
        public override void Open()
        {
            base.Open();
        }

       
        /// <summary>
        /// Releases the skill, challenge, baoxiang, chuangguan and drifting bottle windows, each
        /// only if it was created.
        /// </summary>
        public override void Release()
        {
            base.Release();

            if (m_aHotFixSkillUILogic != null)
            {
                m_aHotFixSkillUILogic.Release();
            }

            if (m_aHotFixChallengeUILogic != null)
            {
                m_aHotFixChallengeUILogic.Release();
            }

            if (m_aHotFixBaoxiangUILogic != null)
            {
                m_aHotFixBaoxiangUILogic.Release();
            }

            if (m_aHotFixChuangGuanUILogic != null)
            {
                m_aHotFixChuangGuanUILogic.Release();
            }

            if (m_aHotFixDriftingBottleUILogic != null)
            {
                m_aHotFixDriftingBottleUILogic.Release();
            }
        }
        #endregion
        //开始游戏
        public void StartGameEvent()
        {
            // Page recording goes by bOpen, with chuangguan checked before challenge. If no branch
            // matches, m_eLastLobbyPage keeps its previous value.
            MyLog.Log("StartGameEvent");
            if (m_aHotFixChuangGuanUILogic.bOpen)
            {
                PublicConst.m_eLastLobbyPage = T_LobbyPage.T_Chuangguan;
            }
            else if (m_aHotFixChallengeUILogic.bOpen)
            {
                PublicConst.m_eLastLobbyPage = T_LobbyPage.T_Tiaozhan;
            }
            else if (m_aHotFixChallengeUILogic.bOpen)
            {
                PublicConst.m_eLastLobbyPage = T_LobbyPage.T_Boss;
            }
            // The skill list must be built before Cmd_StartGame is triggered, so the command runs
            // with SelectPlayerSkill already filled.
            InitSelectSkill();
            Cmd_StartGame cmd = new Cmd_StartGame();
            HotFixSingleton<HotFixCommandManager>.Instance.VTriggerCommand(cmd);
        }

        /// <summary>
        /// Builds the starting skill list. It uses the player's currently selected skill SNs,
        /// resolved to SkillData, or four null slots when nothing is selected. InitCopeSkill may
        /// then replace the list according to the scene type and challenge factors. The result is
        /// appended to SelectPlayerSkill after SetSelectPlayerSkill is called.
        /// </summary>
        public void InitSelectSkill()
        {
            List<SkillData> lt = new List<SkillData>();
            if (Singleton<GameData>.Instance.GetCurSelectSkill().Count > 0)
            {
                // GetCurSelectSkill is called again on each iteration for the count and for the
                // element.
                for (var i = 0; i < Singleton<GameData>.Instance.GetCurSelectSkill().Count; i++)
                {
                    var d = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(Singleton<GameData>.Instance.GetCurSelectSkill()[i]);
                    lt.Add(d);
                }
            }
            else
            {
                // Four null entries stand for four empty skill slots.
                for (var i = 0; i < 4; i++)
                {
                    lt.Add(null);
                }
            }

            // SetSelectPlayerSkill is called before AddRange, which then appends the final list.
            Singleton<GameRunTimeData>.Instance.SetSelectPlayerSkill();
            var ltCope=InitCopeSkill(lt);
            Singleton<GameRunTimeData>.Instance.SelectPlayerSkill.AddRange(ltCope);
        }

        /// <summary>
        /// Changes and returns the same list it is given. Tiaozhan and Daluandou scenes get four
        /// null slots. Boss scenes get the GouFeiSkillSN skill in slot 0 plus three nulls. Any
        /// other scene type keeps the input list.
        /// </summary>
        private List<SkillData> InitCopeSkill(List<SkillData> lt)
        {
            if (PublicConst.m_eCurSceneType == T_CopeSceneType.T_Tiaozhan || PublicConst.m_eCurSceneType == T_CopeSceneType.T_Daluandou)
            {
                lt.Clear();
                lt.Add(null);
                lt.Add(null);
                lt.Add(null);
                lt.Add(null);
            }
            else if (PublicConst.m_eCurSceneType == T_CopeSceneType.T_Boss)
            {
                lt.Clear();
                var skillData = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<SkillData>(T_DesignData.T_DD_SkillData, PublicConst.GouFeiSkillSN);
                lt.Add(skillData);
                lt.Add(null);
                lt.Add(null);
                lt.Add(null);
            }
            // A challenge factor of type T_SelectSkill takes priority over the scene rules above,
            // but only when its data is non-null and holds exactly four SNs.
            if (Singleton<ChallengeDataManager>.Instance.HasFactorDataTypeKey(T_FactorDataType.T_SelectSkill))
            {
                var aData = Singleton<ChallengeDataManager>.Instance.GetCurFactorData(T_FactorDataType.T_SelectSkill);
                if (aData!=null)
                {
                    // With any count other than four, for example three SNs, the list from the
                    // scene rules is kept unchanged.
                    if (aData.ltSN.Count==4)
                    {
                        lt.Clear();
                        foreach (var sn in aData.ltSN)
                        {
                            var skillData = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<SkillData>(T_DesignData.T_DD_SkillData, sn);
                            lt.Add(skillData);
                        }
                    }
                }            
            }
            return lt;
        }

        /// <summary>
        ///恢复关卡提问框
        /// </summary>
        private void OpenRunTimeDataMsg()
        {
            // Opens a two-button box and acts only in the first callback; the second callback is
            // null.
            Singleton<UIManager>.Instance.OpenMessageBoxTwo("继续上次战斗", () =>
            {
                // List.Find returns null when no wujing scene has the saved m_nSceneSN, and the
                // next line reads from that result. The saved SN therefore has to match a loaded
                // scene.
                PublicConst.m_aCurCopeScene = Singleton<GameRunTimeData>.Instance.ltWujingCopeSceneData.Find(scene => scene.m_nSN == Singleton<GameData>.Instance.m_aSaveRunTimeData.m_nSceneSN);
                // The scene type and index are restored before StartGameEvent, because
                // InitCopeSkill reads m_eCurSceneType to choose the skill slots.
                PublicConst.m_eCurSceneType = PublicConst.m_aCurCopeScene.m_eCopeSceneType;
                PublicConst.m_nCurCopeSceneIndex = Singleton<GameData>.Instance.m_aSaveRunTimeData.m_nCurCopeSceneIndex;
                StartGameEvent();
            }, null);
        }
    }
}
