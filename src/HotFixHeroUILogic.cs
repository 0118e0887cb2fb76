/*
 * Drives the hero screen. It builds one button per hero except the equipped one and keeps them
 * sorted. Clicking a hero opens a preview, the preview can swap that hero into the equipped slot,
 * and fragments can be spent to unlock a random hero. InitLoadSucceeObj must run first, because it
 * finds the child objects and wires the buttons that every later method uses. On open, DevInit
 * rebuilds the list through ShowData, while RefreshData only re-flags and re-sorts the existing
 * buttons. m_aCurSelectHero links the list to the slot: OnUseHeroButtonEvent sets it,
 * OnCancelButton clears it, and OnMiniHeroButtonClick reads it to choose between swapping and
 * previewing.
 */
using System;
using System.Collections.Generic;
using Proto.HotFix;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix {
    public class HotFixHeroUILogic : HotFixUIBase {
        public HotFixLobbyUILogic m_aHotFixLobbyUILogic;

        public HotFixLobbyMiniHeroButton m_aSelectHero;

        public HotFixHeroUIData m_aHeroUIData;

        public GameObject m_aLeftDownPetTweenPlayer;

        public GameObject m_aContent;

        public HotFixLobbyHeroButton m_aShowHero;

        public GameObject m_aBG;

        public GameObject m_aSliderParent;

        public Slider m_aSlider;

        public Text m_aSliderText;

        public GameObject m_aNew;

        public GameObject m_aShangzhen;

        public GameObject CommonBackBtn;

        public Button m_aButton;

        /// <summary>
        /// Holds the buttons for every hero except the one the save data marks as selected, kept in
        /// display order by SortHero; Close and ShowData both empty it.
        /// </summary>
        public List<HotFixLobbyHeroButton> ltHero =
            new List<HotFixLobbyHeroButton>();

        private string strHeroPath =
            "Assets/Art/pgbundle/UI/package_heroui/LobbyHeroButton.prefab";

        /// <summary>
        /// The list button whose preview is open; while it is null, slot clicks preview instead of
        /// swapping.
        /// </summary>
        private HotFixLobbyHeroButton m_aCurSelectHero;

        public GameObject m_aLast;

        private bool bInit;

        /// <summary>
        /// Resolves child objects by name and hooks their click handlers, so it has to run before
        /// any method below touches these fields.
        /// </summary>
        public override void InitLoadSucceeObj() {
            base.InitLoadSucceeObj();

            m_aButton = Find("CommonButton_Hero").GetComponent<Button>();
            m_aButton.onClick.AddListener(OnCallButtonClick);
            Transform itemsTr = Find("Hero_SelectHero");
            m_aSelectHero = new HotFixLobbyMiniHeroButton(itemsTr);

            Transform t = Find("Hero_HeroUIData");
            m_aHeroUIData = new HotFixHeroUIData(t);
            m_aLeftDownPetTweenPlayer =
                Find("Hero_LeftDownPetTweenPlayer").gameObject;
            m_aContent = Find("Hero_Content").gameObject;
            Transform s = Find("Hero_ShowHero");
            m_aShowHero = new HotFixLobbyHeroButton(s);

            m_aBG = Find("Hero_BG").gameObject;
            m_aBG.GetComponent<Button>().onClick.AddListener(OnCancelButton);

            m_aSliderParent = Find("Hero_SliderParent").gameObject;
            m_aSlider = Find("Hero_Slider ").GetComponent<Slider>();

            m_aSliderText = Find("Hero_SliderText").GetComponent<Text>();

            m_aNew = Find("Hero_New").gameObject;
            m_aShangzhen = Find("Hero_Shangzhen").gameObject;
            m_aShangzhen.GetComponent<Button>().onClick
              .AddListener(OnClickShangZhengBtn);
            m_aLast = Find("Hero_Last").gameObject;

            CommonBackBtn = Find("Hero_CommonBackBtn").gameObject;
            // The back handler sits on a child named Button under the back object, not on the
            // object itself.
            Button a_aButton = Find("Button", CommonBackBtn.transform)
              .GetComponent<Button>();
            a_aButton.onClick.AddListener(OnClickBackButton);
        }

        public override void Init() {
            base.Init();
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            // Registers the window at menu level and asks the UI manager for its asset path by
            // key.
            UI_PATH = Singleton<UIManager>.Instance.GetUIPath("heroui");
        }

        protected override void AddListener() {
            base.AddListener();
        }

        protected override void RemoveListener() {
            base.RemoveListener();
        }

        /// <summary>
        /// Tells the lobby to return to its level page before this window is closed.
        /// </summary>
        private void OnBackEvent() {
            m_aHotFixLobbyUILogic.OnBackByType(T_LobbyPage.E_LevelButton);
            Close();
        }

        /// <summary>
        /// Closes every hero button and empties the list, so the next OnUIOpen rebuilds it from
        /// scratch instead of reusing old buttons.
        /// </summary>
        public override void Close() {
            foreach (var a in ltHero) {
                a.Close();
            }

            ltHero.Clear();
            base.Close();
        }

        public override void OnUIOpen() {
            base.OnUIOpen();
            DevInit();
        }

        /// <summary>
        /// Rebuilds the list, then routes slot clicks to OnMiniHeroButtonClick.
        /// </summary>
        public void DevInit() {
            ShowData();
            m_aSelectHero.OnButtonEvent = OnMiniHeroButtonClick;
            ShowNew(bShowHeroNew());
        }

        /// <summary>
        /// True only when some hero can still be unlocked and the fragment count reaches
        /// PublicConst.HeroNum, the same two checks OnCallButtonClick makes before spending.
        /// </summary>
        private bool bShowHeroNew() {
            var list = MyTools.GetUnLockHero();
            if (list.Count == 0) {
                return false;
            }

            return Singleton<GameData>.Instance.HeroDebrisNum >=
                   PublicConst.HeroNum;
        }

        /// <summary>
        /// Equips the previewed hero by feeding the slot's own SN and slot into the swap path; this
        /// button is shown only for unlocked heroes.
        /// </summary>
        public void OnClickShangZhengBtn() {
            OnMiniHeroButtonClick(m_aSelectHero.m_nSN, m_aSelectHero);
        }

        /// <summary>
        /// Updates lock flags on the existing buttons in place instead of rebuilding them, then
        /// re-sorts because a newly unlocked hero moves ahead of locked ones.
        /// </summary>
        public void RefreshData() {
            ShowSlider();
            for (int i = 0; i < ltHero.Count; i++) {
                HotFixLobbyHeroButton b = ltHero[i];
                bool hv = Singleton<GameData>.Instance.HaveHero(b.m_nSN);
                b.SetData(b.m_nSN, !hv);
            }

            ShowNew(bShowHeroNew());
            SortHero();
        }

        /// <summary>
        /// Places unlocked heroes before locked ones, then orders by m_eQua ascending, then by
        /// m_nSN ascending; for example, an unlocked hero of quality 2 comes before a locked hero
        /// of quality 1.
        /// </summary>
        private void SortHero() {
            ltHero.Sort((a, b) => {
                if (a.bLock && !b.bLock) return 1;
                else if (!a.bLock && b.bLock) return -1;
                else if (a.m_eQua > b.m_eQua) return 1;
                else if (a.m_eQua == b.m_eQua) {
                    if (a.m_nSN > b.m_nSN) return 1;

                    return -1;
                }

                return -1;
            });
            // Applies the sorted order to the layout by sibling index, then pins m_aLast after
            // every hero button.
            for (int i = 0; i < ltHero.Count; i++) {
                ltHero[i].m_aObj.SetSiblingIndex(i);
            }

            m_aLast.transform.SetAsLastSibling();
        }

        public void ShowNew(bool bShow) {
            m_aNew.SetActive(bShow);
        }

        private void ShowSlider() {
            // Multiplying by 1f forces float division, so 5 of 10 gives 0.5 rather than 0; the bar
            // is capped at full, so 15 of 10 gives 1.5, which is clamped to 1 while the text still
            // reads 15/10.
            float value = Singleton<GameData>.Instance.HeroDebrisNum *
                          1f / PublicConst.HeroNum;
            if (value >= 1f) value = 1f;
            m_aSlider.value = value;
            m_aSliderText.text =
                Singleton<GameData>.Instance.HeroDebrisNum + "/" +
                PublicConst.HeroNum;
        }

        private void ShowData() {
            ShowSlider();
            // Destroys the old button objects before clearing the list, so repeated opens do not
            // stack duplicates under the content.
            foreach (HotFixLobbyHeroButton a in ltHero) {
                Singleton<ResouceLoadManager>.Instance.DestroyObj(a.m_aObj);
            }

            ltHero.Clear();
            foreach (DesignPlayerPawnData playerPawnData in
                       Singleton<GameRunTimeData>.Instance.m_aAllHeroData
                       .Values) {
                int a_nHeroSN = playerPawnData.m_nSN;

                // The hero in the selected slot gets no list button, because m_aSelectHero shows
                // it.
                if (Singleton<GameData>.Instance.m_aSaveData
                        .nSelectHeroSN == a_nHeroSN) {
                    continue;
                }

                var a = Singleton<ResouceLoadManager>.Instance
                    .LoadObj(strHeroPath, null);
                // A failed load leaves the method at once, which skips the remaining heroes, the
                // slot refresh and the sort.
                if (null == a) return;
                HotFixLobbyHeroButton b = new HotFixLobbyHeroButton(a.transform);
                bool haveHero =
                    Singleton<GameData>.Instance.HaveHero(a_nHeroSN);
                Debug.Log("a.name " + a.transform.name);
                Debug.Log("m_aContent.name " + m_aContent.transform.name);

                a.transform.SetParent(m_aContent.transform, false);

                // The second argument is the lock flag, so owned heroes get false.
                b.SetData(a_nHeroSN, !haveHero);
                b.OnUserButtonEvent = OnUseHeroButtonEvent;
                ltHero.Add(b);
            }

            m_aSelectHero.SetData(Singleton<GameData>.Instance.SelectHeroSN);
            SortHero();
        }

        /// <summary>
        /// Opens the preview for a list hero and remembers it as the swap candidate; the level
        /// comes from saved data and stays 0 when there is no save entry.
        /// </summary>
        private void OnUseHeroButtonEvent(HotFixLobbyHeroButton obj) {
            m_aBG.SetActive(true);
            m_aCurSelectHero = obj;
            int lv = 0;
            HeroSaveData hsd =
                Singleton<GameData>.Instance.GetHeroBySN(m_aCurSelectHero
                  .m_nSN);
            if (hsd != null) {
                lv = hsd.nLv;
            }

            m_aShowHero.SetData(m_aCurSelectHero.m_nSN, m_aCurSelectHero.bLock);
            m_aShowHero.Open();
            m_aHeroUIData.SetData(m_aCurSelectHero.m_nSN, m_aCurSelectHero.bLock,
                lv);
            m_aHeroUIData.Open();
            // Shakes the slot to mark it as the swap target; the equip button appears only when
            // the hero is unlocked.
            m_aSelectHero.PlayeShake(true);
            m_aShangzhen.gameObject.SetActive(!m_aCurSelectHero.bLock);
            TweenPlayer.PlayTween(m_aLeftDownPetTweenPlayer);
        }

        /// <summary>
        /// When an unlocked list hero is chosen, this swaps it into the slot: if the slot held hero
        /// 5 and hero 7 is chosen, the slot becomes 7, the list button becomes 5, and SelectHeroSN
        /// becomes 7. Otherwise, a filled slot toggles its own preview.
        /// </summary>
        private void OnMiniHeroButtonClick(int nSN,
            HotFixLobbyMiniHeroButton arg2) {
            if (m_aCurSelectHero != null && !m_aCurSelectHero.bLock) {
                int hsn = arg2.m_nSN;
                arg2.SetData(m_aCurSelectHero.m_nSN);
                // An empty slot (SN 0) has nothing to give back to the list, so the chosen button
                // is removed and destroyed.
                if (hsn != 0) {
                    m_aCurSelectHero.SetData(hsn, false);
                } else {
                    ltHero.Remove(m_aCurSelectHero);
                    Singleton<ResouceLoadManager>.Instance
                        .DestroyObj(m_aCurSelectHero.m_aObj);
                }

                Singleton<GameData>.Instance.SelectHeroSN = arg2.m_nSN;
                // Closing clears m_aCurSelectHero, so the next slot click previews instead of
                // swapping again.
                OnCancelButton();
            } else if (nSN != 0) {
                // Background visibility serves as the open flag, so a second click on the slot
                // closes the preview.
                if (!m_aBG.activeInHierarchy) {
                    m_aBG.SetActive(true);
                    m_aShowHero.SetData(nSN, false);
                    m_aShowHero.Open();
                    int lv = 0;
                    HeroSaveData hsd = Singleton<GameData>.Instance
                        .GetHeroBySN(nSN);
                    if (hsd != null) {
                        lv = hsd.nLv;
                    }

                    m_aHeroUIData.SetData(nSN, false, lv);
                    m_aHeroUIData.Open();
                } else {
                    OnCancelButton();
                }
            }
        }

        /// <summary>
        /// Resets the preview state set up by OnUseHeroButtonEvent or the slot preview, and plays
        /// the corner tween backward.
        /// </summary>
        public void OnCancelButton() {
            m_aCurSelectHero = null;
            m_aBG.SetActive(false);
            m_aShowHero.Close();
            m_aHeroUIData.Close();
            m_aSelectHero.PlayeShake(false);
            TweenPlayer.PlayTweenBack(m_aLeftDownPetTweenPlayer);
        }

        /// <summary>
        /// Unlocking needs at least PublicConst.HeroNum fragments and a non-empty unlockable list;
        /// each failed check queues a tip and returns before anything is spent.
        /// </summary>
        public void OnCallButtonClick() {
            if (Singleton<GameData>.Instance.HeroDebrisNum <
                PublicConst.HeroNum) {
                Cmd_MidTips tips = new Cmd_MidTips();
                tips.str = "冒险家碎片不足";
                Singleton<CommandManager>.Instance.VQueueCommand(tips);
                return;
            }


            var list = MyTools.GetUnLockHero();
            if (list.Count == 0) {
                Cmd_MidTips tips = new Cmd_MidTips();
                tips.str = "当前冒险家已集齐";
                Singleton<CommandManager>.Instance.VQueueCommand(tips);
                return;
            }

            // The int overload of Range excludes its upper bound, so the index is always a valid
            // position in the list.
            int randomIndex = UnityEngine.Random.Range(0, list.Count);
            int sn = list[randomIndex];
            // Fragments are deducted and the hero added before RefreshData, so the slider and lock
            // flags show the new state; the reveal command is queued last.
            Singleton<GameData>.Instance
                .SubHeroDebrisNum(PublicConst.HeroNum);
            Singleton<GameData>.Instance.AddHero(sn);
            RefreshData();

            Cmd_ShowGetHero cmd = new Cmd_ShowGetHero();
            cmd.nSN = sn;
            Singleton<CommandManager>.Instance.VQueueCommand(cmd);
        }

        public void OnClickBackButton() {
            OnBackEvent();
        }

        public override void Release() {
            base.Release();
            // Nulls the data panel after releasing it, so a repeated Release skips it.
            if (m_aHeroUIData != null) {
                m_aHeroUIData.Release();
                m_aHeroUIData = null;
            }
        }
    }
}
