using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main game's UI helper: window paths, the hide parent, sprites and message boxes.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    private const string MessageBoxPath = "Assets/Art/pgbundle/UI/package_messagebox/MessageBoxUI.prefab";

    /// <summary>Closed windows are kept under this object (tagged "Hide"); Main sets it.</summary>
    public Transform m_aHideParent;

    private Dictionary<string, string> m_mapUIPath = new Dictionary<string, string>
    {
        { "baoxingui", "Assets/Art/pgbundle/UI/package_baoxiang/BaoXiangUI.prefab" },
        { "ChallengeUI", "Assets/Art/pgbundle/UI/package_challengeleui/ChallengeUI.prefab" },
        { "CommoneReward", "Assets/Art/pgbundle/UI/package_reward/CommoneRewardUI.prefab" },
        { "heroui", "Assets/Art/pgbundle/UI/package_heroui/HeroUI.prefab" },
        { "chuangguanui", "Assets/Art/pgbundle/UI/package_chuangguanui/LobbyChuangGuanUI.prefab" },
        { "lobbyui", "Assets/Art/pgbundle/UI/package_lobbyui/LobbUINew.prefab" },
    };

    /// <summary>
    /// The view path of a window key; null for an unknown key.
    /// </summary>
    public string GetUIPath(string strKey)
    {
        return m_mapUIPath.TryGetValue(strKey, out string strPath) ? strPath : null;
    }

    /// <summary>
    /// The sprite "atlas path:sprite name" (art is missing: a blank sprite named by the path).
    /// </summary>
    public Sprite SetSpriteFromSpriteAtlas(string strPath)
    {
        return Resources.Load<Sprite>(strPath);
    }

    public Sprite GetPetBottomSpriteByQuality(T_Quality eQuality)
    {
        return SetSpriteFromSpriteAtlas(PublicConst.Commone2Spriteatlas + "pet_bottom_" + (int)eQuality);
    }

    /// <summary>
    /// A message box with an OK button; OK runs onOk and closes it.
    /// </summary>
    public void OpenMessageBoxOne(string strMsg, Action onOk = null)
    {
        OpenMessageBox(strMsg, onOk, null, false);
    }

    /// <summary>
    /// A message box with OK and Cancel; each runs its callback and closes it.
    /// </summary>
    public void OpenMessageBoxTwo(string strMsg, Action onOk, Action onCancel)
    {
        OpenMessageBox(strMsg, onOk, onCancel, true);
    }

    private void OpenMessageBox(string strMsg, Action onOk, Action onCancel, bool bCancel)
    {
        Debug.Log("MessageBox: " + strMsg);
        GameObject aRoot = GameObject.FindGameObjectWithTag("UIRoot");
        GameObject aBox = Singleton<ResouceLoadManager>.Instance.LoadObj(MessageBoxPath, aRoot == null ? null : aRoot.transform.Find("MsgBoxParent"));
        if (aBox == null)
            return;
        aBox.transform.SetAsLastSibling();
        aBox.transform.Find("Text_Msg").GetComponent<Text>().text = strMsg;
        SetButton(aBox, "Btn_OK", onOk);
        SetButton(aBox, "Btn_Cancel", onCancel).gameObject.SetActive(bCancel);
    }

    private static Button SetButton(GameObject aBox, string strName, Action onClick)
    {
        Button aButton = aBox.transform.Find(strName).GetComponent<Button>();
        aButton.onClick.AddListener(() =>
        {
            UnityEngine.Object.Destroy(aBox);
            onClick?.Invoke();
        });
        return aButton;
    }
}

/// <summary>
/// Loads views and assets by their asset path.
/// </summary>
public class ResouceLoadManager : Singleton<ResouceLoadManager>
{
    /// <summary>
    /// A new copy of the view at strPath (under aParent when given); null with an error when it is missing.
    /// </summary>
    public GameObject LoadObj(string strPath, Transform aParent = null)
    {
        GameObject aPrefab = string.IsNullOrEmpty(strPath) ? null : Resources.Load<GameObject>(strPath);
        if (aPrefab == null)
        {
            Debug.LogError("LoadObj: no view at " + strPath);
            return null;
        }
        return aParent == null ? UnityEngine.Object.Instantiate(aPrefab) : UnityEngine.Object.Instantiate(aPrefab, aParent);
    }

    public T LoadNoInstance<T>(string strPath) where T : UnityEngine.Object
    {
        return Resources.Load<T>(strPath);
    }

    public void DestroyObj(Transform aTrans)
    {
        if (aTrans != null)
            UnityEngine.Object.Destroy(aTrans.gameObject);
    }

    /// <summary>
    /// Clears spawned pool objects; this project spawns none outside the views their owners destroy.
    /// </summary>
    public void ClearSpawn()
    {
    }
}
