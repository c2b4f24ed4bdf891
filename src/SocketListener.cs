/*
 * Connects a Socket.IO connection to the game. It registers one handler per server event name, and
 * each handler reads fields from the event's JSON, then updates PlayerInfo or forwards the data to
 * a scene manager, usually only when the current scene matches. Socket pumping depends on the
 * pause state: Update calls UpdateSocket while the app runs, and a background thread calls it
 * while the app is paused, both under one shared lock that also guards a 5-second IntervalCheck
 * ping. Hit and death events are queued and applied one per frame in Update. Host succession,
 * room-list sync and the version check before an auto-join are also handled here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Threading;

public class SocketListener : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; getInstance returns null until then, and a later Awake on another instance
    /// replaces it.
    /// </summary>
    private static SocketListener instance;

    /// <summary>
    /// Set to true only in Start, right after the socket is first initialised.
    /// </summary>
    public bool m_isEmitComplete;

    /// <summary>
    /// Handlers enqueue short status strings here, such as "Join Room"; the connect and disconnect
    /// entries use "@" to separate a label from a state.
    /// </summary>
    private Queue<string> m_JNICallQueue;


    /// <summary>
    /// Pumps the socket about every 17 ms, but only while m_isAppPaused is true; Update handles the
    /// unpaused case.
    /// </summary>
    private Thread m_Thread_UpdateSocket;
    /// <summary>
    /// Loop flag for m_Thread_UpdateSocket; OnApplicationQuit clears it, so the loop ends at its
    /// next check.
    /// </summary>
    private bool m_isThread_UpdateSocketRun;

    /// <summary>
    /// Emits IntervalCheck every 5 seconds while the player is in a created room and the socket is
    /// connected.
    /// </summary>
    private Thread m_Thread;
    /// <summary>
    /// Loop flag for m_Thread; OnApplicationQuit clears it.
    /// </summary>
    private bool m_isThreadRun;
    /// <summary>
    /// Reused buffer for the host's ResponseRefresh payload; it is reset before each fill because
    /// AddProperty only appends.
    /// </summary>
    private RoomInfoListEmitOnly templist;
    /// <summary>
    /// Shared by both background threads and Update's pump, so a socket pump and an interval ping
    /// never run at the same time.
    /// </summary>
    private UnityEngine.Object m_IntervalLock;
    /// <summary>
    /// Seconds summed from Time.deltaTime for the frame-driven IntervalCheck used while
    /// m_isCreateRoom is false; it resets to 0 each time it reaches 5.
    /// </summary>
    private float m_IntervalElapsedTime;

    /// <summary>
    /// Read from Application.version in Awake and parsed by VersionCheck as the local version.
    /// </summary>
    private string m_AppVersion;
    /// <summary>
    /// Last version string received in VersionCheck; it is also copied to
    /// PlayerInfo.m_LatestAppVersion.
    /// </summary>
    private string m_ServerVersion;

    /// <summary>
    /// Written by OnApplicationPause. It decides whether Update or UpdateSocketThread pumps the
    /// socket, and it makes several movement handlers drop updates.
    /// </summary>
    public bool m_isAppPaused;

    /// <summary>
    /// Socket ids queued by BotHit; Update drains one per frame in GameScene.
    /// </summary>
    private Queue<string> m_BotDieQueue;
    /// <summary>
    /// Attacker and victim pairs queued by DieToGame; Update drains one per frame in GameScene.
    /// </summary>
    private Queue<EnemyDieQueue> m_EnemyDieQueue;

    private int threadtime;
    public static int fuckfuck;

    /// <summary>
    /// Returns the instance assigned in Awake, or null if no Awake has run yet.
    /// </summary>
    public static SocketListener getInstance()
    {
        return instance;
    }

    /// <summary>
    /// Creates the queues and the lock before starting either thread, because both thread loops
    /// lock m_IntervalLock and locking a null reference throws ArgumentNullException.
    /// DontDestroyOnLoad keeps this listener and its threads alive through the scene changes that
    /// the handlers trigger.
    /// </summary>
    void Awake()
    {
        m_BotDieQueue = new Queue<string>();
        m_EnemyDieQueue = new Queue<EnemyDieQueue>();

        instance = this;
        m_IntervalElapsedTime = 0;

        m_JNICallQueue = new Queue<string>();

        m_IntervalLock = new UnityEngine.Object();

        m_Thread_UpdateSocket = new Thread(UpdateSocketThread);
        m_isThread_UpdateSocketRun = true;
        m_Thread_UpdateSocket.Start();

        m_Thread = new Thread(IntervalThread);
        m_isThreadRun = true;
        m_Thread.Start();

        DontDestroyOnLoad(this);
        templist = new RoomInfoListEmitOnly();
        m_AppVersion = Application.version;
    }

    /// <summary>
    /// Every 5 seconds, and only when a room has been created and the socket is connected, emits
    /// IntervalCheck under the shared lock, so the emit never overlaps a socket pump. The loop does
    /// not depend on frames, so it keeps pinging even when Update is not running.
    /// </summary>
    void IntervalThread()
    {
        while(m_isThreadRun)
        {
            // The sleep comes before the check, so the first ping happens about 5 seconds after
            // Awake.
            Thread.Sleep(5000);

            lock (m_IntervalLock)
            {
                if (PlayerInfo.getInstance().m_isCreateRoom && SocketIO.Testsingleton.getInstance().IsConnected)
                {
                    SocketIO.Testsingleton.getInstance().Emit("IntervalCheck");

                }
            } // end lock
        }
    }

    /// <summary>
    /// Mirrors Update's pump: it runs UpdateSocket roughly every 17 ms (about 60 times a second),
    /// but only while paused, so exactly one side pumps in each pause state.
    /// </summary>
    void UpdateSocketThread()
    {
        while(m_isThread_UpdateSocketRun)
        {
            Thread.Sleep(17);

            lock (m_IntervalLock)
            {
                if (m_isAppPaused)
                {
                    if (SocketIO.Testsingleton.getInstance().IsConnected)
                    {
                        SocketIO.Testsingleton.getInstance().UpdateSocket();
                    }
                } 

            }

        }
    }

    // Use this for initialization
    void Start()
    {

        // Initialises the socket and registers the handlers only when it is not already connected,
        // so a connected socket is not initialised twice and its handlers are not registered a
        // second time.
        if (!SocketIO.Testsingleton.getInstance().IsConnected)
        {
            SocketIO.Testsingleton.getInstance().Init();
            m_isEmitComplete = true;
            InitSocketCallbackFunctions();
        }

        // AutoJoin runs on every Start and again on each resume through OnApplicationPause.
        StartCoroutine(AutoJoin());

    }



    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {

            JNICallMethod();
        }

        // While the app runs, the frame loop pumps the socket; the lock keeps this pump from
        // overlapping IntervalThread's emit or a pump still running in UpdateSocketThread.
        lock (m_IntervalLock)
        {
            if (!m_isAppPaused)
            {
                if (SocketIO.Testsingleton.getInstance().IsConnected)
                {
                    SocketIO.Testsingleton.getInstance().UpdateSocket();
                }
            }
        }

        // IntervalThread sends nothing while m_isCreateRoom is false, so frame time drives the
        // ping instead. Example at 60 fps: deltaTime is about 0.0167 s, so the ping fires about
        // every 300 frames. The counter resets even when the ping is skipped in TitleScene or
        // while disconnected.
        if (!PlayerInfo.getInstance().m_isCreateRoom)
        {
            m_IntervalElapsedTime += Time.deltaTime;

            if(m_IntervalElapsedTime >= 5)
            {
                if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("TitleScene") != 0)
                {
                    if (SocketIO.Testsingleton.getInstance().IsConnected)
                    {
                        SocketIO.Testsingleton.getInstance().Emit("IntervalCheck");

                    }
                } 

                m_IntervalElapsedTime = 0;
            }
        }

        // At most one queued bot death and one queued player death are applied per frame, and only
        // in GameScene; entries queued in other scenes wait until GameScene is current.
        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            if (m_BotDieQueue.Count > 0)
            {
                CustomCharacterController.getInstance().GetBotDie(m_BotDieQueue.Dequeue());
            }

            if(m_EnemyDieQueue.Count > 0)
            {
                EnemyDieQueue temp = m_EnemyDieQueue.Dequeue();

               CustomCharacterController.getInstance().DieCheck(temp.attacker, temp.hurter);
            }
        }
    }

    void JNICallMethod()
    {
    }

    /// <summary>
    /// Maps each server event name to its handler, and the names must match what the server emits:
    /// for example, "rMsg" goes to EnemyMove and "QuickRoom" goes to ReceiveRoomID. Start calls
    /// this once, right after initialising the socket.
    /// </summary>
    public void InitSocketCallbackFunctions()
    {
        SocketIO.Testsingleton.getInstance().On("connect", Connect);
        SocketIO.Testsingleton.getInstance().On("disconnect", Disconnect);
        SocketIO.Testsingleton.getInstance().On("error", SocketError);
        SocketIO.Testsingleton.getInstance().On("QuickRoom", ReceiveRoomID);
        SocketIO.Testsingleton.getInstance().On("JoinRoom", JoinRoomID);
        SocketIO.Testsingleton.getInstance().On("ResponseRefresh", ResponseRefresh);
        SocketIO.Testsingleton.getInstance().On("RequestRefresh", RequestRefresh);
        SocketIO.Testsingleton.getInstance().On("LeaveUsers", LeaveUsers);
        SocketIO.Testsingleton.getInstance().On("HostChangeRequest", HostChangeRequest);
        SocketIO.Testsingleton.getInstance().On("ReceiveMsg", ReceiveMsg);
        SocketIO.Testsingleton.getInstance().On("StageChoice", StageChoice);
        SocketIO.Testsingleton.getInstance().On("rMsg", EnemyMove);
        SocketIO.Testsingleton.getInstance().On("RefitPos", RefitPos);
        SocketIO.Testsingleton.getInstance().On("RefitOthersPos", RefitOthersPos);
        SocketIO.Testsingleton.getInstance().On("RefitPosChangeAngle", RefitPosChangeAngle);
        SocketIO.Testsingleton.getInstance().On("ReadyForGame", ReadyForGame);
        SocketIO.Testsingleton.getInstance().On("BotInfo", BotInfo);
        SocketIO.Testsingleton.getInstance().On("BotMoveComplete", BotMoveComplete);
        SocketIO.Testsingleton.getInstance().On("Attack", AttackMotion);
        SocketIO.Testsingleton.getInstance().On("Defend", DefendMotion);
        SocketIO.Testsingleton.getInstance().On("BotHit", BotHit);
        SocketIO.Testsingleton.getInstance().On("EnemyHit", EnemyHit);
        SocketIO.Testsingleton.getInstance().On("GuardToAttack", GuardToAttack);
        SocketIO.Testsingleton.getInstance().On("Reflect", ReflectMotion);
        SocketIO.Testsingleton.getInstance().On("DieToGame", DieToGame);
        SocketIO.Testsingleton.getInstance().On("StayZonePercent", StayZonePercent);
        SocketIO.Testsingleton.getInstance().On("ChoiceTagger", ChoiceTagger);
        SocketIO.Testsingleton.getInstance().On("Hide", Hide);
        SocketIO.Testsingleton.getInstance().On("Awaken", Awaken);
        SocketIO.Testsingleton.getInstance().On("Awakening", Awakening);
        SocketIO.Testsingleton.getInstance().On("AgainGame", AgainGame);
        SocketIO.Testsingleton.getInstance().On("MakeRoom", MakeRoomID);
        SocketIO.Testsingleton.getInstance().On("MakeToJoinRoom", MakeToJoinRoomID);
        SocketIO.Testsingleton.getInstance().On("HostChange", HostChange);
        SocketIO.Testsingleton.getInstance().On("ErrortoJoin", ErrortoJoin);
        SocketIO.Testsingleton.getInstance().On("FailtoJoin", FailtoJoin);

        SocketIO.Testsingleton.getInstance().On("DisconnectUser", DisconnectUser);
        SocketIO.Testsingleton.getInstance().On("VersionCheck", VersionCheck);
        SocketIO.Testsingleton.getInstance().On("Notification", Notification);
        SocketIO.Testsingleton.getInstance().On("NoHost", NoHost);

    }

    /// <summary>
    /// Closes the socket, clears player data and returns to TitleScene; the payload is not read.
    /// </summary>
    public void NoHost(SocketIO.SocketIOEvent e)
    {
        SocketIO.Testsingleton.getInstance().SocketCloseOnApplication();
        PlayerInfo.getInstance().ResetData();

        CustomSceneManager.getInstance().ChangeScene("TitleScene");
    }

    /// <summary>
    /// Ignores events with no name or data; otherwise it passes the "msg" string to RefreshManager.
    /// </summary>
    public void Notification(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }
        Debug.Log("[SocketIO] Notification received: " + e.name + " " + e.data);

        string msg = e.data.GetField("msg").str;
        RefreshManager.getInstance().RefreshNotification(msg);
    }

    /// <summary>
    /// Compares versions part by part. For example, server "1.10" is newer than app "1.1.9", so an
    /// update is required.
    /// </summary>
    public void VersionCheck(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }
        Debug.Log("[SocketIO] VersionCheck received: " + e.name + " " + e.data);


        // The server's "version" string is stored before parsing, so m_ServerVersion is updated
        // even if the parse below throws.
        string serverVersion = e.data.GetField("version").str;
        m_ServerVersion = serverVersion;
        // The parse throws if a part of the version has anything but digits.
        System.Version latestVersion = new System.Version(serverVersion);

        // System.Version also needs two to four dot-separated parts, so a single number such as
        // "3" throws as well. Both parses run before PlayerInfo is updated, so a throw leaves
        // PlayerInfo unchanged and SetComplete is never called.
        System.Version nowVersion = new System.Version(m_AppVersion);

        PlayerInfo.getInstance().m_NowAppVersion = m_AppVersion;
        PlayerInfo.getInstance().m_LatestAppVersion = m_ServerVersion;

        // Equal or lower server versions count as current. SetComplete picks which waiting-canvas
        // callback runs (see JoinToRoomAutoLaunch).
        if (latestVersion > nowVersion)
        {
            Debug.Log("Need Update");
            RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetComplete(false);

        }
        else
        {
            Debug.Log("Current Now Version");
            RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetComplete(true);
        }
    }

    /// <summary>
    /// Only refreshes the disconnect UI; the payload is just logged.
    /// </summary>
    public void DisconnectUser(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] DisconnectUser received: " + e.name + " " + e.data);
        RefreshManager.getInstance().DisconnectUIRefresh();
    }

    /// <summary>
    /// Shows a localized popup (Korean when the system language is Korean, English otherwise),
    /// closes the socket, then starts ReconnectFromErrorToJoin to reconnect after the close has
    /// finished.
    /// </summary>
    public void ErrortoJoin(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] ErrortoJoin received: " + e.name + " " + e.data);
        if (Application.systemLanguage.ToString() == "Korean")
        {
            RefreshManager.getInstance().JoinRoomErrorPopupRefresh("접속에 실패했습니다.\r\n다시 접속을 시도해 주세요");
        }
        else
        {
            RefreshManager.getInstance().JoinRoomErrorPopupRefresh("Connection failed.\r\nPlease try again.");
        }
        SocketIO.Testsingleton.getInstance().SocketCloseOnApplication();
        StartCoroutine(ReconnectFromErrorToJoin());
    }

    /// <summary>
    /// Polls every 0.1 s until both the WebSocket and the Socket.IO layer report disconnected, then
    /// calls Connect once and ends. If either layer keeps reporting connected, polling continues.
    /// </summary>
    IEnumerator ReconnectFromErrorToJoin()
    {
        while(true)
        {
            if (!SocketIO.Testsingleton.getInstance().isWebSocketConnected() && !SocketIO.Testsingleton.getInstance().IsConnected)
            {
                SocketIO.Testsingleton.getInstance().Connect();
                break;
            }

            yield return new WaitForSeconds(0.1f);
        }
        yield return null;

    }

    /// <summary>
    /// Unlike ErrortoJoin, this calls Connect directly, without closing first or waiting.
    /// </summary>
    public void FailtoJoin(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] FailtoJoin received: " + e.name + " " + e.data);
        if (Application.systemLanguage.ToString() == "Korean")
        {
            RefreshManager.getInstance().JoinRoomErrorPopupRefresh("사람이 다 찼거나 없는 방입니다.");
        }
        else
        {
            RefreshManager.getInstance().JoinRoomErrorPopupRefresh("It's a room full of people or not.");
        }
        SocketIO.Testsingleton.getInstance().Connect();

    }

    /// <summary>
    /// Json.NET serialises this as an object with one "id" field, used as the payload of the
    /// HostChange emit.
    /// </summary>
    private class HostChangeEmit
    {
        public string id;
    }

    /// <summary>
    /// If the announced id is the host this client knows and this client is not host, it picks the
    /// player after that host in m_RoomInfoList as the new host. This needs at least two entries;
    /// otherwise nothing changes.
    /// </summary>
    public void HostChange(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }
        Debug.Log("[SocketIO] HostChange received: " + e.name + " " + e.data);

        string hostChangeID = e.data.GetField("id").str;

        if (hostChangeID.CompareTo(PlayerInfo.getInstance().m_HostID) == 0 && !PlayerInfo.getInstance().m_isHost)
        {
            if (PlayerInfo.getInstance().m_RoomInfoList.Count >= 2)
            {
                // The index stays 0 if the old host is not in the list, so the first entry becomes
                // host. Example: with list [A, B, C] and host C at index 2, index becomes 3, which
                // wraps to 0, so A becomes host.
                int index = 0;

                for (int i = 0; i < PlayerInfo.getInstance().m_RoomInfoList.Count; ++i)
                {
                    if (PlayerInfo.getInstance().m_RoomInfoList[i].m_RoomSocketID.CompareTo(PlayerInfo.getInstance().m_HostID) == 0)
                    {
                        index = i + 1;

                        if (index >= PlayerInfo.getInstance().m_RoomInfoList.Count)
                        {
                            index = 0;
                        }
                        break;
                    }
                }

                Debug.Log("changeindex : " + index);
                PlayerInfo.getInstance().m_HostID = PlayerInfo.getInstance().m_RoomInfoList[index].m_RoomSocketID;
                Debug.Log("PlayerInfo.getInstance().m_HostID : " + PlayerInfo.getInstance().m_HostID);

                if (PlayerInfo.getInstance().m_RoomInfoList[index].m_RoomSocketID.CompareTo(PlayerInfo.getInstance().m_RoomSocketID) == 0)
                {
                    Debug.Log("I am HOST");

                    // A paused successor passes hosting straight on: it emits HostChange with its
                    // own id and clears m_isHost.
                    if (m_isAppPaused)
                    {
                        HostChangeEmit hostChangeEmit = new HostChangeEmit();
                        hostChangeEmit.id = PlayerInfo.getInstance().m_RoomSocketID;

                        string hostChangeJSONData = JsonConvert.SerializeObject(hostChangeEmit);

                        JSONObject hostChangeJson = JSONObject.Create(hostChangeJSONData);

                        SocketIO.Testsingleton.getInstance().Emit("HostChange", hostChangeJson);

                        PlayerInfo.getInstance().m_isHost = false;
                    }
                    else
                    {
                        PlayerInfo.getInstance().m_isHost = true;
                    }
                     


                }
                else
                {
                    PlayerInfo.getInstance().m_isHost = false;
                }

            }
        }
    }


    /// <summary>
    /// Marks the room as created by this client and this client as host, stores its socket id from
    /// "id", adds itself as the first room entry, flags the invite button for refresh and opens
    /// LobbyScene. Unlike ReceiveRoomID, it does not set m_HostID.
    /// </summary>
    public void MakeRoomID(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }

        PlayerInfo.getInstance().m_isCreateRoom = true;
        PlayerInfo.getInstance().m_isHost = true;
        PlayerInfo.getInstance().m_RoomSocketID = e.data.GetField("id").str;

        // addroominfo
        PlayerInfo.getInstance().AddRoomInfo(PlayerInfo.getInstance().m_RoomSocketID, PlayerInfo.getInstance().m_NickName, PlayerInfo.getInstance().m_ProfileIcon);

        RefreshManager.getInstance().m_LobbyAction.m_InviteButtonRefresh = true;

        CustomSceneManager.getInstance().ChangeScene("LobbyScene");

    }

    /// <summary>
    /// Shape of the ResponseRefresh payload. Json.NET writes the public fields under exactly these
    /// names, which RequestRefresh reads back on guests. The three lists are parallel: index i in
    /// each list describes the same player.
    /// </summary>
    private class RoomInfoListEmitOnly
    {
        public string ID;
        public List<string> SocketIDList;
        public List<string> UserIDList;
        public List<string> UserIconList;

        public RoomInfoListEmitOnly()
        {
            ID = string.Empty;
            SocketIDList = new List<string>();
            UserIDList = new List<string>();
            UserIconList = new List<string>();
        }

        public void Reset()
        {
            ID = string.Empty;
            SocketIDList.Clear();
            UserIDList.Clear();
            UserIconList.Clear();
        }

        /// <summary>
        /// Appends instead of replacing, so calling it twice without Reset would list every player
        /// twice. ID is taken from this client's own room socket id.
        /// </summary>
        public void AddProperty(List<RoomInfo> _list)
        {
            ID = PlayerInfo.getInstance().m_RoomSocketID;

            for (int i = 0; i < _list.Count; ++i)
            {
                SocketIDList.Add(_list[i].m_RoomSocketID);
                UserIDList.Add(_list[i].m_UserName);
                UserIconList.Add(_list[i].m_Icon);
            }
        }
       
    }

    /// <summary>
    /// Payload for MakeToJoinRoom and RemakeRoom: the nickname, the profile icon and the room's
    /// unique secret from m_CreateRoomUniqueID.
    /// </summary>
    private class RoomID
    {
        public string players;
        public string icon;
        public string secret;
    }

    /// <summary>
    /// A host records the newcomer; a guest takes the room id, sets m_isCreateRoom and goes to
    /// LobbyScene. Both paths then queue "Join Room".
    /// </summary>
    public void MakeToJoinRoomID(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }

        Debug.Log("[SocketIO] MakeToJoinRoomID received: " + e.name + " " + e.data);

        if (PlayerInfo.getInstance().m_isHost)
            JoinRoomID_Host(e);
        else
        {
            JoinRoomID_Guest_Friend(e);
        }
        m_JNICallQueue.Enqueue("Join Room");

    }

    /// <summary>
    /// Tells GameManager which user asked to play again; the event is ignored outside GameScene.
    /// </summary>
    public void AgainGame(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }
        Debug.Log("[SocketIO] AgainGame received: " + e.name + " " + e.data);

        string againUser = e.data.GetField("id").str;

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            GameManager.getInstance().SetRestartGameReady(againUser);
        }
    }


    /// <summary>
    /// Marks the user in "id" as hidden; the event is ignored outside GameScene.
    /// </summary>
    public void Hide(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }

        Debug.Log("[SocketIO] Hide received: " + e.name + " " + e.data);

        string hider = e.data.GetField("id").str;

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            CustomCharacterController.getInstance().SetHideUser(hider);
        }
    }

    /// <summary>
    /// Finds the enemy whose m_SocketRoomID equals "id" by scanning m_Enemy and skipping null
    /// slots, then triggers its awaken state on the first match. Awakening, RefitPosChangeAngle,
    /// AttackMotion, DefendMotion, EnemyMove and RefitPos use the same lookup; an id with no match
    /// does nothing.
    /// </summary>
    public void Awaken(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }

        Debug.Log("[SocketIO] Awaken received: " + e.name + " " + e.data);

        string strid = e.data.GetField("id").str;

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            for (int i = 0; i < CustomCharacterController.getInstance().m_Enemy.Length; ++i)
            {
                if (CustomCharacterController.getInstance().m_Enemy[i] != null)
                {
                    if (CustomCharacterController.getInstance().m_Enemy[i].m_SocketRoomID.CompareTo(strid) == 0)
                    {
                        CustomCharacterController.getInstance().m_Enemy[i].GetisAwaken();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same lookup as Awaken and calls GetisAwakening on the matched enemy.
    /// </summary>
    public void Awakening(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }

        Debug.Log("[SocketIO] Awakening received: " + e.name + " " + e.data);

        string strid = e.data.GetField("id").str;

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            for (int i = 0; i < CustomCharacterController.getInstance().m_Enemy.Length; ++i)
            {
                if (CustomCharacterController.getInstance().m_Enemy[i] != null)
                {
                    if (CustomCharacterController.getInstance().m_Enemy[i].m_SocketRoomID.CompareTo(strid) == 0)
                    {
                        CustomCharacterController.getInstance().m_Enemy[i].GetisAwakening();
                        break;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Passes the tagger id to GameManager in any scene, unlike most handlers here.
    /// </summary>
    public void ChoiceTagger(SocketIO.SocketIOEvent e)
    {
        if(e.name == null)
        {
            return;
        }

        if(e.data == null)
        {
            return;
        }

        Debug.Log("[SocketIO] ChoiceTagger received: " + e.name + " " + e.data);

        string taggerID = e.data.GetField("id").str;
        GameManager.getInstance().SetTaggerCatchID(taggerID);
    }

    /// <summary>
    /// "guage" is a JSON number truncated toward zero, so 37.9 becomes 37. The value is applied to
    /// the stay-zone board only in GameScene.
    /// </summary>
    public void StayZonePercent(SocketIO.SocketIOEvent e)
    {
        if(e.name == null)
        {
            return;
        }

        if(e.data == null)
        {
            return;
        }

        Debug.Log("[SocketIO] StayZonePercent received: " + e.name + " " + e.data);
        string strid = e.data.GetField("id").str;
        int guage = (int)e.data.GetField("guage").n;

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            GameManager.getInstance().m_ScoreBoard_StayZone.SetStayZoneFillEnemy(strid, guage);

        }

    }

    /// <summary>
    /// Drops the update while paused; otherwise it passes x, y, the truncated angle and the speed
    /// to the matching enemy's GetEndPos.
    /// </summary>
    public void RefitPosChangeAngle(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }

        string strid = e.data.GetField("id").str;
        int angle = (int)e.data.GetField("angle").n;
        float speed = e.data.GetField("speed").f;
        float x = e.data.GetField("x").f;
        float y = e.data.GetField("y").f;

        if (m_isAppPaused)
        {

            return;
        }

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {

            for (int i = 0; i < CustomCharacterController.getInstance().m_Enemy.Length; ++i)
            {
                if (CustomCharacterController.getInstance().m_Enemy[i] != null)
                {
                    if (CustomCharacterController.getInstance().m_Enemy[i].m_SocketRoomID.CompareTo(strid) == 0)
                    {
                        CustomCharacterController.getInstance().m_Enemy[i].GetEndPos(x, y, angle, speed);
                        break;
                    }
                }
            }

        }
    }

    /// <summary>
    /// One pending death: the attacker id and the id of the player who died, passed to DieCheck in
    /// that order.
    /// </summary>
    private class EnemyDieQueue
    {
        public string attacker;
        public string hurter;
    }

    /// <summary>
    /// Queues the pair instead of applying it, so Update applies it on the frame loop, one per
    /// frame and only in GameScene. Unlike most handlers, this one does not check e.name or e.data
    /// for null.
    /// </summary>
    public void DieToGame(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] DieToGame received: " + e.name + " " + e.data);
        string attackerID = e.data.GetField("atkuser").str;
        string dieID = e.data.GetField("dieid").str;

        EnemyDieQueue temp = new EnemyDieQueue();
        temp.attacker = attackerID;
        temp.hurter = dieID;

        m_EnemyDieQueue.Enqueue(temp);
    }


    /// <summary>
    /// Passes the attacker id to Reflectcheck in GameScene; GuardToAttack makes the same call.
    /// </summary>
    public void ReflectMotion(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }

        Debug.Log("[SocketIO] ReflectMotion received: " + e.name + " " + e.data);
        string strid = e.data.GetField("attackerid").str;
        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            CustomCharacterController.getInstance().Reflectcheck(strid);
        }
    }

    public void GuardToAttack(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }

        Debug.Log("[SocketIO] GuardToAttack received: " + e.name + " " + e.data);
        string strid = e.data.GetField("attackerid").str;

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {

            CustomCharacterController.getInstance().Reflectcheck(strid);

        }
    }

    /// <summary>
    /// Note the argument order: PlayerHitCheck takes the hitter ("hitID") first and the hurt player
    /// ("hurtID") second. This handler does not null-check the event.
    /// </summary>
    public void EnemyHit(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] EnemyHit received: " + e.name + " " + e.data);
        string hurterID = e.data.GetField("hurtID").str;
        string hitterID = e.data.GetField("hitID").str;

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            CustomCharacterController.getInstance().PlayerHitCheck(hitterID, hurterID);
        }

    }

    /// <summary>
    /// Queues the hurt bot's id for Update's GetBotDie instead of applying it here.
    /// </summary>
    public void BotHit(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {

            return;
        }

        Debug.Log("[SocketIO] BotHit received: " + e.name + " " + e.data);

        string hurtID = e.data.GetField("hurtID").str;

        m_BotDieQueue.Enqueue(hurtID);
    }
    /// <summary>
    /// Triggers GetisAttack on the matching enemy, in GameScene only.
    /// </summary>
    public void AttackMotion(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {

            return;
        }

        if (e.data == null)
        {

            return;
        }
         Debug.Log("Enemy Attack");
        string strid = e.data.GetField("id").str;
        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            for (int i = 0; i < CustomCharacterController.getInstance().m_Enemy.Length; ++i)
            {
                if (CustomCharacterController.getInstance().m_Enemy[i] != null)
                {
                    if (CustomCharacterController.getInstance().m_Enemy[i].m_SocketRoomID.CompareTo(strid) == 0)
                    {
                        CustomCharacterController.getInstance().m_Enemy[i].GetisAttack();
                        break;
                    }

                }
            }
        }
    }


    /// <summary>
    /// Triggers GetisGuard on the matching enemy, in GameScene only.
    /// </summary>
    public void DefendMotion(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {

            return;
        }

        if (e.data == null)
        {

            return;
        }

        Debug.Log("Enemy Defend");
        string strid = e.data.GetField("id").str;
        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            for (int i = 0; i < CustomCharacterController.getInstance().m_Enemy.Length; ++i)
            {
                if (CustomCharacterController.getInstance().m_Enemy[i] != null)
                {
                    if (CustomCharacterController.getInstance().m_Enemy[i].m_SocketRoomID.CompareTo(strid) == 0)
                    {
                        CustomCharacterController.getInstance().m_Enemy[i].GetisGuard();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops bot positions while paused; otherwise it passes them to GetBotPosData in GameScene.
    /// </summary>
    public void BotMoveComplete(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }
        if (e.data == null)
        {
            return;
        }

        string botName = e.data.GetField("Name").str;
        float botX = e.data.GetField("x").f;
        float botY = e.data.GetField("y").f;

        if (m_isAppPaused)
        {

            return;
        }

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            CustomCharacterController.getInstance().GetBotPosData(botName, botX, botY);
        }
    }

    /// <summary>
    /// Truncates angle and pattern to int and keeps delay as a float; applies only in GameScene.
    /// Unlike BotMoveComplete, it has no pause check.
    /// </summary>
    public void BotInfo(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }
        if (e.data == null)
        {
            return;
        }
        string botName = e.data.GetField("Name").str;
        int angle = (int)e.data.GetField("angle").n;
        float delay = e.data.GetField("delay").f;
        int pattern = (int)e.data.GetField("pattern").n;

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {

            CustomCharacterController.getInstance().GetBotPatternData(botName, angle, delay, pattern);

        }


    }

    /// <summary>
    /// Starts a match from the lobby, or a rematch from GameScene or RematchWaitScene. "name"
    /// arrives as a string and goes through int.Parse, so a non-numeric value throws before any
    /// range check; "origin" and "rand" are numbers truncated to int.
    /// </summary>
    public void ReadyForGame(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] ReadyForGame received: " + e.name + " " + e.data);

        int gameorigin = (int)e.data.GetField("origin").n;
        int gamechoice = int.Parse(e.data.GetField("name").str);
        int rand = (int)e.data.GetField("rand").n;

        // Origin and choice must each be 0..MODE_RANDOM. Anything else re-enables the mode
        // buttons so the user can pick again.
        if ((0 > gameorigin || gameorigin > (int)GameManager.STAGEMODE.MODE_RANDOM))
        {
            RefreshManager.getInstance().m_GameModeConfirm.AllButtonInteractive(true);
            return;
        }

        if (0 > gamechoice || gamechoice > (int)GameManager.STAGEMODE.MODE_RANDOM)
        {
            RefreshManager.getInstance().m_GameModeConfirm.AllButtonInteractive(true);
            return;
        }

        // Other scenes skip both branches, but the status string below is still queued.
        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("LobbyScene") == 0)
        {
            // OnApplicationPause checks the m_CountDown flag set here before it hands off hosting.
            GameManager.getInstance().m_CountDown = true;
            RefreshManager.getInstance().RefreshModeAnimation(gameorigin);
            RefreshManager.getInstance().m_GameModeConfirm.DoGameStart(gameorigin, gamechoice, rand);
        }
        else if(CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0 || CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("RematchWaitScene") == 0)
        {
            RefreshManager.getInstance().RematchStart(gameorigin, gamechoice, rand);
        }
        
        m_JNICallQueue.Enqueue("Ready for Game");
    }

    /// <summary>
    /// Moves the matching enemy to x, y with the truncated angle and the speed through
    /// GetEnemyMove; this handler does not depend on the pause state.
    /// </summary>
    public void EnemyMove(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }
        if (e.data == null)
        {
            return;
        }
        string strid = e.data.GetField("id").str;
        int angle = (int)e.data.GetField("angle").n;
        float speed = e.data.GetField("speed").f;
        float x = e.data.GetField("x").f;
        float y = e.data.GetField("y").f;

        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {

            for (int i = 0; i < CustomCharacterController.getInstance().m_Enemy.Length; ++i)
            {
                if (CustomCharacterController.getInstance().m_Enemy[i] != null)
                {

                    if (CustomCharacterController.getInstance().m_Enemy[i].m_SocketRoomID.CompareTo(strid) == 0)
                    {
                        CustomCharacterController.getInstance().m_Enemy[i].GetEnemyMove(x,y,angle,speed);
                        break;
                    }

                }
            }

        }

    }

    public void RefitOthersPos(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }
        if (e.data == null)
        {
            return;
        }

        for (int i = 0; i < e.data.GetField("id").Count; ++i)
        {
            if (PlayerInfo.getInstance().m_RoomSocketID.CompareTo(e.data.GetField("id")[i].str) == 0)
                continue;
        }
    }

    /// <summary>
    /// While paused, the position goes to RefitplayerPosCheck in any scene; otherwise it updates
    /// the matching enemy's position, in GameScene only.
    /// </summary>
    public void RefitPos(SocketIO.SocketIOEvent e)
    {
        if (e.name == null)
        {
            return;
        }

        if (e.data == null)
        {
            return;
        }

        Debug.Log("[SocketIO] RefitPos received: " + e.name + " " + e.data);
        string name = e.data.GetField("id").str;
        float x = e.data.GetField("x").f;
        float y = e.data.GetField("y").f;

        if (m_isAppPaused)
        {
            CustomCharacterController.getInstance().RefitplayerPosCheck(name, x, y);
        }
        else
        {
            if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
            {

                for (int i = 0; i < CustomCharacterController.getInstance().m_Enemy.Length; ++i)
                {
                    if (CustomCharacterController.getInstance().m_Enemy[i] != null)
                    {
                        if (CustomCharacterController.getInstance().m_Enemy[i].m_SocketRoomID.CompareTo(name) == 0)

                        {
                            CustomCharacterController.getInstance().m_Enemy[i].GetEnemyPos(x, y);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends chat to the in-game view once GameManager reports the game has started, otherwise to
    /// the lobby view. This handler does not null-check the event.
    /// </summary>
    public void ReceiveMsg(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] SendMessage received: " + e.name + " " + e.data);
        if (GameManager.getInstance().m_isGameStart)
        {
            RefreshManager.getInstance().RefreshChat_Ingame(e.data.GetField("Name").str, e.data.GetField("Comment").str);
        }
        else
        {
            RefreshManager.getInstance().RefreshChat_Lobby(e.data.GetField("Name").str, e.data.GetField("Comment").str);
        }
    }

    public void HostChangeRequest(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] HostChangeRequest received");
    }

    /// <summary>
    /// When the leaving user was the host, a non-host client picks the successor with the same rule
    /// as HostChange: the next entry after the old host, wrapping to the first. If this client
    /// becomes host and created the room, it emits RemakeRoom with its own nickname, icon and
    /// secret.
    /// </summary>
    public void LeaveUsers(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] LeaveUsers received: " + e.name + " " + e.data);
        string socketID = e.data.GetField("id").str;

        if (socketID.CompareTo(PlayerInfo.getInstance().m_HostID) == 0)
        {

            if (!PlayerInfo.getInstance().m_isHost)
            {
                if (PlayerInfo.getInstance().m_RoomInfoList.Count >= 2)
                {
                    int index = 0;

                    for (int i = 0; i < PlayerInfo.getInstance().m_RoomInfoList.Count; ++i)
                    {
                        if (PlayerInfo.getInstance().m_RoomInfoList[i].m_RoomSocketID.CompareTo(PlayerInfo.getInstance().m_HostID) == 0)
                        {
                            index = i + 1;

                            if (index >= PlayerInfo.getInstance().m_RoomInfoList.Count)
                            {
                                index = 0;
                            }

                            break;
                        }
                    }

                    PlayerInfo.getInstance().m_HostID = PlayerInfo.getInstance().m_RoomInfoList[index].m_RoomSocketID;

                    if (PlayerInfo.getInstance().m_RoomInfoList[index].m_RoomSocketID.CompareTo(PlayerInfo.getInstance().m_RoomSocketID) == 0)
                    {
                        PlayerInfo.getInstance().m_isHost = true;
                        Debug.Log("I am Host : " + PlayerInfo.getInstance().m_RoomSocketID);

                        RefreshManager.getInstance().m_LobbyAction.m_InviteButtonRefresh = true;

                        if(PlayerInfo.getInstance().m_isCreateRoom)
                        {
                            RoomID emit = new RoomID();
                            emit.players = PlayerInfo.getInstance().m_NickName;
                            emit.icon = PlayerInfo.getInstance().m_ProfileIcon;
                            emit.secret = PlayerInfo.getInstance().m_CreateRoomUniqueID;

                            Debug.Log("RemakeRoomEmit");

                            string StringData = JsonConvert.SerializeObject(emit);

                            JSONObject data = JSONObject.Create(StringData);

                            SocketIO.Testsingleton.getInstance().Emit("RemakeRoom", data);
                        }
                    }

                }
            }
          
        }

        // Any host, whether new or existing, cancels the ban countdown that JoinRoomID_Host starts
        // when the room fills.
        if (PlayerInfo.getInstance().m_isHost)
        {
            RefreshManager.getInstance().m_LobbyAction.m_isHostBanCountDown = false;
        }

        // In GameScene, the controller checks the leaver before RemoveRoomInfo runs, so the
        // leaver's room entry still exists during that check.
        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("LobbyScene") == 0)
        {
            PlayerInfo.getInstance().RemoveRoomInfo(socketID);
            RefreshManager.getInstance().RefreshUserSlot();
            RefreshManager.getInstance().RefreshModeSelect();

        }
        else if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            CustomCharacterController.getInstance().LeaveUserCheck(socketID);
            PlayerInfo.getInstance().RemoveRoomInfo(socketID);
        }

    }

    /// <summary>
    /// This client becomes host, and the returned id is used as both the host id and its own room
    /// socket id before it adds itself and opens LobbyScene.
    /// </summary>
    public void ReceiveRoomID(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] ReceiveRoomID received: " + e.name + " " + e.data);

        PlayerInfo.getInstance().m_isHost = true;
        PlayerInfo.getInstance().m_HostID = e.data.GetField("id").str;
        PlayerInfo.getInstance().m_RoomSocketID = e.data.GetField("id").str;

        // addroominfo
        PlayerInfo.getInstance().AddRoomInfo(PlayerInfo.getInstance().m_RoomSocketID, PlayerInfo.getInstance().m_NickName, PlayerInfo.getInstance().m_ProfileIcon);

        m_JNICallQueue.Enqueue("Create Room");
        CustomSceneManager.getInstance().ChangeScene("LobbyScene");

    }

    /// <summary>
    /// The host adds the newcomer; a guest takes the room id only the first time.
    /// </summary>
    public void JoinRoomID(SocketIO.SocketIOEvent e)
    {
        if (PlayerInfo.getInstance().m_isHost)
            JoinRoomID_Host(e);
        else
            JoinRoomID_Guest(e);

        m_JNICallQueue.Enqueue("Join Room");
    }

    /// <summary>
    /// Adds the joined user from "id", "name" and "icon". When the room list reaches
    /// m_SlotAdder.m_UserCount, it starts the host's ban countdown and posts the full-room notice,
    /// whose text has a {0} slot; any lower count clears the countdown. It then re-emits the stage
    /// choice and refreshes the slots.
    /// </summary>
    void JoinRoomID_Host(SocketIO.SocketIOEvent e)
    {
        // addroominfo
        PlayerInfo.getInstance().AddRoomInfo(e.data.GetField("id").str, e.data.GetField("name").str, e.data.GetField("icon").str);

        if(PlayerInfo.getInstance().m_RoomInfoList.Count == RefreshManager.getInstance().m_SlotAdder.m_UserCount)
        {
            RefreshManager.getInstance().m_LobbyAction.m_isHostBanCountDown = true;
            if (Application.systemLanguage.ToString() == "Korean")
            {
                RefreshManager.getInstance().RefreshChat_Lobby_Notice("인원이 가득 찼습니다. 시작하지 않으면 방장은 {0}초뒤에 퇴장당합니다.");
            }
            else
            {
                RefreshManager.getInstance().RefreshChat_Lobby_Notice("We're full. If you do not start, the exit will be sent out after {0} seconds.");
            }
        }
        else
        {
            RefreshManager.getInstance().m_LobbyAction.m_isHostBanCountDown = false;
        }

        RefreshManager.getInstance().m_GameModeConfirm.StageChoieEmit();
        RefreshManager.getInstance().RefreshUserSlot();
        RefreshManager.getInstance().m_JoinSoundFlag = true;
    }
 
    void JoinRoomID_Guest(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] JoinRoomID received: " + e.name + " " + e.data);

        // Only acts while m_RoomSocketID is empty, so later JoinRoom broadcasts about other
        // players do not move this guest again.
        if (PlayerInfo.getInstance().m_RoomSocketID.Length == 0)
        {
            PlayerInfo.getInstance().m_RoomSocketID = e.data.GetField("id").str;
            CustomSceneManager.getInstance().ChangeScene("LobbyScene");
        }
    }

    void JoinRoomID_Guest_Friend(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] JoinRoomID received: " + e.name + " " + e.data);

        if (PlayerInfo.getInstance().m_RoomSocketID.Length == 0)
        {
            PlayerInfo.getInstance().m_RoomSocketID = e.data.GetField("id").str;
            // Differs from JoinRoomID_Guest by setting m_isCreateRoom, which moves the
            // IntervalCheck ping from the frame timer in Update to IntervalThread.
            PlayerInfo.getInstance().m_isCreateRoom = true;
            CustomSceneManager.getInstance().ChangeScene("LobbyScene");
        }

    }

    /// <summary>
    /// Only the host answers: it rebuilds templist from its full room list and emits it back as
    /// ResponseRefresh. Guests ignore the event.
    /// </summary>
    public void ResponseRefresh(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] ResponseRefresh received: " + e.name + " " + e.data);
    

        if (PlayerInfo.getInstance().m_isHost)
        {
            templist.Reset();
            templist.AddProperty(PlayerInfo.getInstance().m_RoomInfoList);
            string StringData = JsonConvert.SerializeObject(templist);

            JSONObject data = JSONObject.Create(StringData);

            SocketIO.Testsingleton.getInstance().Emit("ResponseRefresh", data);
        }
    }

    /// <summary>
    /// Guests rebuild their roster from the host's snapshot. "ID" becomes the host id, and each
    /// index of SocketIDList is paired with the same index in UserIDList and UserIconList, so those
    /// two lists must be at least as long. It then refreshes the slots, posts the full-room notice
    /// or clears the countdown, and calls HostWaitEnd.
    /// </summary>
    public void RequestRefresh(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] RequestRefresh received: " + e.name + " " + e.data);
     


        if (!PlayerInfo.getInstance().m_isHost)
        {
            PlayerInfo.getInstance().m_HostID = e.data.GetField("ID").str;

            for (int i = 0; i < e.data.GetField("SocketIDList").Count; ++i)
            {
                PlayerInfo.getInstance().AddRoomInfo(e.data.GetField("SocketIDList")[i].str, e.data.GetField("UserIDList")[i].str, e.data.GetField("UserIconList")[i].str);
            }

            RefreshManager.getInstance().RefreshUserSlot();
            RefreshManager.getInstance().m_JoinSoundFlag = true;

            for (int i = 0; i < PlayerInfo.getInstance().m_RoomInfoList.Count; ++i)
            {
                Debug.Log("info socket: " + PlayerInfo.getInstance().m_RoomInfoList[i].m_RoomSocketID);
                Debug.Log("info name: " + PlayerInfo.getInstance().m_RoomInfoList[i].m_UserName);
                Debug.Log("info icon: " + PlayerInfo.getInstance().m_RoomInfoList[i].m_Icon);
            }

            // Unlike JoinRoomID_Host, a full room here posts the notice without setting
            // m_isHostBanCountDown.
            if (PlayerInfo.getInstance().m_RoomInfoList.Count == RefreshManager.getInstance().m_SlotAdder.m_UserCount)
            {
                if (Application.systemLanguage.ToString() == "Korean")
                {
                    RefreshManager.getInstance().RefreshChat_Lobby_Notice("인원이 가득 찼습니다. 시작하지 않으면 방장은 {0}초뒤에 퇴장당합니다.");
                }
                else
                {
                    RefreshManager.getInstance().RefreshChat_Lobby_Notice("We're full. If you do not start, the exit will be sent out after {0} seconds.");
                }
               
            }
            else
            {
                RefreshManager.getInstance().m_LobbyAction.m_isHostBanCountDown = false;
            }

            RefreshManager.getInstance().HostWaitEnd();
        }

    }

    /// <summary>
    /// "name" is a numeric string parsed with int.Parse, which throws on anything else; unlike
    /// ReadyForGame, there is no range check.
    /// </summary>
    public void StageChoice(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] StageChoice received: " + e.name + " " + e.data);

        int stageChoice = int.Parse(e.data.GetField("name").str);

        RefreshManager.getInstance().RefreshModeAnimation(stageChoice);
    }

    public void Connect(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Connect received: " + e.name + " " + e.data);
        m_JNICallQueue.Enqueue("Socket State@Connect");
    }

    public void Disconnect(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Disconnect received: " + e.name + " " + e.data);
        m_JNICallQueue.Enqueue("Socket State@Disconnect");
    }

    public void SocketError(SocketIO.SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Error received: " + e.name + " " + e.data);


    }

    /// <summary>
    /// Records the pause state that moves socket pumping between Update and UpdateSocketThread. On
    /// resume, it reruns AutoJoin. On pause, a host during the start countdown emits HostChange
    /// with its own id and gives up host status, the same handoff HostChange uses for a paused
    /// successor.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        Debug.Log("OnApplicationPause : " + pause);
        m_isAppPaused = pause;
        if (!pause)
        {
            StartCoroutine(AutoJoin());
        }
        else
        {
            if(GameManager.getInstance().m_CountDown && PlayerInfo.getInstance().m_isHost)
            {
                HostChangeEmit emit = new HostChangeEmit();
                emit.id = PlayerInfo.getInstance().m_RoomSocketID;

                string StringData = JsonConvert.SerializeObject(emit);

                JSONObject data = JSONObject.Create(StringData);

                SocketIO.Testsingleton.getInstance().Emit("HostChange", data);

                PlayerInfo.getInstance().m_isHost = false;
            }
        }
    }

    /// <summary>
    /// Checks once a second until the app is not paused. Then, only on Android and in TitleScene,
    /// it calls the static Java method StartAuto on the current activity, and ends. On other
    /// platforms it simply ends after the first unpaused check.
    /// </summary>
    IEnumerator AutoJoin()
    {
        while(true)
        {
            yield return new WaitForSeconds(1f);
            if (!m_isAppPaused)
            {
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
                {
                    if(CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("TitleScene") == 0)
                    {
                        // The using blocks dispose both Java references once the call returns.
                        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            jo.CallStatic("StartAuto");
                        }
                    }

                }
                break;
            }
   
        }
    }

    /// <summary>
    /// Takes a "key=value" string and acts only in TitleScene, with a nickname set and the socket
    /// connected.
    /// </summary>
    public void JoinToRoomAutoLaunch(string content)
    {
        if(CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("TitleScene") == 0)
        {
            if(PlayerInfo.getInstance().m_NickName.Length > 0)
            {
                if (SocketIO.Testsingleton.getInstance().IsConnected)
                {
                    PlayerInfo.getInstance().ResetData();

                    // The unique room id is the second piece after splitting on '=': "room=abc"
                    // gives "abc", and "a=b=c" gives "b". A string with no '=' makes
                    // contentArray[1] throw IndexOutOfRangeException.
                    string[] contentArray = content.Split('=');
                    PlayerInfo.getInstance().m_CreateRoomUniqueID = contentArray[1];

                    SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

                    // The join itself is deferred. The VersionCheck reply calls SetComplete, which
                    // picks LinkFromEnterGame on success or VersionInvalid on failure.
                    SocketIO.Testsingleton.getInstance().Emit("VersionCheck");
                    if (Application.systemLanguage.ToString() == "Korean")
                    { 
                        RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetText("방을 찾는중");
                    }
                    else
                    {
                        RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetText("Find Room");

                    }

                    RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetProgressAfterSuccessFunc(LinkFromEnterGame);
                    RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetProgressAfterFailFunc(VersionInvalid);
                    RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.gameObject.SetActive(true);

                }
            }
        }


    }

    /// <summary>
    /// Success callback for the waiting canvas: it sends MakeToJoinRoom with this player's details
    /// and the stored room secret. The server's MakeToJoinRoom event is handled by
    /// MakeToJoinRoomID.
    /// </summary>
    void LinkFromEnterGame()
    {
        RoomID emit = new RoomID();
        emit.players = PlayerInfo.getInstance().m_NickName;
        emit.icon = PlayerInfo.getInstance().m_ProfileIcon;
        emit.secret = PlayerInfo.getInstance().m_CreateRoomUniqueID;

        string StringData = JsonConvert.SerializeObject(emit);

        JSONObject data = JSONObject.Create(StringData);

        SocketIO.Testsingleton.getInstance().Emit("MakeToJoinRoom", data);
    }

    /// <summary>
    /// Failure callback for the waiting canvas: it shows the update canvas.
    /// </summary>
    public void VersionInvalid()
    {
        RefreshManager.getInstance().m_TitleAction.m_UpdateCanvas.SetActive(true);
    }

    /// <summary>
    /// Queues "Force Quit Game"; the string parameter is not read.
    /// </summary>
    private void BackPressQuit(string nothing)
    {
        m_JNICallQueue.Enqueue("Force Quit Game");

        if (Application.platform == RuntimePlatform.Android)
        {
        }
    }

    /// <summary>
    /// Clearing the flags ends each thread loop at its next check: up to 5 s later for
    /// IntervalThread and about 17 ms later for UpdateSocketThread.
    /// </summary>
    void OnApplicationQuit()
    {
        m_isThreadRun = false;
        m_isThread_UpdateSocketRun = false;
    }

  
}
