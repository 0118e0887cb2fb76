// Stand-in for the Unity player: puts Main on an object, runs frames at about 30 a second and takes typed commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

PlayerCommands.Start();
BlockingCollection<string> aLines = new BlockingCollection<string>();
new Thread(() =>
{
    string strLine;
    while ((strLine = Console.ReadLine()) != null)
        aLines.Add(strLine);
    aLines.CompleteAdding();
}) { IsBackground = true }.Start();
while (true)
{
    if (aLines.TryTake(out string strLine, PlayerCommands.MillisToNextFrame()))
    {
        if (!PlayerCommands.Run(strLine))
            break;
    }
    else if (aLines.IsCompleted)
    {
        EngineLoop.Quit();
        break;
    }
    else
        PlayerCommands.Frame();
}
Environment.Exit(0);

/// <summary>
/// The Player's commands: wait S, click PATH, toggle PATH, show, call METHOD ARGS, quit.
/// </summary>
public static class PlayerCommands
{
    public const float FrameTime = 1f / 30;
    private static Stopwatch m_aClock = Stopwatch.StartNew();
    private static double m_dLastFrame;

    /// <summary>Puts Main on a new object and runs the first frame (its time counts from here).</summary>
    public static void Start()
    {
        new GameObject("Main").AddComponent<Main>();
        m_dLastFrame = m_aClock.Elapsed.TotalSeconds;
        Frame();
    }

    /// <summary>One frame with the real time since the last one.</summary>
    public static void Frame()
    {
        double dNow = m_aClock.Elapsed.TotalSeconds;
        EngineLoop.Step((float)(dNow - m_dLastFrame));
        m_dLastFrame = dNow;
    }

    public static int MillisToNextFrame()
    {
        return Math.Max(0, (int)((m_dLastFrame + FrameTime - m_aClock.Elapsed.TotalSeconds) * 1000));
    }

    /// <summary>
    /// Runs one command line; false after quit (EngineLoop.Quit has run).
    /// </summary>
    public static bool Run(string strLine)
    {
        string[] aWords = strLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (aWords.Length == 0)
            return true;
        string strArg = aWords.Length > 1 ? string.Join(" ", aWords.Skip(1)) : "";
        try
        {
            switch (aWords[0])
            {
                case "wait":
                    double dEnd = m_aClock.Elapsed.TotalSeconds + double.Parse(strArg, CultureInfo.InvariantCulture);
                    while (m_aClock.Elapsed.TotalSeconds < dEnd)
                    {
                        Thread.Sleep(MillisToNextFrame());
                        Frame();
                    }
                    return true;
                case "click":
                    Button aButton = FindTarget<Button>(strArg);
                    // Invoking onClick runs its listeners directly. A real click in Unity would go
                    // through the event system and a raycast, and overlapping UI could block it;
                    // here nothing does, so FindTarget's active and interactable checks are the
                    // only gates.
                    if (aButton != null)
                        aButton.onClick.Invoke();
                    break;
                case "toggle":
                    Toggle aToggle = FindTarget<Toggle>(strArg);
                    // This sets the toggle on instead of flipping it as a Unity click would. If
                    // the toggle is already on, Unity raises no onValueChanged, so the command
                    // does nothing.
                    if (aToggle != null)
                        aToggle.isOn = true;
                    break;
                case "show":
                    GameObject aRoot = GameObject.FindGameObjectWithTag("UIRoot");
                    if (aRoot != null)
                        Show(aRoot.transform, 0);
                    break;
                case "call":
                    Call(aWords.Skip(1).ToArray());
                    break;
                case "quit":
                    EngineLoop.Quit();
                    return false;
                default:
                    Console.WriteLine("unknown command: " + aWords[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Exception aE = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Console.WriteLine("Error: " + aE.GetType().Name + ": " + aE.Message);
        }
        Frame();
        return true;
    }

    /// <summary>
    /// The active, interactable T on an object named PATH (or whose trailing path is PATH; a copy's "(Clone)" may be left out): under the UI
    /// root first, then in the scene. Prints why when there is none.
    /// </summary>
    private static T FindTarget<T>(string strPath) where T : Selectable
    {
        GameObject aRoot = GameObject.FindGameObjectWithTag("UIRoot");
        T[] aAll = aRoot == null ? new T[0] : aRoot.GetComponentsInChildren<T>(true).Where(a => IsPath(a.transform, strPath)).ToArray();
        T aFound = aAll.FirstOrDefault(a => a.gameObject.activeInHierarchy);
        if (aFound == null)
        {
            GameObject aObj = GameObject.Find(strPath);
            aFound = aObj == null ? null : aObj.GetComponent<T>();
        }
        if (aFound == null)
            Console.WriteLine((aAll.Length > 0 ? "inactive: " : "not found: ") + strPath);
        else if (!aFound.interactable)
            Console.WriteLine("not interactable: " + strPath);
        else
            return aFound;
        return null;
    }

    private static bool IsPath(Transform aTrans, string strPath)
    {
        string[] aNames = strPath.Split('/');
        for (int i = aNames.Length - 1; i >= 0; i--, aTrans = aTrans.parent)
        {
            if (aTrans == null || (aTrans.name != aNames[i] && aTrans.name != aNames[i] + "(Clone)"))
                return false;
        }
        return true;
    }

    private static void Show(Transform aTrans, int nDepth)
    {
        if (!aTrans.gameObject.activeSelf)
            return;
        StringBuilder aLine = new StringBuilder(new string(' ', nDepth * 2) + aTrans.name);
        Text aText = aTrans.GetComponent<Text>();
        if (aText != null)
            aLine.Append(" text=\"" + (aText.text ?? "").Replace("\r", "\\r").Replace("\n", "\\n") + "\"");
        Slider aSlider = aTrans.GetComponent<Slider>();
        if (aSlider != null)
            aLine.Append(" slider=" + aSlider.value.ToString("0.##", CultureInfo.InvariantCulture));
        Toggle aToggle = aTrans.GetComponent<Toggle>();
        if (aToggle != null)
            aLine.Append(aToggle.isOn ? " toggle=on" : " toggle=off");
        Button aButton = aTrans.GetComponent<Button>();
        if (aButton != null)
            aLine.Append(aButton.interactable ? " button" : " button(disabled)");
        Image aImage = aTrans.GetComponent<Image>();
        if (aImage != null && aImage.sprite != null)
            aLine.Append(" sprite=" + aImage.sprite.name);
        if (aImage != null && aImage.color.r + aImage.color.g + aImage.color.b < 3)
            aLine.Append(" color=" + aImage.color);
        LoopScrollRect aLoop = aTrans.GetComponent<LoopScrollRect>();
        if (aLoop != null)
            aLine.Append(" scroll=" + aLoop.m_nScrollIndex);
        Console.WriteLine(aLine);
        for (int i = 0; i < aTrans.childCount; i++)
            Show(aTrans.GetChild(i), nDepth + 1);
    }

    /// <summary>
    /// HotFix.U3DToHotFixHelp.METHOD with the words converted to its parameter types.
    /// </summary>
    private static void Call(string[] aWords)
    {
        MethodInfo aMethod = aWords.Length == 0 ? null : Type.GetType("HotFix.U3DToHotFixHelp, HotFix")?.GetMethod(aWords[0], BindingFlags.Public | BindingFlags.Static);
        if (aMethod == null)
        {
            Console.WriteLine("not found: " + (aWords.Length == 0 ? "" : aWords[0]));
            return;
        }
        ParameterInfo[] aParams = aMethod.GetParameters();
        if (aParams.Length != aWords.Length - 1)
        {
            Console.WriteLine("wrong arguments: " + aWords[0] + " takes " + aParams.Length);
            return;
        }
        object[] aArgs = aParams.Select((p, i) => Convert.ChangeType(aWords[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        aMethod.Invoke(null, aArgs);
    }
}
