/*
 * Runs the login scene against a GameServer started in the test and reads both the Player's output
 * and the server's console log. The first test goes through HTTP login, device-id storage, the
 * zone list and entering over TCP. The second uses a server with no zones and expects an error
 * code with login halted. The last runs in process with bUseNet off and enters without any
 * connection. Shared process state (console writer, environment, bUseNet) is restored in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace HotFix.Tests
{
    /// <summary>The login scene against the server stand-in (started here on free ports): HTTP login, zones, enter, TCP login.</summary>
    public class LoginTests
    {
        private static string StoredDeviceId(string strDataDir)
        {
            // Reads the stored device id from PlayerPrefs.json; an empty string when no id is
            // found.
            return Regex.Match(File.ReadAllText(Path.Combine(strDataDir, "PlayerPrefs.json")), "\"deviceId\":\"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public async Task LoginShowsTheZoneEntersOverTcpAndKeepsTheDeviceId()
        {
            TextWriter aOut = Console.Out;
            StringWriter aServerLog = new StringWriter();
            // Server threads write to the console while the test reads it. The synchronized
            // wrapper takes a lock on itself for each call, so locking it below keeps ToString
            // from running mid-write.
            TextWriter aSync = TextWriter.Synchronized(aServerLog);
            Console.SetOut(aSync);
            // Ports 0 let the server pick free ports, which are read back from HttpPort and
            // TcpPort.
            GameServer aServer = new GameServer(0, 0, new List<string> { "Zone-A", "Zone-B" });
            aServer.Start();
            try
            {
                string strData = PlayerRun.NewDataDir(), strServer = "http://127.0.0.1:" + aServer.HttpPort;
                // First start: an empty id is posted, the server's id is stored; the first zone shows with the enter button.
                string strOut = PlayerRun.Run("wait 3\nshow\nquit\n", strData, strServer);
                string strId = StoredDeviceId(strData);
                // The server's id is 32 lowercase hex characters.
                Assert.Matches("^[0-9a-f]{32}$", strId);
                Assert.Contains("jsonStr {\"appkey\":\"test\",\"deviceId\":\"\",\"deviceType\":\"Android\"}", strOut);
                Assert.Contains("hotfixloginui(Clone)\n      Text_Tips text=\"Zone-A\"\n      Text_EnterBtn text=\"进入游戏\" button", StartTests.Shows(strOut)[0]);

                // Second start sends the stored id and keeps it; enter connects to the selected zone's TCP port and logs in;
                // the server stops once it has answered the TCP login, closing the connection.
                Task<string> aRun = Task.Run(() => PlayerRun.Run("wait 3\nclick Text_EnterBtn\nwait 1\nshow\nwait 2\nquit\n", strData, strServer));
                // Polls every 20 ms, up to about 6 s, until the server logs the TCP login. It
                // stops early if the Player run ends first.
                for (int i = 0; i < 300 && !aRun.IsCompleted; i++)
                {
                    lock (aSync)
                    {
                        if (aServerLog.ToString().Contains("TCP login " + strId + " -> status 0"))
                            break;
                    }
                    await Task.Delay(20);
                }
                // Stopping the server closes the connection, which the Player logs as "TcpSocket
                // closed" (checked below).
                aServer.Stop();
                // Removes carriage returns so the "\n" patterns match.
                strOut = (await aRun).Replace("\r", "");
                Assert.Contains("\"deviceId\":\"" + strId + "\"", strOut);
                Assert.Equal(strId, StoredDeviceId(strData));
                Assert.Matches("TcpSocket connected 127.0.0.1:" + aServer.TcpPort + "\nOnHandleMessage 152\n", strOut);
                // Cmd_NetLogin changed the scene logic: the login window is released.
                Assert.DoesNotContain("hotfixloginui", StartTests.Shows(strOut)[0]);
                Assert.Matches("OnHandleMessage 152\n(.*\n)*TcpSocket closed 127.0.0.1:" + aServer.TcpPort, strOut);
            }
            finally
            {
                aServer.Stop();
                Console.SetOut(aOut);
            }
        }

        [Fact]
        public void ServerWithoutZonesAnswersAnotherCodeAndTheLoginStops()
        {
            GameServer aServer = new GameServer(0, 0, new List<string>());
            aServer.Start();
            try
            {
                // A null data directory gives the run a fresh one.
                string strOut = PlayerRun.Run("wait 2.5\nclick Text_EnterBtn\nquit\n", null, "http://127.0.0.1:" + aServer.HttpPort);
                Assert.Contains("Error: 链接大区服务器错误：Code： 404 Message  no zones", strOut);
                // With no zone the enter button stays inactive, so the click prints "inactive:"
                // and no socket opens.
                Assert.Contains("inactive: Text_EnterBtn", strOut);
                Assert.DoesNotContain("TcpSocket", strOut);
            }
            finally
            {
                aServer.Stop();
            }
        }

        /// <summary>In-process: bUseNet off (no setting switches it for the Player process).</summary>
        [Fact]
        public void WithoutNetTheEnterButtonShowsAtOnceAndEntersWithoutAConnection()
        {
            TextWriter aOut = Console.Out;
            StringWriter aLog = new StringWriter();
            Environment.SetEnvironmentVariable("HOTFIX_DATA", PlayerRun.NewDataDir());
            Environment.SetEnvironmentVariable("HOTFIX_SERVER", "http://127.0.0.1:9");
            // bUseNet is a static field in this process, so it is set back to true in finally.
            PublicConst.bUseNet = false;
            Console.SetOut(aLog);
            try
            {
                PlayerRun.StartInProcess();
                PlayerCommands.Run("wait 0.3");
                PlayerCommands.Run("show");
                PlayerCommands.Run("click Text_EnterBtn");
                PlayerCommands.Run("show");
            }
            finally
            {
                Console.SetOut(aOut);
                PublicConst.bUseNet = true;
                EngineLoop.Reset();
            }
            // Output is captured in aLog and checked only after the console and flags are
            // restored.
            string[] aShows = StartTests.Shows(aLog.ToString());
            Assert.Contains("Text_EnterBtn text=\"进入游戏\" button", aShows[0]);
            Assert.DoesNotContain("hotfixloginui", aShows[1]);
            // The click alone replaced the login logic with the main game logic.
            Assert.IsType<HotFixMainGameSceneLogic>(HotFixLogicManager.Instance.m_aCurSceneLogic);
            Assert.DoesNotContain("TcpSocket", aLog.ToString());
        }
    }
}
