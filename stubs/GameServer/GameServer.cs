// Stand-in for the game's login web server and TCP game server (on loopback): HTTP login, zone list and zone
// select, and the TCP login with ReqPlayerLogin_C2S / ResPlayerLogin_S2C in NetEngine's frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Google.Protobuf;
using HotFix;
using LitJson;
using NetEngine;
using Proto.HotFix;

public class GameServer
{
    /// <summary>The only app key it knows (the one the client sends).</summary>
    public const string AppKey = "test";

    public int HttpPort { get; private set; }
    public int TcpPort { get; private set; }

    private readonly List<string> m_ltZones;
    private readonly ConcurrentDictionary<string, bool> m_mapDeviceIds = new ConcurrentDictionary<string, bool>();
    private readonly ConcurrentDictionary<TcpClient, bool> m_mapClients = new ConcurrentDictionary<TcpClient, bool>();
    private HttpListener m_aHttp;
    private TcpListener m_aTcp;

    /// <summary>Port 0 takes a free port; the zones are the zone groups 1..n in this order.</summary>
    public GameServer(int nHttpPort, int nTcpPort, List<string> ltZones)
    {
        HttpPort = nHttpPort;
        TcpPort = nTcpPort;
        m_ltZones = ltZones;
    }

    public void Start()
    {
        m_aTcp = new TcpListener(IPAddress.Loopback, TcpPort);
        m_aTcp.Start();
        TcpPort = ((IPEndPoint)m_aTcp.LocalEndpoint).Port;
        if (HttpPort == 0)
        {
            TcpListener aFree = new TcpListener(IPAddress.Loopback, 0);
            aFree.Start();
            HttpPort = ((IPEndPoint)aFree.LocalEndpoint).Port;
            aFree.Stop();
        }
        m_aHttp = new HttpListener();
        m_aHttp.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
        m_aHttp.Prefixes.Add("http://localhost:" + HttpPort + "/");
        m_aHttp.Start();
        Run(ServeHttp);
        Run(AcceptTcp);
    }

    /// <summary>Stops both listeners and closes every game connection.</summary>
    public void Stop()
    {
        m_aHttp?.Close();
        m_aTcp?.Stop();
        foreach (TcpClient aClient in m_mapClients.Keys)
            aClient.Close();
    }

    private static void Run(ThreadStart aLoop)
    {
        new Thread(aLoop) { IsBackground = true }.Start();
    }

    private void ServeHttp()
    {
        HttpListener aHttp = m_aHttp;
        while (true)
        {
            HttpListenerContext aCtx;
            try
            {
                aCtx = aHttp.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string strPath = aCtx.Request.Url.AbsolutePath, strReply;
            try
            {
                strReply = Answer(strPath, new StreamReader(aCtx.Request.InputStream).ReadToEnd());
                aCtx.Response.StatusCode = strReply == null ? 404 : 200;
            }
            catch (Exception e)
            {
                strReply = e.Message;
                aCtx.Response.StatusCode = 400;
            }
            Console.WriteLine("POST " + strPath + " -> " + aCtx.Response.StatusCode + " " + strReply);
            byte[] aBytes = System.Text.Encoding.UTF8.GetBytes(strReply ?? "");
            aCtx.Response.ContentType = "application/json";
            aCtx.Response.OutputStream.Write(aBytes);
            aCtx.Response.Close();
        }
    }

    /// <summary>The JSON reply to a POST body on a path; null for an unknown path.</summary>
    private string Answer(string strPath, string strBody)
    {
        if (strPath != "/user_login/login" && strPath != "/zone/zonegroup" && strPath != "/zone/selectzone")
            return null;
        JsonData j = JsonMapper.ToObject(strBody);
        if (!j.IsObject || !j.ContainsKey("appkey") || j["appkey"].ToString() != AppKey)
            return Reply(401, null, "unknown app key");
        switch (strPath)
        {
            case "/user_login/login":
                string strId = j.ContainsKey("deviceId") && j["deviceId"] != null ? j["deviceId"].ToString() : "";
                if (strId == "")
                    strId = Guid.NewGuid().ToString("N");
                m_mapDeviceIds[strId] = true;
                return Reply(200, new { deviceId = strId });
            case "/zone/zonegroup":
                if (m_ltZones.Count == 0)
                    return Reply(404, null, "no zones");
                return Reply(200, m_ltZones.Select((s, i) => new { zoneGroupId = i + 1, zoneName = s, status = 1 }).ToList());
            default:
                int nZone = j.ContainsKey("zoneGroupId") && j["zoneGroupId"] != null && j["zoneGroupId"].IsInt ? (int)j["zoneGroupId"] : 0;
                if (nZone < 1 || nZone > m_ltZones.Count)
                    return Reply(404, null, "unknown zone " + (j.ContainsKey("zoneGroupId") ? j["zoneGroupId"]?.ToJson() : ""));
                IPEndPoint aEnd = (IPEndPoint)m_aTcp.LocalEndpoint;
                return Reply(200, new { ip = aEnd.Address.ToString(), port = aEnd.Port });
        }
    }

    private static string Reply(int nCode, object aData, string strMessage = null)
    {
        return strMessage == null ? JsonMapper.ToJson(new { code = nCode, data = aData }) : JsonMapper.ToJson(new { code = nCode, message = strMessage });
    }

    private void AcceptTcp()
    {
        TcpListener aTcp = m_aTcp;
        while (true)
        {
            TcpClient aClient;
            try
            {
                aClient = aTcp.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            m_mapClients[aClient] = true;
            Run(() => ServeTcp(aClient));
        }
    }

    /// <summary>Answers each login request: status 0 for a device id its HTTP login gave out, else 1.</summary>
    private void ServeTcp(TcpClient aClient)
    {
        try
        {
            NetworkStream aStream = aClient.GetStream();
            MSGProtoBuf aMsg;
            while ((aMsg = MsgFrame.Read(aStream)) != null)
            {
                if (aMsg.MsgId != (int)HotFixEnumProto.ReqPlayerLogin)
                    continue;
                string strOpenId = ReqPlayerLogin_C2S.Parser.ParseFrom(aMsg.Bytes).OpenId;
                ResPlayerLogin_S2C aRes = new ResPlayerLogin_S2C { Status = m_mapDeviceIds.ContainsKey(strOpenId) ? 0 : 1 };
                Console.WriteLine("TCP login " + strOpenId + " -> status " + aRes.Status);
                MsgFrame.Write(aStream, (int)HotFixEnumProto.ResPlayerLogin, aRes.ToByteArray());
            }
        }
        catch (Exception)
        {
        }
        m_mapClients.TryRemove(aClient, out _);
        aClient.Close();
    }
}
