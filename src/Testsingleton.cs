using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace SocketIO
{
    /// <summary>
    /// The game's socket client over SocketIOClient. Events arrive on the transport's threads and are
    /// queued; the registered handlers run only inside UpdateSocket, which SocketListener pumps.
    /// "connect" and "disconnect" are delivered as events too. The server address is the setting
    /// GAME_SOCKET_URL (default this machine, port 3000).
    /// </summary>
    public class Testsingleton
    {
        private static Testsingleton instance;

        private SocketIOClient.SocketIO m_Socket;
        private Dictionary<string, List<Action<SocketIOEvent>>> m_Handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
        private ConcurrentQueue<SocketIOEvent> m_EventQueue = new ConcurrentQueue<SocketIOEvent>();
        private Task m_SendChain = Task.CompletedTask;
        private object m_Lock = new object();
        private bool m_isOpen;

        public static Testsingleton getInstance()
        {
            if (instance == null)
            {
                instance = new Testsingleton();
            }
            return instance;
        }

        public bool IsConnected
        {
            get { return m_Socket != null && m_Socket.Connected; }
        }

        /// <summary>
        /// True from Connect until the transport closes, so a new Connect waits for the old close.
        /// </summary>
        public bool isWebSocketConnected()
        {
            return m_isOpen;
        }

        public void Init()
        {
            m_Handlers.Clear();
        }

        /// <summary>
        /// Opens a new connection; does nothing while one is open or opening.
        /// </summary>
        public void Connect()
        {
            lock (m_Lock)
            {
                if (m_isOpen)
                {
                    return;
                }
                string url = Environment.GetEnvironmentVariable("GAME_SOCKET_URL");
                SocketIOClient.SocketIO socket = new SocketIOClient.SocketIO(string.IsNullOrEmpty(url) ? "http://127.0.0.1:3000" : url,
                    new SocketIOClient.SocketIOOptions { Reconnection = false });
                socket.OnConnected += (sender, e) => m_EventQueue.Enqueue(new SocketIOEvent("connect"));
                socket.OnDisconnected += (sender, reason) =>
                {
                    if (socket == m_Socket) m_isOpen = false;
                    m_EventQueue.Enqueue(new SocketIOEvent("disconnect"));
                };
                socket.OnError += (sender, error) => m_EventQueue.Enqueue(new SocketIOEvent("error"));
                socket.OnAny((name, response) =>
                {
                    JSONObject data = response.Count > 0 ? JSONObject.Create(response.GetValue(0).GetRawText()) : null;
                    m_EventQueue.Enqueue(new SocketIOEvent(name, data));
                });
                m_Socket = socket;
                m_isOpen = true;
                socket.ConnectAsync().ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        Debug.Log("[SocketIO] connect failed");
                        if (socket == m_Socket) m_isOpen = false;
                    }
                });
            }
        }

        public void On(string _name, Action<SocketIOEvent> _callback)
        {
            if (!m_Handlers.ContainsKey(_name))
            {
                m_Handlers[_name] = new List<Action<SocketIOEvent>>();
            }
            m_Handlers[_name].Add(_callback);
        }

        public void Emit(string _name)
        {
            Send(_name, null);
        }

        public void Emit(string _name, JSONObject _data)
        {
            Send(_name, _data);
        }

        /// <summary>
        /// Sends in call order on one chain; an emit while not connected is dropped.
        /// </summary>
        private void Send(string _name, JSONObject _data)
        {
            lock (m_Lock)
            {
                SocketIOClient.SocketIO socket = m_Socket;
                if (socket == null || !socket.Connected)
                {
                    Debug.Log("[SocketIO] not connected, dropped " + _name);
                    return;
                }
                m_SendChain = m_SendChain.ContinueWith(_ => _data == null
                    ? socket.EmitAsync(_name)
                    : socket.EmitAsync(_name, System.Text.Json.JsonDocument.Parse(_data.ToString()).RootElement)).Unwrap();
            }
        }

        /// <summary>
        /// Hands every queued event to its handlers on the calling thread.
        /// </summary>
        public void UpdateSocket()
        {
            SocketIOEvent e;
            while (m_EventQueue.TryDequeue(out e))
            {
                List<Action<SocketIOEvent>> handlers;
                if (m_Handlers.TryGetValue(e.name, out handlers))
                {
                    foreach (Action<SocketIOEvent> handler in handlers.ToArray())
                    {
                        handler(e);
                    }
                }
            }
        }

        public void SocketCloseOnApplication()
        {
            lock (m_Lock)
            {
                SocketIOClient.SocketIO socket = m_Socket;
                if (socket == null)
                {
                    return;
                }
                m_SendChain = m_SendChain.ContinueWith(_ => socket.DisconnectAsync()).Unwrap()
                    .ContinueWith(_ => { if (socket == m_Socket) m_isOpen = false; });
            }
        }
    }
}
