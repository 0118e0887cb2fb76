using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace HotFix.Tests
{
    /// <summary>Starts the Player as a user does (its own process), types a script and returns what it printed.</summary>
    public static class PlayerRun
    {
        public static string NewDataDir()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "hotfix-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            return strDir;
        }

        public static string Run(string strScript, string strDataDir = null, string strServer = null)
        {
            ProcessStartInfo aInfo = new ProcessStartInfo("dotnet", "Player.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            aInfo.Environment["HOTFIX_DATA"] = strDataDir ?? NewDataDir();
            // No run calls the address that the code names: an unset server points at a closed local port.
            aInfo.Environment["HOTFIX_SERVER"] = strServer ?? "http://127.0.0.1:9";
            using (Process aProcess = Process.Start(aInfo))
            {
                var aErr = aProcess.StandardError.ReadToEndAsync();
                var aOut = aProcess.StandardOutput.ReadToEndAsync();
                aProcess.StandardInput.Write(strScript.Replace("\r", ""));
                aProcess.StandardInput.Close();
                if (!aProcess.WaitForExit(120000))
                {
                    aProcess.Kill(true);
                    throw new TimeoutException("Player did not end: " + aOut.Result);
                }
                return aOut.Result + aErr.Result;
            }
        }

        /// <summary>
        /// Starts the game inside the test process, as the Player does: the engine and the hot-fix singletons that
        /// hold scene objects are made anew first, so each in-process start is a fresh one.
        /// </summary>
        public static void StartInProcess()
        {
            EngineLoop.Reset();
            foreach (Type aType in new[] { typeof(HotFixLogicManager), typeof(HotFixUIManager), typeof(HotFixCommandManager) })
                typeof(HotFixSingleton<>).MakeGenericType(aType).GetField("m_aInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            PlayerCommands.Start();
        }
    }
}
