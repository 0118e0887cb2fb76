using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace NetEngine
{
    /// <summary>
    /// TCP connection to the game server. Connecting and reading run on a background thread; the connected,
    /// message and disconnected events are raised on the main thread by Tick.
    /// </summary>
    public class TcpSocket
    {
        public static TcpSocket Instance { get; } = new TcpSocket();

        public Action OnConnected;
        public Action<MSGProtoBuf> OnMessage;
        public Action OnDisconnected;

        private volatile TcpClient m_aClient;
        private readonly ConcurrentQueue<Action> m_aEvents = new ConcurrentQueue<Action>();

        /// <summary>
        /// Closes any earlier connection, then connects on a background thread that goes on reading frames.
        /// </summary>
        public void Connect(string strHost, int nPort)
        {
            Close();
            TcpClient aClient = new TcpClient();
            m_aClient = aClient;
            new Thread(() => Run(aClient, strHost, nPort)) { IsBackground = true, Name = "TcpSocket" }.Start();
        }

        private void Run(TcpClient aClient, string strHost, int nPort)
        {
            try
            {
                aClient.Connect(strHost, nPort);
                Post(aClient, () => Raise("connected", strHost, nPort, OnConnected));
                MSGProtoBuf aMsg;
                while ((aMsg = MsgFrame.Read(aClient.GetStream())) != null)
                {
                    MSGProtoBuf a = aMsg;
                    Post(aClient, () => OnMessage?.Invoke(a));
                }
            }
            catch (Exception e)
            {
                if (m_aClient == aClient)
                    Debug.LogError("TcpSocket " + strHost + ":" + nPort + " " + e.Message);
            }
            Post(aClient, () => Raise("closed", strHost, nPort, OnDisconnected));
        }

        /// <summary>
        /// Logs the connection event, then raises it.
        /// </summary>
        private static void Raise(string strWhat, string strHost, int nPort, Action aEvent)
        {
            Debug.Log("TcpSocket " + strWhat + " " + strHost + ":" + nPort);
            aEvent?.Invoke();
        }

        /// <summary>
        /// Queues an event of the current connection only; a closed one says nothing more.
        /// </summary>
        private void Post(TcpClient aClient, Action aEvent)
        {
            if (m_aClient == aClient)
                m_aEvents.Enqueue(aEvent);
        }

        /// <summary>
        /// Writes one frame; logs an error when not connected or when the write fails.
        /// </summary>
        public void SendMessage(int nMsgId, byte[] aData)
        {
            try
            {
                MsgFrame.Write(m_aClient?.GetStream() ?? throw new InvalidOperationException("not connected"), nMsgId, aData);
            }
            catch (Exception e)
            {
                Debug.LogError("TcpSocket send " + nMsgId + " " + e.Message);
            }
        }

        /// <summary>
        /// Raises the queued events; called by Main on the main thread each frame.
        /// </summary>
        public void Tick()
        {
            while (m_aEvents.TryDequeue(out Action aEvent))
                aEvent();
        }

        public void Close()
        {
            TcpClient aClient = m_aClient;
            m_aClient = null;
            m_aEvents.Clear();
            aClient?.Close();
        }
    }
}
