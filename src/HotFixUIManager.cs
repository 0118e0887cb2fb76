/*
 * Singleton that owns the UI root. Its constructor finds the tagged root, camera and hide objects,
 * caches one parent transform per window layer, and fills the key-to-prefab-path table. Windows
 * call GetUIPath in Init, GetUILevelParent when they are placed, and AddUI/RemoveUI from
 * Open/Close, so m_ltUIBase holds the windows currently open. Tick and Release fan out over that
 * list. The manager also lazily owns the loading window that OnOpenLoading shows and hides.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

namespace HotFix
{
    public class HotFixUIManager : HotFixSingleton<HotFixUIManager>
    {
        public RectTransform UIRootRectTransform;
        public Canvas UIRootCanvas;
        private Camera m_aUICamera;
        public Camera UICamera
        {
            get { return m_aUICamera; }
        }
     
        public Transform m_aHideParent;
        private Transform m_aUIRoot;
        private Transform m_aHUDParent;//游戏HUD层
        private Transform m_aMenuParent;//菜单层 通常是面板
        private Transform m_aPopUIParent;//弹出层  一些提示框之类的
        private Transform m_aMsgBoxParent;//信息框层
        private Transform m_aLowLoadingParent;//二级loading层
        private Transform m_aLoadingParent;//loading层
        private Transform m_aTopParent;//顶级
        private Transform m_aGetingEffect;
        private LoaingUILogic m_aLoading;

        /// <summary>
        /// Filled by HotFixUIBase.Open and emptied by Close, in the order the windows were opened.
        /// </summary>
        List<HotFixUIBase> m_ltUIBase = new List<HotFixUIBase>();

        private Dictionary<string, GameObject> m_mapUI = new Dictionary<string, GameObject>();
        private Dictionary<string, SpriteAtlas> m_mapSpriteAtlas = new Dictionary<string, SpriteAtlas>();

        /// <summary>
        /// Maps short window keys to the asset paths of their prefabs; InitUIPath fills it once.
        /// </summary>
        private Dictionary<string, string> m_mapUIPath = new Dictionary<string, string>();
        public HotFixUIManager()
        {
            // Objects with the UIRoot and Hide tags must exist in the scene, since their
            // transforms are read without a null check. The camera is optional and stays null when
            // no object has the MainCamera tag.
            m_aUIRoot = GameObject.FindGameObjectWithTag("UIRoot").transform;
            UIRootCanvas = m_aUIRoot.GetComponent<Canvas>();
            GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
            if (null != go)
                m_aUICamera = go.GetComponent<Camera>();
            m_aHideParent = GameObject.FindGameObjectWithTag("Hide").transform;
            Transform t = m_aUIRoot;
            UIRootRectTransform = t.GetComponent<RectTransform>();
            // Transform.Find matches direct children by exact name, so renaming a layer object
            // leaves that layer's parent null.
            m_aHUDParent = t.transform.Find("HUDParent");
            m_aMenuParent = t.transform.Find("MenuParent");
            m_aPopUIParent = t.transform.Find("PopUIParent");
            m_aMsgBoxParent = t.transform.Find("MsgBoxParent");
            m_aLowLoadingParent = t.transform.Find("LowLoading");
            m_aLoadingParent = t.transform.Find("LoadingParent");
            m_aTopParent = t.transform.Find("TopParent");
            InitUIPath();
        }

        /// <summary>
        /// Returns the list length after adding, which counts every entry.
        /// </summary>
        public int AddUI(HotFixUIBase _ui)
        {
            m_ltUIBase.Add(_ui);
            return m_ltUIBase.Count;
        }

        /// <summary>
        /// 根据type获取UI
        /// </summary>
        public HotFixUIBase GetUI(System.Type uiType)
        {
           
            // Compares exact runtime types, so asking for a base type does not match a derived
            // window. Returns the first match, or null when there is none.
            return m_ltUIBase.FirstOrDefault(_ui => _ui.GetType() == uiType);
        }

        public void RemoveUI(HotFixUIBase _ui)
        {
            // Removes only the first matching entry and does nothing when the window is absent.
            m_ltUIBase.Remove(_ui);
        }

        /// <summary>
        /// Calls Release on each tracked window, then empties the list. Each window's own Release
        /// also asks this manager to remove it through Close.
        /// </summary>
        public void Release()
        {
            for (int i = 0; i < m_ltUIBase.Count; ++i)
            {
                m_ltUIBase[i].Release();
            }
            m_ltUIBase.Clear();
        }

        /// <summary>
        /// Used both on first load and on each reopen. An unmapped level returns null, and
        /// SetParent(null) then places the window at the scene root.
        /// </summary>
        public Transform GetUILevelParent(HotFixE_UIWindow_Level eLevel)
        {
            switch (eLevel)
            {
                case HotFixE_UIWindow_Level.E_UIWindow_Level_HUD:
                    return m_aHUDParent;
                case HotFixE_UIWindow_Level.E_UIWindow_Level_Menu:
                    return m_aMenuParent;
                case HotFixE_UIWindow_Level.E_UIWindow_Level_PopUI:
                    return m_aPopUIParent;
                case HotFixE_UIWindow_Level.E_UIWindow_Level_MsgBox:
                    return m_aMsgBoxParent;
                case HotFixE_UIWindow_Level.E_UIWindow_Level_LowLoading:
                    return m_aLowLoadingParent;
                case HotFixE_UIWindow_Level.E_UIWindow_Level_Loading:
                    return m_aLoadingParent;
                case HotFixE_UIWindow_Level.E_UIWindow_Level_Top:
                    return m_aTopParent;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Ticks only the open windows; closed ones keep their state but receive no updates.
        /// </summary>
        public void Tick(float deltaTime)
        {
            for (int i = 0; i < m_ltUIBase.Count; ++i)
            {
                m_ltUIBase[i].Tick(deltaTime);
            }
        }

        /// <summary>
        /// Returns the object stored under exactly this path, or null.
        /// </summary>
        public GameObject GetMainObjByPath(string strPath)
        {
            if (m_mapUI.ContainsKey(strPath))
            {
                return m_mapUI[strPath];
            }

            return null;
        }

        //-----------热更新--------
        public void OpenUI<T>() where T : HotFixUIBase
        {
            
        }

        /// <summary>
        /// Creates and initialises the loading window on first use only. Closing before it was ever
        /// created is a no-op, and HotFixUIBase.Open ignores repeated opens while it is open.
        /// </summary>
        public void OnOpenLoading(bool bOpen)
        {
            if (bOpen)
            {
                if (m_aLoading == null)
                {
                    m_aLoading = new LoaingUILogic();
                    m_aLoading.Init();
                }
                m_aLoading.Open();
            }
            else
            {
                m_aLoading?.Close();
            }            
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so this can run only once per manager, and the
        /// constructor already calls it.
        /// </summary>
        public void InitUIPath()
        {
            m_mapUIPath.Add("hotfixDriftingBottleui", "Assets/Art/pgbundle/UI/package_hotfix_driftingbottleui/UI_HotFix_DriftingBottle.prefab");
            m_mapUIPath.Add("hotfixheroui", "Assets/Art/pgbundle/UI/package_hotfix_heroui/UI_HotFix_Hero.prefab");
            m_mapUIPath.Add("hotfixherostoryui", "Assets/Art/pgbundle/UI/package_hotfix_heroui/Hero_StoryUI.prefab");
            m_mapUIPath.Add("hotfixshangzhenui", "Assets/Art/pgbundle/UI/package_hotfix_skillui/Skill_ShangZhenUI.prefab");
            m_mapUIPath.Add("hotfixskillupgradeui", "Assets/Art/pgbundle/UI/package_hotfix_skillui/Skill_Upgrade.prefab");
            m_mapUIPath.Add("hotfixskillui", "Assets/Art/pgbundle/UI/package_hotfix_skillui/UI_HotFix_Skill.prefab");
            m_mapUIPath.Add("hotfixlobbyui", "Assets/Art/pgbundle/UI/package_hotfix_lobbyui/UI_HotFix_Lobby.prefab");
            m_mapUIPath.Add("hotfixslideup", "Assets/Art/pgbundle/UI/package_sliderup/sliderup.prefab");
            m_mapUIPath.Add("hotfixloginui", "Assets/Art/pgbundle/UI/package_loginui/hotfixloginui.prefab");
            m_mapUIPath.Add("tiaozhan", "Assets/Art/pgbundle/UI/package_tiaozhanui/TiaoZhanUI.prefab");
            m_mapUIPath.Add("skillui", "Assets/Art/pgbundle/UI/package_skillui/SkillUI.prefab");
            m_mapUIPath.Add("shopui", "Assets/Art/pgbundle/UI/package_shop/LobbyShopUI.prefab");
            m_mapUIPath.Add("petui", "Assets/Art/pgbundle/UI/package_petui/PetUI.prefab");
            m_mapUIPath.Add("heroui", "Assets/Art/pgbundle/UI/package_heroui/HeroUI.prefab");
            m_mapUIPath.Add("dlc", "Assets/Art/pgbundle/UI/package_dlc/DLCUI.prefab");
            m_mapUIPath.Add("chuangguanui", "Assets/Art/pgbundle/UI/package_chuangguanui/LobbyChuangGuanUI.prefab");
            m_mapUIPath.Add("chengjiuui", "Assets/Art/pgbundle/UI/package_chengjiuui/ChengJiuUI.prefab");
            m_mapUIPath.Add("lobbyui", "Assets/Art/pgbundle/UI/package_lobbyui/LobbUINew.prefab");
            m_mapUIPath.Add("cdkui", "Assets/Art/pgbundle/UI/package_cdkey/CDKeyUI.prefab");
            m_mapUIPath.Add("pingjiaui", "Assets/Art/pgbundle/UI/package_pingjiaui/PingJiaBoxUI.prefab");
            m_mapUIPath.Add("showlobbyherodataui", "Assets/Art/pgbundle/UI/package_showplayerdata/ShowLobbyHeroDataUI.prefab");
            m_mapUIPath.Add("pauseinlobbyui", "Assets/Art/pgbundle/UI/package_lobbyui/PauseInLobbyUI.prefab");
            m_mapUIPath.Add("showplayerdataui", "Assets/Art/pgbundle/UI/package_showplayerdata/ShowPlayerDataUI.prefab");
            m_mapUIPath.Add("unlocksceneui", "Assets/Art/pgbundle/UI/package_dlc/UnLockSceneUI.prefab");
            m_mapUIPath.Add("chuangguang", "Assets/Art/pgbundle/UI/package_chuangguang/Chuangguang.prefab");
            m_mapUIPath.Add("loading", "Assets/Art/pgbundle/UI/package_loadingui/Loading.prefab");
            m_mapUIPath.Add("tipsui", "Assets/Art/pgbundle/UI/package_tipsui/TipsUI.prefab");
            m_mapUIPath.Add("messageboxui", "Assets/Art/pgbundle/UI/package_messagebox/MessageBoxUI.prefab");
            m_mapUIPath.Add("admessageboxui", "Assets/Art/pgbundle/UI/package_admessagebox/ADMessageBoxUI.prefab");
            m_mapUIPath.Add("spreawardui", "Assets/Art/pgbundle/UI/package_reawardui/SpReawardUI.prefab");
        }

        /// <summary>
        /// Returns null for an unknown key, and that null then reaches the resource loader as the
        /// window's path. Keys must match exactly, so chuangguang and chuangguanui are separate
        /// entries.
        /// </summary>
        public string GetUIPath(string strKey)
        {
            if (m_mapUIPath.ContainsKey(strKey))
                return m_mapUIPath[strKey];
            return null;
        }

    }

}
