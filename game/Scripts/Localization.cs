using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Texts by key from Assets/Data/Localization.json ({"key": "text"}); a missing key is its own text.
/// </summary>
public static class Localization
{
    private static Dictionary<string, string> m_mapText;

    public static string Get(string strKey)
    {
        if (m_mapText == null)
        {
            m_mapText = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(Application.dataPath, "Data", "Localization.json")));
        }
        return m_mapText.TryGetValue(strKey, out string str) ? str : strKey;
    }
}

/// <summary>
/// Named texts of the main game, from the localisation table.
/// </summary>
public static class StringData
{
    public static string dating_1 = Localization.Get("dating_1");
    public static string qq_str = Localization.Get("qq_str");
    public static string guanggao_2 = Localization.Get("guanggao_2");
    public static string guanggao_5 = Localization.Get("guanggao_5");
    public static string guanggao_8 = Localization.Get("guanggao_8");
    public static string shuijin_6 = Localization.Get("shuijin_6");
    public static string Skill_1 = Localization.Get("Skill_1");
    public static string tongguanjiangli_3 = Localization.Get("tongguanjiangli_3");
    public static string tongguanjiangli_4 = Localization.Get("tongguanjiangli_4");
    public static string jinengshenji_3 = Localization.Get("jinengshenji_3");
    public static string jinengshenji_4 = Localization.Get("jinengshenji_4");
    public static string jinengshenji_5 = Localization.Get("jinengshenji_5");
    public static string jinengshenji_6 = Localization.Get("jinengshenji_6");
    /// <summary>Names of the nine skill type tabs.</summary>
    public static string[] SkillToggleName = Enumerable.Range(0, 9).Select(i => Localization.Get("SkillToggleName_" + i)).ToArray();
}
