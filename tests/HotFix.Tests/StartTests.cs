using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace HotFix.Tests
{
    /// <summary>The start (loading screen, login scene, login window) and the host's calls into the hot-fix layer.</summary>
    public class StartTests
    {
        /// <summary>The output of each `show`, in order.</summary>
        internal static string[] Shows(string strOut)
        {
            return Regex.Matches(strOut.Replace("\r", ""), "^UIRoot\n(  .*\n)*", RegexOptions.Multiline).Select(m => m.Value).ToArray();
        }

        private static float Slider(string strShow)
        {
            return float.Parse(Regex.Match(strShow, @"Slider slider=([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static void AssertTipFromTable(string strShow)
        {
            string strTip = Regex.Match(strShow, "\n      Text text=\"([^\"]+)\"").Groups[1].Value;
            Assert.NotEqual("", strTip);
            Assert.Contains("\"" + strTip + "\"", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/Data/Tips.json")));
        }

        [Fact]
        public void StartShowsLoadingThenTheLoginWindowAndGoesOnWithoutAServer()
        {
            string strOut = PlayerRun.Run("show\nwait 0.3\nshow\nwait 0.7\nshow\ncall Test\nclick Text_EnterBtn\nquit\n");
            string[] aShows = Shows(strOut);
            Assert.Equal(3, aShows.Length);

            // At once: the loading screen on the loading layer with a tip from the table; no login window yet.
            Assert.Contains("  LoadingParent\n    Loading(Clone)", aShows[0]);
            AssertTipFromTable(aShows[0]);
            Assert.DoesNotContain("hotfixloginui", aShows[0]);
            Assert.Contains("OnSceneLoaded Login", strOut);

            // 0.3 s after the scene's init: the login window on the menu layer, the loading screen still up, its bar filling.
            Assert.Contains("  MenuParent\n    hotfixloginui(Clone)\n      Text_Tips", aShows[1]);
            Assert.Contains("Loading(Clone)", aShows[1]);
            Assert.True(Slider(aShows[0]) < Slider(aShows[1]));

            // Past 0.5 s: loading closed; the enter button stays hidden (no zone selected), its click says so.
            Assert.DoesNotContain("Loading(Clone)", aShows[2]);
            Assert.Contains("hotfixloginui(Clone)", aShows[2]);
            Assert.DoesNotContain("Text_EnterBtn", aShows[2]);

            // No server: the failed login request is logged and the program goes on.
            Assert.Matches("OnRequestErrorCallBack .*127.0.0.1:9", strOut);
            Assert.Contains("Test!!!!!!!!!!!!!!!!! \ninactive: Text_EnterBtn", strOut.Replace("\r", ""));
        }

        [Fact]
        public void HostReopensLoadingReentersLoginAndIgnoresOtherScenes()
        {
            string strOut = PlayerRun.Run("wait 1\ncall OnOpenLoading true\nshow\nwait 0.3\nshow\nwait 1\nshow\ncall OnOpenLoading false\n" +
                "call OnSceneLoaded Fight\nshow\ncall ChangeToSceneByType 2\nshow\nwait 0.8\nshow\nquit\n");
            string[] aShows = Shows(strOut);
            Assert.Equal(6, aShows.Length);

            // OnOpenLoading true: a tip from the table, the bar from 0 (one frame later), filling over one second.
            AssertTipFromTable(aShows[0]);
            Assert.InRange(Slider(aShows[0]), 0f, 0.15f);
            Assert.InRange(Slider(aShows[1]), 0.2f, 0.9f);
            Assert.Equal(1f, Slider(aShows[2]));

            // OnOpenLoading false closes it; OnSceneLoaded Fight leaves the login logic as it was (one init, one window).
            Assert.DoesNotContain("Loading(Clone)", aShows[3]);
            Assert.Single(Regex.Matches(aShows[3], "hotfixloginui"));
            Assert.Contains("OnSceneLoaded Fight", strOut);

            // ChangeToSceneByType 2: the login logic is left (window released) and entered again.
            Assert.DoesNotContain("hotfixloginui", aShows[4]);
            Assert.Contains("Loading(Clone)", aShows[4]);
            Assert.Contains("hotfixloginui(Clone)", aShows[5]);
            Assert.DoesNotContain("Loading(Clone)", aShows[5]);
            Assert.Equal(2, Regex.Matches(strOut, "OnSceneLoaded Login").Count);
            Assert.Equal(2, Regex.Matches(strOut, "jsonStr ").Count);
        }
    }
}
