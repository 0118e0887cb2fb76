using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The players of a fight; the fight is not part of this project, so the lobby has none to tick or release.
/// </summary>
public class PlayerManager : Singleton<PlayerManager>
{
    public void Tick(float deltaTime)
    {
    }

    public void Release()
    {
    }
}

/// <summary>
/// The map of a fight; the lobby has none to release.
/// </summary>
public class MapManager : Singleton<MapManager>
{
    public void Release()
    {
    }
}

/// <summary>
/// Pools of fight objects; nothing is pooled outside a fight.
/// </summary>
public class PrefabPoolManager
{
    public void DestroyAllPrefabPool()
    {
    }
}

public static class EngineFactory
{
    public static PrefabPoolManager EnemyPool = new PrefabPoolManager();
}

/// <summary>
/// Asset bundles; views load from plain files here, so no bundle is held.
/// </summary>
public class PackageLoader
{
    public static PackageLoader Instance { get; } = new PackageLoader();

    public void ReleaseBundleExStand()
    {
    }
}

/// <summary>
/// Fits the view to a screen notch ("liuhai"); the console screen has none, so the view stays as it is.
/// </summary>
public class Checkliuhai : MonoBehaviour
{
    public void InitView()
    {
    }
}

/// <summary>
/// Shows or hides a panel; art tweens are not played, so a tween ends at once.
/// </summary>
public class TweenPlayer : MonoBehaviour
{
    public static void PlayTween(GameObject go, Action onFinish = null)
    {
        go.SetActive(true);
        onFinish?.Invoke();
    }

    public static void PlayTweenBack(GameObject go)
    {
        go.SetActive(false);
    }

    public void Play()
    {
        enabled = true;
    }

    public void Stop()
    {
        enabled = false;
    }
}

/// <summary>
/// A skill slot that can be swapped by dragging; m_aObject is the slot's data.
/// </summary>
public class JiaohuanComponent : MonoBehaviour
{
    public object m_aObject;
    public Action<object, bool> OnDragEvent;
    public Action<object, bool> OnEndDragEvent;
    public Action<object, bool> OnPointerEnterEvent;
    public Action<object, bool> OnPointerExitEvent;
}

/// <summary>
/// One talent of a skill.
/// </summary>
public class TalentCom : MonoBehaviour
{
    public void SetData(int nSkillSN, int nTalentSN, int nStep)
    {
    }
}

/// <summary>
/// A frame animation of sprites.
/// </summary>
public class PlaySpriteAni : MonoBehaviour
{
}

/// <summary>
/// One reward line: name and count in its Text.
/// </summary>
public class CommoneRewardItem : MonoBehaviour
{
    public void SetData(string strName, int nNum)
    {
        GetComponentInChildren<Text>(true).text = strName + " x" + nNum;
    }
}

/// <summary>
/// Stand-in for the ad service's button (ads are not rebuilt): no ad is shown, so OnSussessEvent never fires.
/// SetText fills its first three Texts.
/// </summary>
public class ADButton : MonoBehaviour
{
    public Action<bool> OnSussessEvent;

    public void SetText(int nType, string str1, string str2, string str3)
    {
        Text[] aTexts = GetComponentsInChildren<Text>(true);
        string[] aStr = { str1, str2, str3 };
        for (int i = 0; i < aTexts.Length && i < aStr.Length; i++)
            aTexts[i].text = aStr[i];
    }
}
