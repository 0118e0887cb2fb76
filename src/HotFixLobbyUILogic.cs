/*
 * Drives the lobby HUD window. Init sets the window level and path. InitLoadSucceeObj finds child
 * objects by name, wraps the lobby buttons in HotFixStateButton, creates and initialises the child
 * page logics, and wires the click handlers; every Refresh method reads fields assigned there.
 * OnUIOpen reopens the page remembered in PublicConst.m_eLastLobbyPage and then calls DevInit to
 * repaint every indicator. Clicks funnel into OnOpenLobbyPageUIEvent, which opens page logics or
 * spends currency, and OnBackByType refreshes the matching indicators when a page returns.
 * StartGameEvent records the open page, builds the selected skill list and sends Cmd_StartGame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixLobbyUILogic : HotFixUIBase
    {
        // ReSharper disable once InconsistentNaming
        private HotFixBaoxiangUILogic m_aHotFixBaoxiangUILogic;
        // ReSharper disable once InconsistentNaming
        private HotFixCommoneRewarUILogic m_aHotFixCommoneRewarUILogic;
        // ReSharper disable once InconsistentNaming
        private HotFixChallengeUILogic m_aHotFixChallengeUILogic;
        // ReSharper disable once InconsistentNaming
        private HotFixHeroUILogic m_aHotFixHeroUILogic;
        // ReSharper disable once InconsistentNaming
        private HotFixSkillUILogic m_aHotFixSkillUILogic;
        // ReSharper disable once InconsistentNaming
        private HotFixChuangguanUILogic m_aHotFixChuangGuanUILogic;


        public GameObject m_aSkillBtn;
        public Image m_aLeftTopHeroIcon;
        public Image m_aBottomHeroIcon;
        public HotFixStateButton m_aShop;
        public HotFixStateButton m_aWorld;
        public HotFixStateButton m_aChengJiu;
        public HotFixStateButton m_aLanHuo;
        public HotFixStateButton m_aChuangguan;
        public HotFixStateButton m_aTiaoZhan;
        public HotFixStateButton m_aLanJi;
        public HotFixStateButton m_aBottomHero;
        public HotFixStateButton m_aBottomPet;
        public Image m_aBottomPetIcon;
        public Text m_aGoldText;
        public Text m_aDiamondText;
        public Text m_aRandomEventText;
        public Text m_aQQ;
        public Text m_Tips;
        public ADButton m_aSuijiEventAdButton;
        /// <summary>
        /// Four icon slots in scene order. RefreshSkill indexes this list by position in the saved
        /// skill selection, so that selection must not hold more than four entries.
        /// </summary>
        public List<HotFixHeroIconComDev> ltSkill = new List<HotFixHeroIconComDev>();
        public float fAllTipsTime = 4f;
        /// <summary>
        /// Starts equal to fAllTipsTime, so the first Update that adds any positive delta already
        /// exceeds it and shows a tip at once.
        /// </summary>
        float fTipsTime = 4;
        public override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            
            m_aLeftTopHeroIcon = Find("realImage", null).GetComponent<Image>();
            var DD = Find("ButtonHero_IconCom", null);
            m_aBottomHeroIcon = Find("realImage", DD).GetComponent<Image>();
            m_aSkillBtn = Find("SkillTag", null).gameObject;
            // The skill tag uses a plain Button rather than a HotFixStateButton, so it gets a
            // direct onClick listener instead of an OnClickEvent.
            Button aSkillBtn = Find("Button", m_aSkillBtn.transform).GetComponent<Button>();
            aSkillBtn.onClick.AddListener(OnClickBottomSkillBtn);
            var D =Find("ShopButton", null);
            m_aShop = new HotFixStateButton(D);
            D = Find("Lobby_WorldButton", null);
            m_aWorld = new HotFixStateButton(D);
            D = Find("ChengjiuButton", null);
            m_aChengJiu = new HotFixStateButton(D);
            D = Find("LanHuoButton", null);
            m_aLanHuo = new HotFixStateButton(D);
            D = Find("ChuangguanButton", null);
            m_aChuangguan = new HotFixStateButton(D);
            D = Find("TiaozhanButton", null);
            m_aTiaoZhan = new HotFixStateButton(D);
            D = Find("LanJiButton", null);
            m_aLanJi = new HotFixStateButton(D);
            D = Find("ButtonHero", null);
            m_aBottomHero = new HotFixStateButton(D);
            D = Find("ButtonPet", null);
            m_aBottomPet = new HotFixStateButton(D);
            m_aBottomPetIcon = Find("BottomPetIcon", null).GetComponent<Image>();
            m_aGoldText =Find("GoldText", null).GetComponent<Text>();
            m_aDiamondText =Find("DiamondText", null).GetComponent<Text>();
            m_aRandomEventText =Find("RandomEventText", null).GetComponent<Text>();
            m_aQQ =Find("QQ", null).GetComponent<Text>();
            m_Tips =Find("Message", null).GetComponent<Text>();
            m_aSuijiEventAdButton =Find("SuiJIEventButton", null).GetComponent<ADButton>();
            // Appended in slot order 0 to 3; the list index is the slot number that RefreshSkill
            // uses.
            D= Find("Lobby_IconCom_0", null);
            ltSkill.Add(new HotFixHeroIconComDev(D));
            D= Find("Lobby_IconCom_1", null);
            ltSkill.Add(new HotFixHeroIconComDev(D));
            D= Find("Lobby_IconCom_2", null);
            ltSkill.Add(new HotFixHeroIconComDev(D));
            D= Find("Lobby_IconCom_3", null);
            ltSkill.Add(new HotFixHeroIconComDev(D));
            
            // Each page logic is created and initialised here. The hero and skill logics also
            // receive a reference back to this lobby.
            m_aHotFixChallengeUILogic = new HotFixChallengeUILogic();
            m_aHotFixChallengeUILogic.Init();
            m_aHotFixHeroUILogic = new HotFixHeroUILogic();
            m_aHotFixHeroUILogic.Init();
            m_aHotFixHeroUILogic.m_aHotFixLobbyUILogic = this;
            m_aHotFixSkillUILogic = new HotFixSkillUILogic();
            m_aHotFixSkillUILogic.Init();
            m_aHotFixSkillUILogic.m_aHotFixLobbyUILogic = this;
            m_aHotFixChuangGuanUILogic = new HotFixChuangguanUILogic();
            m_aHotFixChuangGuanUILogic.Init();
            m_aHotFixCommoneRewarUILogic=new HotFixCommoneRewarUILogic();
            m_aHotFixCommoneRewarUILogic.Init();
            m_aHotFixBaoxiangUILogic=new HotFixBaoxiangUILogic();
            m_aHotFixBaoxiangUILogic.Init();
            
            
            // The click handlers are assigned only after every child logic exists, so no button
            // click can reach OnOpenLobbyPageUIEvent while its target is still null.
            m_aShop.OnClickEvent = OnClickShopBtn;
            m_aWorld.OnClickEvent = OnClickWorldBtn;
            m_aChengJiu.OnClickEvent = OnClickChengJiuBtn;
            m_aLanHuo.OnClickEvent = OnClickLanHuoBtn;
            m_aChuangguan.OnClickEvent = OnClickChuanggan;
            m_aTiaoZhan.OnClickEvent = OnClickTiaoZhan;
            m_aLanJi.OnClickEvent = OnClickLanji;
            m_aBottomHero.OnClickEvent = OnClickBottomHeroBtn;
            m_aBottomPet.OnClickEvent = OnClickBottomPetBtn;
        }

        public override void Init()
        {
            base.Init();
            // OnUIOpen calls Init again, so the level and the path resolved from the "lobbyui" key
            // are reset on every open.
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_HUD;
            UI_PATH = Singleton<UIManager>.Instance.GetUIPath("lobbyui");
         
        }
        public void OnBackByType(T_LobbyPage obj)
        {
            // Gold and diamonds are refreshed for every page type. The switch then repaints only
            // the indicators that the returning page could change; Shop repaints the skill, hero
            // and ChengJiu indicators together.
            RefreshGold();

            switch (obj)
            {
                    // ReSharper disable once SwitchStatementMissingSomeCases
                default:
                    break;
                case T_LobbyPage.E_Lobby_PageType_Skill:
                    RefreshSkill();
                    break;
                case T_LobbyPage.E_Lobby_PageType_Hero:
                    RefresHeroButton();
                    break;
                case T_LobbyPage.E_Lobby_PageType_ChengJiu:
                    RefreshChengJiu();
                    break;
                case T_LobbyPage.E_Lobby_PageType_Shop:
                    RefreshSkill();
                    RefresHeroButton();
                    RefreshChengJiu();
                    break;
                case T_LobbyPage.E_Lobby_PageType_ChuanGuang:
                    break;
                case T_LobbyPage.E_Lobby_PageType_Challenge:
                    RefreshTiaoZhan();
                    break;

                case T_LobbyPage.E_Lobby_PageType_LanJi:
                    RefreshLianJi();
                    break;
                case T_LobbyPage.E_Lobby_PageType_World:
                    RefreshWorld();
                    break;
                case T_LobbyPage.E_Lobby_PageType_Baoxiangdezhaomu:
                    break;
                case T_LobbyPage.E_Lobby_PageType_OpenRelevance:
                    break;

                case T_LobbyPage.E_Lobby_PageType_DeleteRelevance:
                    break;

                case T_LobbyPage.E_Lobby_PageType_OpenSkillSetting:
                    break;
                case T_LobbyPage.E_Lobby_PageType_OpenHeroSetting:
                    break;
                case T_LobbyPage.E_Lobby_PageType_OpenReword:
                    break;
            }
        }
        protected override void AddListener()
        {
            // Listens on two managers, the engine Singleton<CommandManager> and
            // HotFixSingleton<HotFixCommandManager>. RemoveListener must remove each handler with
            // the same command type, or the manager keeps calling into this object.
            base.AddListener();
            
            Singleton<CommandManager>.Instance.VAddListener(OnHandleRefreshGold,CommandType.CmdType_RefreshGolda);
            HotFixSingleton<HotFixCommandManager>.Instance.VAddListener(OnHandle_CmdType_ChangerSelectHero, HotFixCommandType.CmdType_ChangerSelectHero);
            HotFixSingleton<HotFixCommandManager>.Instance.VAddListener(OnHandleOpenCommoneReward, HotFixCommandType.CmdType_OpenCommoneReward);

        }

        protected override void RemoveListener()
        {
            base.RemoveListener();
            Singleton<CommandManager>.Instance.VRemoveListener(OnHandleRefreshGold, CommandType.CmdType_RefreshGolda);
            HotFixSingleton<HotFixCommandManager>.Instance.VRemoveListener(OnHandle_CmdType_ChangerSelectHero, HotFixCommandType.CmdType_ChangerSelectHero);
            HotFixSingleton<HotFixCommandManager>.Instance.VRemoveListener(OnHandleOpenCommoneReward, HotFixCommandType.CmdType_OpenCommoneReward);
        }
        private void OnHandleOpenCommoneReward(HotFixIEngineCommandData cmd)
        {
            var ca = cmd as Cmd_OpenCommoneReward;
        }
        private void OnHandle_CmdType_ChangerSelectHero(HotFixIEngineCommandData cmd)
        {
            // Expects a Cmd_ChangerSelectHero. Its nSN is the hero SN used to swap both hero
            // icons.
            var ca = cmd as Cmd_ChangerSelectHero;
            ChangerSelectHero(ca.nSN);
        }

        private void OnHandleRefreshGold(IEngineCommandData cmd)
        {
            RefreshGold();
        }

        private void OnOpenLobbyPageUIEvent(T_LobbyPage obj)
        {
            // Central dispatcher for lobby button clicks. Page types with no case here, such as
            // Shop and ChengJiu, and the empty cases open nothing from this method.
            switch (obj)
            {
                case T_LobbyPage.E_Lobby_PageType_Skill:
                    m_aHotFixSkillUILogic.Open();
                    break;
                case T_LobbyPage.E_Lobby_PageType_Hero:
                    m_aHotFixHeroUILogic.Open();
                    break;


                case T_LobbyPage.E_Lobby_PageType_ChuanGuang:
                    // When saved run-time data exists, a resume prompt replaces the page.
                    // ChuangGuan, Challenge and World all check this flag first.
                    if (PublicConst.bHasRunTimeData)
                    {
                        OpenRunTimeDataMsg();
                    }
                    else
                        m_aHotFixChuangGuanUILogic.Open();
                    break;
                case T_LobbyPage.E_Lobby_PageType_Challenge:
                    if (PublicConst.bHasRunTimeData)
                    {
                        OpenRunTimeDataMsg();
                    }
                    else
                        m_aHotFixChallengeUILogic.Open();
                    break;

                case T_LobbyPage.E_Lobby_PageType_LanJi:
                    // LanJi costs 20 diamonds, deducted before the Baoxiang logic opens. With 25
                    // diamonds, 5 remain and the page opens; with 19, only the tip is queued and
                    // nothing is spent.
                    if (Singleton<GameData>.Instance.DiamondNum >= 20)
                    {
                        Singleton<GameData>.Instance.SubDiamondNum(20);
                        m_aHotFixBaoxiangUILogic.Open();
                    }
                    else
                    {
                        Cmd_MidTips ca = new Cmd_MidTips();
                        ca.str = "钻石不够";
                        Singleton<CommandManager>.Instance.VQueueCommand(ca);
                    }
                    break;
                case T_LobbyPage.E_Lobby_PageType_World:
                    if (PublicConst.bHasRunTimeData)
                    {
                        OpenRunTimeDataMsg();
                    }
                    else
                    {
                    }

                    break;
                case T_LobbyPage.E_Lobby_PageType_Baoxiangdezhaomu:
                    // The LanHuo button sends this page type, which opens the Challenge logic.
                    m_aHotFixChallengeUILogic.Open();
                    break;
                case T_LobbyPage.E_Lobby_PageType_OpenReword:
                    // OpenReword costs 100 gold. Below 100 it does nothing and shows no tip.
                    if (Singleton<GameData>.Instance.GoldNum >= 100)
                    {
                        Singleton<GameData>.Instance.SubGoldNum(100);
                        m_aHotFixBaoxiangUILogic.Open();
                    }
                    break;
                case T_LobbyPage.E_Lobby_PageType_OpenRelevance:
                    break;

                case T_LobbyPage.E_Lobby_PageType_DeleteRelevance:
                    break;

                case T_LobbyPage.E_Lobby_PageType_OpenSkillSetting:
                    break;
                case T_LobbyPage.E_Lobby_PageType_OpenHeroSetting:
                    break;
            }
        }
        private void OpenRunTimeDataMsg()
        {
            Singleton<UIManager>.Instance.OpenMessageBoxTwo("继续上次战斗", () =>
            {
                // Confirm callback restores the saved battle. It finds the scene whose m_nSN
                // equals the saved m_nSceneSN, so that SN must exist in ltWujingCopeSceneData;
                // otherwise the next line dereferences null. It then copies the scene type and the
                // saved scene index before starting the game.
                PublicConst.m_aCurCopeScene = Singleton<GameRunTimeData>.Instance.ltWujingCopeSceneData.Find(a=>a.m_nSN== Singleton<GameData>.Instance.m_aSaveRunTimeData.m_nSceneSN);
                PublicConst.m_eCurSceneType = PublicConst.m_aCurCopeScene.m_eCopeSceneType;
                PublicConst.m_nCurCopeSceneIndex = Singleton<GameData>.Instance.m_aSaveRunTimeData.m_nCurCopeSceneIndex;
                StartGameEvent();
            }, null);
        }
        public override void OnUIOpen()
        {
            base.OnUIOpen();
            Init();
            // m_eLastLobbyPage is written by StartGameEvent, so this reopens the page that was
            // open when the last game started. The World value opens the Challenge logic here as
            // well.
            if (PublicConst.m_eLastLobbyPage == T_LobbyPage.E_Lobby_PageType_ChuanGuang)
            {
                m_aHotFixChuangGuanUILogic.Open();
            }
            else if(PublicConst.m_eLastLobbyPage==T_LobbyPage.E_Lobby_PageType_Challenge)
            {
                m_aHotFixChallengeUILogic.Open();
            }
            else if (PublicConst.m_eLastLobbyPage == T_LobbyPage.E_Lobby_PageType_World)
            {
                m_aHotFixChallengeUILogic.Open();
            }

            // Runs after any page has reopened, so every lobby indicator is repainted from the
            // current save data.
            DevInit();
        }

        public void StartGameEvent()
        {
            // Remembers the page the game was launched from for OnUIOpen. ChuangGuan wins if both
            // pages report open. If neither is open, m_eLastLobbyPage keeps its previous value.
            if (m_aHotFixChuangGuanUILogic.bOpen)
            {
                PublicConst.m_eLastLobbyPage = T_LobbyPage.E_Lobby_PageType_ChuanGuang;
            }
            else if (m_aHotFixChallengeUILogic.bOpen)
            {
                PublicConst.m_eLastLobbyPage = T_LobbyPage.E_Lobby_PageType_Challenge;
            }
            else if (m_aHotFixChallengeUILogic.bOpen)
            {
                PublicConst.m_eLastLobbyPage = T_LobbyPage.E_Lobby_PageType_World;
            }

            // The selected skills are built before Cmd_StartGame is sent, so SelectPlayerSkill is
            // already filled when the command goes out.
            InitSelectSkill();

            Cmd_StartGame ca = new Cmd_StartGame();
            HotFixSingleton<HotFixCommandManager>.Instance.VTriggerCommand(ca);
        }

        public void InitSelectSkill()
        {
            List<SkillData> lt = new List<SkillData>();

            // Resolves each saved skill SN through GetSkillDataBySN. With nothing saved, it starts
            // from four null slots instead.
            if (Singleton<GameData>.Instance.GetCurSelectSkill().Count > 0)
            {
                for (int i = 0; i < Singleton<GameData>.Instance.GetCurSelectSkill().Count; i++)
                {
                    var aSkillData = Singleton<GameRunTimeData>.Instance.GetSkillDataBySN(Singleton<GameData>.Instance.GetCurSelectSkill()[i]);
                    lt.Add(aSkillData);
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    lt.Add(null);
                }
            }

            // SetSelectPlayerSkill runs before the AddRange; the scene-specific list from
            // InitCopeSkill is then appended to SelectPlayerSkill.
            Singleton<GameRunTimeData>.Instance.SetSelectPlayerSkill();
            var aa = InitCopeSkill(lt);
            Singleton<GameRunTimeData>.Instance.SelectPlayerSkill.AddRange(aa);
        }

        private List<SkillData> InitCopeSkill(List<SkillData> lt)
        {
            // Mutates and returns the same list. The Rceruiment and Eli scene types replace it
            // with four null slots; HeroEli replaces it with the GouFeiSkillSN skill followed by
            // three null slots.
            if (PublicConst.m_eCurSceneType == T_CopeSceneType.E_CopeSceneType_Rceruiment||
                PublicConst.m_eCurSceneType == T_CopeSceneType.E_CopeSceneType_Eli)
            {
                lt.Clear();
                lt.Add(null);
                lt.Add(null);
                lt.Add(null);
                lt.Add(null);
            }
            else if (PublicConst.m_eCurSceneType == T_CopeSceneType.E_CopeSceneType_HeroEli)
            {
                lt.Clear();
                var aSkillData = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<SkillData>(T_DesignData.E_DesignData_Skill, PublicConst.GouFeiSkillSN);
                lt.Add(aSkillData);
                lt.Add(null);
                lt.Add(null);
                lt.Add(null);
            }

            // A selectSkill challenge factor overrides every earlier choice. The list is rebuilt
            // from the factor's ltSN, so its length follows ltSN: two SNs give two entries, not
            // four. If the key exists but GetCurFactorData returns null, an empty list is
            // returned.
            if (Singleton<ChallengeDataManager>.Instance.HasFactorDataTypeKey(T_FactorDataType.E_FactorDataType_selectSkill))
            {
                lt.Clear();
                var a =
                    Singleton<ChallengeDataManager>.Instance.GetCurFactorData(T_FactorDataType
                        .E_FactorDataType_selectSkill);
                if (a != null)
                {
                    foreach (var sn in a.ltSN)
                    {
                        var aSkillData =
                            Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<SkillData>(
                                T_DesignData.E_DesignData_Skill, sn);
                        lt.Add(aSkillData);
                    }

                }
            }
            return lt;
        }

        public override void Close()
        {
            // Closes the hero, skill, Challenge and ChuangGuan page logics, each null-checked,
            // before the lobby window closes itself.
            m_aHotFixHeroUILogic?.Close();
            m_aHotFixSkillUILogic?.Close();
            m_aHotFixChallengeUILogic?.Close();
            m_aHotFixChuangGuanUILogic?.Close();

            base.Close();
        }

        private void OnClickDLCCopeSceneEvent(DLCCopeSceneData aDLCCopeSceneData)
        {
            // If the selected skill set is not full, the player must confirm the dating_1 message
            // before the game starts. Either path sets this DLC scene, its type and index 1 before
            // calling StartGameEvent.
            bool bool1 = MyTools.CheckSelectPlayerSkillFull();
            if (!bool1)
            {
                Singleton<UIManager>.Instance.OpenMessageBoxTwo(StringData.dating_1, () =>
                {
                    PublicConst.m_aCurCopeScene = aDLCCopeSceneData;
                    PublicConst.m_nCurCopeSceneIndex = 1;
                    PublicConst.m_eCurSceneType = PublicConst.m_aCurCopeScene.m_eCopeSceneType;

                    StartGameEvent();
                }, null);
            }
            else
            {
                PublicConst.m_aCurCopeScene = aDLCCopeSceneData;
                PublicConst.m_nCurCopeSceneIndex = 1;
                PublicConst.m_eCurSceneType = PublicConst.m_aCurCopeScene.m_eCopeSceneType;
                StartGameEvent();

            }

        }

        private void OnRestCallEvent()
        {
            // Repaints gold, the skill icons, and the hero and ChengJiu button states.
            RefreshGold();
            RefreshSkill();
            RefresHeroButton();
            RefreshChengJiu();
        }
        public override void Release()
        {
            
            if (m_aHotFixCommoneRewarUILogic != null)
            {
                m_aHotFixCommoneRewarUILogic.Release();
            }
            
            // Child page logics are released before base.Release.
            m_aHotFixHeroUILogic?.Release();
            m_aHotFixSkillUILogic?.Release();
            m_aHotFixChallengeUILogic?.Release();
            m_aHotFixChuangGuanUILogic?.Release();
            
            m_aHotFixChallengeUILogic?.Release();
            m_aHotFixChallengeUILogic?.Release();
            base.Release();
            
        }
        public void DevInit()
        {
            RefreshShop();
            RefreshLianJi();
            RefreshChengJiu();
            // Sets both hero icons from the saved SelectHeroSN before the remaining indicators are
            // repainted.
            ChangerSelectHero(Singleton<GameData>.Instance.SelectHeroSN);
            
            RefreshSkill();
            RefreshGold();
            RefresHeroButton();
            SetSuiJiText();
            RefreshTiaoZhan();
            RefreshWorld();
            RefreshRandomEventState();
            m_aQQ.text = StringData.qq_str;
        }

        public void Update()
        {
            // Accumulates frame time and swaps the tip text once the total passes fAllTipsTime,
            // then restarts from zero. With the default of 4 and 0.5 s frames, the tip changes on
            // every ninth frame, when the total reaches 4.5.
            fTipsTime += Time.deltaTime;
            if (fTipsTime> fAllTipsTime)
            {
                fTipsTime = 0;
                ChangeTips();
            }
        }

        private void RefreshRandomEventState()
        {
            // Compares only the day of the month (1 to 31) with the saved day. For example, with a
            // saved 5 the ad button is hidden on the 5th and shown on the 6th.
            if (DateTime.Now.Day != Singleton<GameData>.Instance.m_aSaveData.m_aPlayGameSaveData.m_lSuijiEventDay)
            {
                m_aSuijiEventAdButton.gameObject.SetActive(true);
                m_aSuijiEventAdButton.OnSussessEvent = OnSuijiEventAdSussessEvent;
                m_aSuijiEventAdButton.SetText(1, StringData.guanggao_8, StringData.guanggao_2, StringData.guanggao_5);
            }
            else
            {
                m_aSuijiEventAdButton.gameObject.SetActive(false);
            }
        }

        private void OnSuijiEventAdSussessEvent(bool obj)
        {
            if (obj)
            {
                DateTime dt = DateTime.Now;
                // A successful ad stores today's day, so RefreshRandomEventState hides the button
                // until the day number changes. It then rerolls the global random event and
                // updates its label. A failed ad changes nothing.
                Singleton<GameData>.Instance.SetSuijiEventDay(dt.Day);
                Singleton<RandomEventManager>.Instance.RefreshRandomGlobeEvent();

                SetSuiJiText();
                m_aSuijiEventAdButton.gameObject.SetActive(false);
            }
            else
            {
                
            }
        }
        private void ChangeTips()
        {
            m_Tips.text = Singleton<GameRunTimeData>.Instance.GetTips();
        }

        public void SetSuiJiText()
        {
            // With no current global event, the label keeps its previous text.
            if (Singleton<RandomEventManager>.Instance.m_aCurGlobeEvent != null)
            {
                m_aRandomEventText.text = Singleton<RandomEventManager>.Instance.m_aCurGlobeEvent.m_strItemName;
            }
        }

        public  void RefreshGold()
        {
            m_aGoldText.text = MyTools.GetNumString(Singleton<GameData>.Instance.GoldNum);
            m_aDiamondText.text = MyTools.GetNumString(Singleton<GameData>.Instance.DiamondNum);
        }

        public  void OnClickSetButton()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_OpenHeroSetting);
        }

        public  void OnClickTopHeroButton()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_OpenSkillSetting);
        }

        public  void OnClickRandomEventButton()
        {
            // Appends a fixed note after two blank lines, wrapped in a rich-text colour tag
            // (#676767).
            var str = Singleton<RandomEventManager>.Instance.m_aCurGlobeEvent.m_astrDes + "\r\n\r\n<color=#676767>今日随机奖励，每日0点刷新</color>";
            Singleton<UIManager>.Instance.OpenMessageBoxOne(str, null);
        }

        public  void OnClickGoldButton()
        {
            Singleton<UIManager>.Instance.OpenMessageBoxOne(StringData.shuijin_6, null);
        }
        private void RefreshShop()
        {
            // GetUnLockLayerByType(0, 1) gives the layer that unlocks the shop. The lock overrides
            // the HasNew state: an unlock layer of 5 with 3 layers open gives E_Lock, while 5 open
            // gives E_HasNew or E_Normal, depending on ShopNew.
            int OpenNormalLayerId = MyTools.GetUnLockLayerByType(0, 1);
            bool bSHOP = OpenNormalLayerId > Singleton<GameData>.Instance.m_aSaveData.nOpenNormalLayer;
            T_ButtonState eButtonState = Singleton<GameData>.Instance.ShopNew ? T_ButtonState.E_HasNew : T_ButtonState.E_Normal;
            if (bSHOP)
            {
                eButtonState = T_ButtonState.E_Lock;
            }

            m_aShop.SetState(eButtonState);
        }

        public void RefreshChengJiu()
        {
            T_ButtonState eButtonState = Singleton<GameData>.Instance.HasNewChengjiuFinish()
                ? T_ButtonState.E_HasNew
                : T_ButtonState.E_Normal;
            m_aChengJiu.SetState(eButtonState);
        }

        public void RefreshWorld()
        {
           
            bool bNew=false;
            foreach (var aDLCCopeSceneData in Singleton<GameRunTimeData>.Instance.ltDLCCopeSceneData)
            {
                // A DLC scene counts only once nOpenNormalLayer reaches its unLockLayer. The World
                // button shows HasNew if any counted scene is not yet marked seen by
                // IsUnLockDLCNew, and the scan stops at the first such scene.
                if (Singleton<GameData>.Instance.m_aSaveData.nOpenNormalLayer < aDLCCopeSceneData.unLockLayer)
                    continue;
                bool bOpen= Singleton<GameData>.Instance.IsUnLockDLCNew(aDLCCopeSceneData.m_nSN);
                if (!bOpen)
                {
                    bNew = true;
                    break;
                }
                
            }
            T_ButtonState eButtonState = bNew? T_ButtonState.E_HasNew: T_ButtonState.E_Normal;
            m_aWorld.SetState(eButtonState);
        }
        public void OnClickShopBtn()
        {
            // The new flag is cleared before the lock check, so clicking a locked shop also drops
            // the HasNew state for the next refresh.
            Singleton<GameData>.Instance.ShopNew = false;
            if (m_aShop.m_eCurState == T_ButtonState.E_Lock)
            {
                int OpenNormalLayerId = MyTools.GetUnLockLayerByType(0, 1);
                Cmd_MidTips ca = new Cmd_MidTips();
                string str1 = Localization.Get("IDS_Lobby_LockTip");
                // The localized IDS_Lobby_LockTip text is used as a format string, with the unlock
                // layer as argument {0}.
                ca.str = string.Format(str1, OpenNormalLayerId);
                Singleton<CommandManager>.Instance.VQueueCommand(ca);
            }
            else
            {
                m_aShop.SetState(T_ButtonState.E_Normal);
                OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_Shop);
                
            }
        }


        public void OnClickWorldBtn()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_World);
        }
        public void OnClickChengJiuBtn()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_ChengJiu);
        }

        public void OnClickLanHuoBtn()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_Baoxiangdezhaomu);
        }

        public void OnClickChuanggan()
        {
                OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_ChuanGuang);
        }

        public void OnClickTiaoZhan()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_Challenge);
        }

        public void OnClickLanji()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_LanJi);
        }

        public void RefreshTiaoZhan()
        {
            T_ButtonState eButtonState = GetTiaoZhanNew() ? T_ButtonState.E_HasNew : T_ButtonState.E_Normal;
            m_aTiaoZhan.SetState(eButtonState);
        }
        public void RefreshLianJi()
        {
            T_ButtonState eButtonState = GetLianjiNew() ? T_ButtonState.E_HasNew : T_ButtonState.E_Normal;
            m_aLanJi.SetState(eButtonState);
        }
        private bool GetTiaoZhanNew()
        {
            
            for (int i = 0; i < Singleton<GameRunTimeData>.Instance.ltWujingCopeSceneData.Count; i++)
            {
                CopeSceneData aCopeSceneData = Singleton<GameRunTimeData>.Instance.ltWujingCopeSceneData[i];
                // Skips Normal scenes. The button shows HasNew when any other scene type is
                // missing from ltCopeSceneFlag, which stores types as ints, and that scene's
                // unLockLayer is within the opened layers. For example, an unflagged type at
                // unLockLayer 3 with 4 layers open returns true.
                if (aCopeSceneData.m_eCopeSceneType ==T_CopeSceneType.E_CopeSceneType_Normal)
                    continue;
                if (!Singleton<GameData>.Instance.m_aSaveData.ltCopeSceneFlag.Contains((int)aCopeSceneData.m_eCopeSceneType))
                {
                    if (aCopeSceneData.unLockLayer <= Singleton<GameData>.Instance.m_aSaveData.nOpenNormalLayer)
                        return true;
                }
            }

            return false;
        }
        private bool GetLianjiNew()
        {
            // The LanJi button shows HasNew until the value 1 has been added to ltLianJiFlag.
            if (!Singleton<GameData>.Instance.m_aSaveData.ltLianJiFlag.Contains(1))
                return true;
            return false;
        }
        public void OnClickBottomPetBtn()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_OpenRelevance);
        }

        public void OnClickBottomHeroBtn()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_Hero);
        }

        public void OnClickBottomSkillBtn()
        {
            OnOpenLobbyPageUIEvent(T_LobbyPage.E_Lobby_PageType_Skill);
        }

        public void ChangerSelectHero(int nSN)
        {

            // A null hero entry leaves both icons unchanged. Otherwise the top-left and bottom
            // icons get the same sprite from the hero's m_aStrIcon.
            var aDesignPlayerPawnData = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[nSN];
            if (aDesignPlayerPawnData == null)
                return;
            m_aLeftTopHeroIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aDesignPlayerPawnData.m_aStrIcon);
            m_aBottomHeroIcon.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aDesignPlayerPawnData.m_aStrIcon);
        }

        public void RefresHeroButton()
        {
            T_ButtonState eButtonState = bShowHeroNew() ? T_ButtonState.E_HasNew : T_ButtonState.E_Normal;
            m_aBottomHero.SetState(eButtonState);
        }

        private bool bShowHeroNew()
        {
            // With no unlockable heroes, the HasNew state is never shown. Otherwise it depends
            // only on the shard count: with PublicConst.HeroNum of 10, 9 shards give Normal and 10
            // give HasNew.
            var lt = MyTools.GetUnLockHero();
            if (lt.Count == 0)
            {
                return false;
            }
            else
            {
               return Singleton<GameData>.Instance.HeroDebrisNum >= PublicConst.HeroNum;
            }
           
        }

        public  void RefreshSkill()
        {
            // An empty selection clears all four slots. Otherwise each position is painted in
            // turn: an SN of 0 marks an empty slot, and any other SN must exist in PlayerSkill.
            // Slots past the selection's count are not touched by the loop.
            if (Singleton<GameData>.Instance.GetCurSelectSkill().Count == 0)
            {
                foreach (var t in ltSkill)
                {
                    t.SetImage(null);
                }
                return;
            }
            for (int i = 0; i < Singleton<GameData>.Instance.GetCurSelectSkill().Count; i++)
            {
                int sn = Singleton<GameData>.Instance.GetCurSelectSkill()[i];
                if (sn != 0)
                {
                  var aSkillData=  Singleton<GameRunTimeData>.Instance.PlayerSkill.Find(b => b.m_nSN == sn);

                  Sprite aSprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(aSkillData.SkillIconPath);
                    ltSkill[i].SetImage(aSprite);
                }
                else
                {
                    ltSkill[i].SetImage(null);
                }
            }
        }
    }
}
