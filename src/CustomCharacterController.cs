/*
 * Spawns the local player, one enemy per other room member and a set of bots for a match, and
 * routes server events into them. OnEnable builds these units from PlayerInfo's room list and
 * MapRandomBatchStatic spawn points. It then derives the camera clamp from the map bound stored by
 * SetOutBlock. Server callbacks either act at once, by matching socket or bot IDs against m_Enemy
 * and m_AI, or queue work (leavers, refit positions, tagger choice) that Update applies on the
 * main loop. LateUpdate keeps the camera on the player inside the map edges, and OnDisable
 * destroys what OnEnable created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class CustomCharacterController : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so getInstance returns the most recently awakened controller, or null before
    /// any Awake has run.
    /// </summary>
    static private CustomCharacterController instance;

    /// <summary>
    /// Number of bots created on each OnEnable; they get the IDs bot_0 to bot_{m_AICount-1}.
    /// </summary>
    public int m_AICount;
    public AIManager m_AIPrefab;
    /// <summary>
    /// Rebuilt in OnEnable; the bot handlers below find entries by m_BotID.
    /// </summary>
    private AIManager[] m_AI;

    public Transform m_GameScene;
    public PlayerManager m_PlayerPrefab;

    [HideInInspector]
    public PlayerManager m_Player;
    public Camera m_GameCamera;
    public CustomJoystick m_JoyStick;
    public PunchButton m_PunchButton;
    public GuardButton m_GuardButton;
    public HideButton m_HideButton;
    public AwakneButton m_AwakenButton;

    /// <summary>
    /// Half the visible area in world units; the width is derived from a 16:9 aspect in
    /// CameraSetting.
    /// </summary>
    private Vector2 m_CameraHalfSize;
    /// <summary>
    /// Largest absolute camera center on each axis; LateUpdate clamps the camera to the range from
    /// minus to plus these values.
    /// </summary>
    private Vector2 m_CameraOutBlockVec;
    /// <summary>
    /// Map bound from SetOutBlock; CameraSetting and SetUnitOutBlock read it, so it must be set
    /// before they run.
    /// </summary>
    private Vector2 m_OutBlockVec;
    private Vector3 m_CameraCurrntPos;

    public EnemyManager m_EnemyPrefab;
    [HideInInspector]
    public EnemyManager[] m_Enemy;
    private int m_EnemyCount;

    /// <summary>
    /// Payload objects reused across emits; their fields are overwritten before each serialization.
    /// </summary>
    private GuardToAttack m_AttackerID;
    private DIEEmit m_DieEmit;
    private RifitOthersEmit m_RifitOthersEmit;

    private Vector2 m_OthersPositionVec;
    private bool m_IsObserver;

    /// <summary>
    /// True in catch mode until Update finds a non-empty tagger ID in GameManager and assigns the
    /// roles.
    /// </summary>
    private bool m_isTaggerChoice;
    private string m_TaggerID;

    /// <summary>
    /// Filled by LeaveUserCheck; Update removes and handles at most one ID per frame.
    /// </summary>
    private Queue<string> m_LeaveUsers;
    /// <summary>
    /// Latest position per socket ID; repeated updates for the same ID before the next Update
    /// overwrite each other, so only the last one is applied.
    /// </summary>
    private Dictionary<string, OtherPlayerPos> m_RefitPos;

    class GuardToAttack
    {
        public string attackerid;
    }

    class DIEEmit
    {
        public string atkuser;
        public string dieid;
    }
    class TaggerChoiceEmit
    {
        public string id;
    }

    class RematchReadyEmit
    {
        public string id;
    }


    /// <summary>
    /// Parallel arrays indexed the same way as m_Enemy, filled with each enemy's ID and spawn
    /// position in OnEnable.
    /// </summary>
    class RifitOthersEmit
    {
        public string[] id;
        public float[] x;
        public float[] y;

        /// <summary>
        /// Replaces all three arrays, discarding earlier contents.
        /// </summary>
        public void SetSize(int _size)
        {
            id = new string[_size];
            x = new float[_size];
            y = new float[_size];
        }
        public void Set(int _index, string _id, float _x, float _y)
        {
            id[_index] = _id;
            x[_index] = _x;
            y[_index] = _y;
        }
    }

    class OtherPlayerPos
    {
        public float x;
        public float y;
    }

    static public CustomCharacterController getInstance()
    {
        return instance;
    }
    
    /// <summary>
    /// Unity runs Awake before the first OnEnable, so the queue, dictionary and payload objects
    /// exist when OnEnable and OnDisable use them.
    /// </summary>
    private void Awake()
    {
        m_LeaveUsers = new Queue<string>();
        m_RefitPos = new Dictionary<string, OtherPlayerPos>();

        instance = this;
        m_isTaggerChoice = false;
        m_DieEmit = new DIEEmit();
        m_AttackerID = new GuardToAttack();
        m_RifitOthersEmit = new RifitOthersEmit();
    }

    /// <summary>
    /// There is no break here, so every bot whose ID matches gets the pattern; the arguments are
    /// passed on in the order pattern, delay, angle.
    /// </summary>
    public void GetBotPatternData(string _name,int _angle, float _delay,int _pattern)
    {
        for (int i = 0; i < m_AI.Length; i++)
        {
            if(m_AI[i].m_BotID.CompareTo(_name) == 0)
            {
                m_AI[i].GetAIPattern(_pattern, _delay, _angle);
            }
        }
    }

    /// <summary>
    /// Stops at the first bot whose ID matches; an unknown name is ignored.
    /// </summary>
    public void GetBotPosData(string _name,float _x, float _y)
    {
        for (int i = 0; i < m_AI.Length; i++)
        {
            if (m_AI[i].m_BotID.CompareTo(_name) == 0)
            {
                m_AI[i].GetAICompletePos(_x, _y);
                break;
            }
        }
    }

    public void GetBotDie(string _name)
    {
        for (int i = 0; i < m_AI.Length; i++)
        {
            if (m_AI[i].m_BotID.CompareTo(_name) == 0)
            {
                m_AI[i].DeatheBot();
                break;
            }
        }
    }

    /// <summary>
    /// When the attacker is the local player, the player's bool flag is set; otherwise the first
    /// enemy with that socket ID gets its integer flag set to 1.
    /// </summary>
    public void Reflectcheck(string _attacker)
    {
        if(PlayerInfo.getInstance().m_RoomSocketID.CompareTo(_attacker) == 0)
        {
            m_Player.m_isReflectFlag = true;
        }
        else
        {
            for(int i = 0; i<m_Enemy.Length; i++)
            {
                if(m_Enemy[i].m_SocketRoomID.CompareTo(_attacker) == 0)
                {
                    m_Enemy[i].m_isReflectFlag = 1;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Handles another member's death; if _hurter matches no enemy, nothing happens, including no
    /// chat line. An empty _attacker is the same empty atkuser that CatcherSuicide sends.
    /// </summary>
    public void DieCheck(string _attacker,string _hurter)
    {
        for(int i=0; i< m_Enemy.Length; i++)
        {
            if (m_Enemy[i].m_SocketRoomID.CompareTo(_hurter) == 0)
            {
                Debug.Log("Enemy DIE");
                m_Enemy[i].DeathEnemy();
                GameManager.getInstance().PlayerDeathRefreshToScoreBoard(_hurter);
                string tmp_hurterName =m_Enemy[i].m_characterName;
                // The chat text follows the system language, with Korean and English variants.
                if (_attacker.CompareTo(string.Empty) == 0) // 술래가 자살한경우
                {
                    if(Application.systemLanguage == SystemLanguage.Korean)
                    {
                        RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>술래가 자살했습니다.</color>"));
                    }
                    else
                    {
                        RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>The tagger committed suicide.</color>"));
                    }
                  
                }
                else
                {
                    if (Application.systemLanguage == SystemLanguage.Korean)
                    {
                        RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>{0}님이 {1}님을 죽였습니다.</color>", _attacker, tmp_hurterName));
                    }
                    else
                    {
                        RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>{0} killed {1}</color>", _attacker, tmp_hurterName));
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Local death with no attacker: the empty atkuser matches the empty-attacker case that
    /// DieCheck handles as a self-kill.
    /// </summary>
    public void CatcherSuicide()
    {
        m_DieEmit.atkuser = string.Empty;
        m_DieEmit.dieid = PlayerInfo.getInstance().m_RoomSocketID;
        m_Player.DeathPlayer();

        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>술래가 자살했습니다.</color>"));
        }
        else
        {
            RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>The tagger committed suicide.</color>"));
        }

        string jsonbody = JsonConvert.SerializeObject(m_DieEmit);
        JSONObject DieObject = JSONObject.Create(jsonbody);
        SocketIO.Testsingleton.getInstance().Emit("DieToGame", DieObject);
    }

    /// <summary>
    /// Awakened players ignore hits, and hits on anyone but the local player do nothing. Otherwise
    /// there are three paths: paused app leads to a background death, guarding reflects the
    /// attacker, and any other case means the player dies now.
    /// </summary>
    public void PlayerHitCheck(string _attacker,string _hurter)
    {
        if (m_Player.m_isAwakenFlag)
        {
            return;
        }

        if (_hurter.CompareTo(PlayerInfo.getInstance().m_RoomSocketID) == 0)
        {
            if (SocketListener.getInstance().m_isAppPaused)
            {
                Debug.Log("DIE in Paused");
                m_DieEmit.atkuser = "";
                // There is no break here, so the last matching enemy's name wins; if none matches,
                // atkuser stays empty and the chat line shows a blank killer.
                for (int i = 0; i < m_Enemy.Length; i++)
                {
                    if (m_Enemy[i].m_SocketRoomID.CompareTo(_attacker) == 0)
                    {
                        m_DieEmit.atkuser = m_Enemy[i].m_characterName;
                    }
                }
                m_DieEmit.dieid = _hurter;
                string jsonbody = JsonConvert.SerializeObject(m_DieEmit);
                JSONObject DieObject = JSONObject.Create(jsonbody);
                // While paused, the flag is set instead of calling DeathPlayer, and the death
                // message is still emitted.
                m_Player.DeathPlayerInBackground = 1;

                if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>{0}님이 {1}님을 죽였습니다.</color>", m_DieEmit.atkuser, PlayerInfo.getInstance().m_NickName));
                }
                else
                {
                    RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>{0} killed {1}</color>", m_DieEmit.atkuser, PlayerInfo.getInstance().m_NickName));
                }

                SocketIO.Testsingleton.getInstance().Emit("DieToGame", DieObject);
            }
            else
            {
                if (m_Player.m_isGuardFlag)
                {
                    Debug.Log("GUARD");
                    m_AttackerID.attackerid = _attacker;
                    string jsonbody = JsonConvert.SerializeObject(m_AttackerID);
                    JSONObject output = JSONObject.Create(jsonbody);

                    for (int i = 0; i < m_Enemy.Length; i++)
                    {
                        if (m_Enemy[i].m_SocketRoomID.CompareTo(_attacker) == 0)
                        {
                            // Marks the attacker for reflection locally, as Reflectcheck does for
                            // remote reports.
                            m_Enemy[i].m_isReflectFlag = 1;
                            break;
                        }
                    }
                    SocketIO.Testsingleton.getInstance().Emit("GuardToAttack", output);
                }
                else
                {
                    Debug.Log("DIE");
                    m_DieEmit.atkuser = string.Empty;
                    for (int i = 0; i < m_Enemy.Length; i++)
                    {
                        if (m_Enemy[i].m_SocketRoomID.CompareTo(_attacker) == 0)
                        {
                            m_DieEmit.atkuser = m_Enemy[i].m_characterName;
                        }
                    }
                    m_DieEmit.dieid = _hurter;
                    string jsonbody = JsonConvert.SerializeObject(m_DieEmit);
                    JSONObject DieObject = JSONObject.Create(jsonbody);
                    m_Player.DeathPlayer();

                    if (Application.systemLanguage == SystemLanguage.Korean)
                    {
                        RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>{0}님이 {1}님을 죽였습니다.</color>", m_DieEmit.atkuser, PlayerInfo.getInstance().m_NickName));
                    }
                    else
                    {
                        RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>{0} killed {1}</color>", m_DieEmit.atkuser, PlayerInfo.getInstance().m_NickName));
                    }

                    SocketIO.Testsingleton.getInstance().Emit("DieToGame", DieObject);
                }
            }

            
        }
    }

    // Start is called before the first frame update
    void Start() {}

    /// <summary>
    /// Clears pending leavers and positions so they are not applied to the next match's units, then
    /// destroys the player, enemies and bots created in OnEnable.
    /// </summary>
    private void OnDisable()
    {
        m_LeaveUsers.Clear();
        m_RefitPos.Clear();

        DestroyObject(m_Player.gameObject);
        for (int i=0; i< m_Enemy.Length; i++)
        {
            DestroyObject(m_Enemy[i].gameObject);
        }

        for(int i=0; i<m_AI.Length; i++)
        {
            DestroyObject(m_AI[i].gameObject);
        }
    }

    private void OnEnable() {
        if(GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_CATCH)
        {
            Debug.Log("Set Mode Catch");
            m_isTaggerChoice = true;
            // Only the host picks the tagger, from the whole room list including itself;
            // Random.Range with int arguments excludes the maximum, so the index runs from 0 to
            // Count-1. Update applies the result once GameManager reports the ID.
            if (PlayerInfo.getInstance().m_isHost)
            {
                TaggerChoiceEmit choicetagger = new TaggerChoiceEmit();
                choicetagger.id = PlayerInfo.getInstance().m_RoomInfoList[UnityEngine.Random.Range(0, PlayerInfo.getInstance().m_RoomInfoList.Count)].m_RoomSocketID;
                string jsonbody = JsonConvert.SerializeObject(choicetagger);
                JSONObject EmitObject = JSONObject.Create(jsonbody);
                SocketIO.Testsingleton.getInstance().Emit("ChoiceTagger", EmitObject);
            }
        }
        
        m_GameCamera.orthographicSize = 5f;
        m_IsObserver = false;


        m_Player = Instantiate(m_PlayerPrefab);
        m_Player.transform.SetParent(m_GameScene);
        // Each unit takes its own spawn point from the batch.
        m_Player.transform.localPosition = MapRandomBatchStatic.getInstance().PopBatch();
        // The int overload gives a whole-degree angle from 0 to 359.
        m_Player.transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));

        // SCORE MODE :소대에 숨었을졍우 스텔스 처리
        if(GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_STAYZONE)
        {
            m_Player.m_Body.GetComponent<StayZoneCheck>().enabled = true;
        }
        else
        {
            m_Player.m_Body.GetComponent<StayZoneCheck>().enabled = false;    
        }


        Debug.Log("TAFFY PLAYER : " + m_Player.name);

        // Room members minus the local player; for example, 4 members give 3 enemies and 3 slots
        // in the refit payload.
        m_EnemyCount = PlayerInfo.getInstance().m_RoomInfoList.Count - 1;
        m_Enemy = new EnemyManager[m_EnemyCount];
        m_RifitOthersEmit.SetSize(m_EnemyCount);
        
        int index = 0;
        for (int i=0; i< PlayerInfo.getInstance().m_RoomInfoList.Count; i++)
        {
            if(PlayerInfo.getInstance().m_RoomInfoList[i].m_RoomSocketID != PlayerInfo.getInstance().m_RoomSocketID)
            {
                m_Enemy[index] = Instantiate(m_EnemyPrefab);
                m_Enemy[index].transform.SetParent(m_GameScene);

                m_Enemy[index].transform.localPosition = MapRandomBatchStatic.getInstance().PopBatch();
                m_Enemy[index].m_SocketRoomID = PlayerInfo.getInstance().m_RoomInfoList[i].m_RoomSocketID;
                m_Enemy[index].m_characterName = PlayerInfo.getInstance().m_RoomInfoList[i].m_UserName;
                m_Enemy[index].gameObject.name = PlayerInfo.getInstance().m_RoomInfoList[i].m_UserName;
                m_Enemy[index].transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
                // SCORE MODE :소대에 숨었을경우 스텔스 처리
                if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_STAYZONE)
                {
                    m_Enemy[index].m_Body.GetComponent<StayZoneCheck>().enabled = true;
                }
                else
                {
                    m_Enemy[index].m_Body.GetComponent<StayZoneCheck>().enabled = false;
                }
				
				m_RifitOthersEmit.Set(index, m_Enemy[index].m_SocketRoomID, m_Enemy[index].transform.localPosition.x, m_Enemy[index].transform.localPosition.y);


                Debug.Log("TAFFY m_Enemy : " + m_Enemy[index].name);
                index++;
            }
        }

        int stayCount = 0;
        // When stay zones exist, 4 to 6 bots (the maximum is exclusive) start in them; otherwise
        // stayCount is 0 and all bots use normal spawn points.
        if(MapRandomBatchStatic.getInstance().isStayZoneAvailable())
        {
            stayCount = UnityEngine.Random.Range(4, 7);
        }
        

        m_AI = new AIManager[m_AICount];
        for(int i=0; i<m_AI.Length; i++)
        {

            m_AI[i] = Instantiate(m_AIPrefab);
            m_AI[i].transform.SetParent(m_GameScene);

            // Only the host places bots on real spawn points; other clients park them far off the
            // map at (-5000, -5000).
            if (PlayerInfo.getInstance().m_isHost)
            {
                if(i < stayCount)
                {
                    m_AI[i].transform.localPosition = MapRandomBatchStatic.getInstance().PopStayBatch();
                }
                else
                {
                    m_AI[i].transform.localPosition = MapRandomBatchStatic.getInstance().PopBatch();
                }
                
            }
            else
            {
                m_AI[i].transform.localPosition = new Vector3(-5000, -5000, 0);
            }

            // This ID is the key that GetBotPatternData, GetBotPosData and GetBotDie match on.
            m_AI[i].m_BotID = string.Format("bot_{0}", i);
            m_AI[i].gameObject.name = string.Format("bot_{0}", i);
            m_AI[i].transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
        }

        // A z of -10 keeps the camera in front of the 2D scene.
        m_CameraCurrntPos = new Vector3(0f, 0f, -10f);
        m_CameraOutBlockVec = new Vector2();

        // CameraSetting depends on m_OutBlockVec and the orthographic size set above, and
        // SetUnitOutBlock passes the same bound to every unit.
        CameraSetting();
        SetUnitOutBlock();
    }

    public void InitCharacter()
    {
        

    }

    /// <summary>
    /// Widens the view (5.5 in awaken mode, 8 otherwise), recomputes the clamp for the new size and
    /// hands it to the player.
    /// </summary>
    public void CameraObserverMode()
    {
        m_IsObserver = true;
        if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_AWAKEN)
        {
            m_GameCamera.orthographicSize = 5.5f;
        }
        else
        {
            m_GameCamera.orthographicSize = 8f;
        }
        
        CameraSetting();
        m_Player.SetObserverOutBlock(m_CameraOutBlockVec);
    }

    public void CameraSetting()
    {
        // Width is 16/9 of the height: with size 5 the view is 10 tall and about 17.78 wide, so
        // the half size is about (8.89, 5).
        m_CameraHalfSize = new Vector2(16 * (m_GameCamera.orthographicSize * 2) / 9 * 0.5f, m_GameCamera.orthographicSize);

        // The limit is the map half-extent minus the camera half-extent. For example, with
        // m_OutBlockVec.x = -20, m_StaticPosition = 0 and size 5, x becomes 20 - 8.89 = 11.11. The
        // y axis uses +m_OutBlockVec.y.
        m_CameraOutBlockVec.x = -m_OutBlockVec.x + MapTileMaker.m_StaticPosition * 0.5f - m_CameraHalfSize.x;
        m_CameraOutBlockVec.y = m_OutBlockVec.y + MapTileMaker.m_StaticPosition * 0.5f - m_CameraHalfSize.y;
    }

    public void SetUnitOutBlock()
    {
        m_Player.SetOutBlock(m_OutBlockVec);
        for (int i = 0; i < m_AI.Length; i++)
        {
            m_AI[i].SetOutBlock(m_OutBlockVec);
        }
        
        for(int i=0; i< m_Enemy.Length; i++)
        {
            if (m_Enemy[i] != null)
            {
                m_Enemy[i].SetOutBlock(m_OutBlockVec);
            }
        }
        
    }

	/// <summary>
	/// LateUpdate runs after every Update, so the camera follows the player's final position for
	/// this frame.
	/// </summary>
	private void LateUpdate()
    {
        if (m_IsObserver)
        {
            m_CameraCurrntPos = new Vector3(m_Player.transform.position.x, m_Player.transform.position.y, -10);
        }
        else
        {
            m_CameraCurrntPos = new Vector3(m_Player.transform.position.x, m_Player.transform.position.y, -10);
        }


        // Each axis is clamped to the range from minus to plus the limit; if a limit is negative,
        // the second check on that axis wins and the camera locks to it.
        if (m_CameraCurrntPos.x < -m_CameraOutBlockVec.x)
        {
            m_CameraCurrntPos.x = -m_CameraOutBlockVec.x;
        }
        if(m_CameraCurrntPos.x > m_CameraOutBlockVec.x)
        {
            m_CameraCurrntPos.x = m_CameraOutBlockVec.x;
        }
        if (m_CameraCurrntPos.y > m_CameraOutBlockVec.y)
        {
            m_CameraCurrntPos.y = m_CameraOutBlockVec.y;
        }
        if (m_CameraCurrntPos.y < -m_CameraOutBlockVec.y)
        {
            m_CameraCurrntPos.y = -m_CameraOutBlockVec.y;
        }

        m_GameCamera.transform.localPosition = m_CameraCurrntPos;
    }
    
    void Update()
    {
        if (m_isTaggerChoice)
        {
            // Polls until GameManager holds the chosen ID, then assigns the tagger role to exactly
            // the matching unit, refreshes the UI once and stops polling.
            if (GameManager.getInstance().GetTaggerCatchID().Length > 0)
            {
                m_TaggerID = GameManager.getInstance().GetTaggerCatchID();
                Debug.Log("SetTagger Start");
                if (PlayerInfo.getInstance().m_RoomSocketID.CompareTo(m_TaggerID) == 0)
                {
                    m_Player.SetTagger(true); 
                }
                else
                {
                    m_Player.SetTagger(false);
                }

                for(int i=0; i< m_Enemy.Length; i++)
                {
                    if (m_Enemy[i].m_SocketRoomID.CompareTo(m_TaggerID) == 0)
                    {
                        m_Enemy[i].SetTagger(true);
                    }
                    else
                    {
                        m_Enemy[i].SetTagger(false);
                    }
                }
                GameManager.getInstance().SetTaggerCatchModeUI();
                Debug.Log("SetTagger End");

                m_isTaggerChoice = false;
            }
        }

        if(m_LeaveUsers.Count > 0)
        {
            // One leaver per frame; the enemy is deactivated rather than destroyed, so OnDisable
            // can still destroy it, and an unknown ID is dropped with no message.
            string id = m_LeaveUsers.Dequeue();
            for(int i=0; i<m_Enemy.Length; i++)
            {
                if(m_Enemy[i].m_SocketRoomID.CompareTo(id) == 0)
                {
                    m_Enemy[i].gameObject.SetActive(false);

                    if (Application.systemLanguage == SystemLanguage.Korean)
                    {
                        RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>{0}님이 나갔습니다.</color>", m_Enemy[i].m_characterName));
                    }
                    else
                    {
                        RefreshManager.getInstance().AddSystemChat_Ingame(string.Format("<color=#ff0000>{0} is out.</color>", m_Enemy[i].m_characterName));
                    }

                    // Score board, user count and elimination check are updated only when the
                    // leaver matched an enemy.
                    GameManager.getInstance().ScoreBoardLeaveCheck(id);
                    GameManager.getInstance().AllUserCountDecrease();
                    GameManager.getInstance().EliminateCheck();

                    break;
                }
            }
        }

        // Applies each queued position to its enemy once, then clears the set so stale positions
        // are not applied again.
        if (m_RefitPos.Count > 0)
        {
            foreach(string key in m_RefitPos.Keys)
            {
                OtherPlayerPos pos = m_RefitPos[key];

                for(int i=0; i< m_Enemy.Length; i++)
                {
                    if (m_Enemy[i] != null && m_Enemy[i].m_SocketRoomID.CompareTo(key) == 0)
                    {
                        m_Enemy[i].GetEnemyPos(pos.x, pos.y);
                        break;
                    }
                }
            }
            m_RefitPos.Clear();
        }

        
    }

    /// <summary>
    /// Only stores the bound; existing units and the camera pick it up the next time
    /// SetUnitOutBlock and CameraSetting run.
    /// </summary>
    public void SetOutBlock(float _x, float _y)
    {
        m_OutBlockVec = new Vector2(_x, _y);
        Debug.Log(m_OutBlockVec);
    }

    /// <summary>
    /// One-shot read: the click flag is cleared on the first true result, so later polls return
    /// false until the next click. The three getters below work the same way.
    /// </summary>
    public bool GetisPunch()
    {
        if (m_PunchButton.m_isButtonClick)
        {
            m_PunchButton.m_isButtonClick = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetisGuard()
    {
        if (m_GuardButton.m_isButtonClick)
        {
            m_GuardButton.m_isButtonClick = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetisHide()
    {
        if (m_HideButton.m_isButtonClick)
        {
            m_HideButton.m_isButtonClick = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GetisAwaken()
    {
        if (m_AwakenButton.m_isButtonClick)
        {
            m_AwakenButton.m_isButtonClick = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Passes through the joystick's m_isExit flag unchanged.
    /// </summary>
    public bool GetisRun()
    {
        return m_JoyStick.m_isExit;
    }

    public bool GetisMove()
    {
        return m_JoyStick.m_isMove;
    }

    public float GetJoystickAngle()
    {
        return m_JoyStick.m_Angle;
    }

    public void SetPunchAvailable(bool _b)
    {
        m_PunchButton.SetButtonAvailable(_b);
    }

    public void SetGuardAvailable(bool _b)
    {
        m_GuardButton.SetButtonAvailable(_b);
    }

    public void SetHideAvailable(bool _b)
    {
        m_HideButton.SetButtonAvailable(_b);
    }

    public void SetAwakenAvailable(bool _b)
    {
        m_AwakenButton.SetButtonAvailable(_b);
    }

    public void SetOthersPosVec(float _x,float _y)
    {
        m_OthersPositionVec = new Vector2(_x, _y);
    }


    /// <summary>
    /// Only queues the ID; Update does the work on the main loop.
    /// </summary>
    public void LeaveUserCheck(string _id)
    {
        m_LeaveUsers.Enqueue(_id);
    }


    /// <summary>
    /// Stores a new object per call and replaces any pending position for the same ID.
    /// </summary>
    public void RefitplayerPosCheck(string _id,float _x, float _y)
    {
        OtherPlayerPos otherpos = new OtherPlayerPos();
        otherpos.x = _x;
        otherpos.y = _y;

        m_RefitPos[_id] = otherpos;
    }



    public void SetTagger(string _taggerid)
    {
  
    }


    /// <summary>
    /// Hides the first enemy with that socket ID; an unknown ID does nothing.
    /// </summary>
    public void SetHideUser(string _id)
    {
        for(int i=0; i<m_Enemy.Length; i++)
        {
            if(m_Enemy[i].m_SocketRoomID.CompareTo(_id) == 0)
            {
                m_Enemy[i].SetHide();
                break;
            }
        }
    }

    public void SetAwakenUser(string _id)
    {
        for (int i = 0; i < m_Enemy.Length; i++)
        {
            if (m_Enemy[i].m_SocketRoomID.CompareTo(_id) == 0)
            {
                break;
            }
        }
    }


    /// <summary>
    /// Announces readiness to the server and also records it locally, since this client's own ready
    /// state is set directly here.
    /// </summary>
    public void SendRematchReady()
    {
        RematchReadyEmit readyingame = new RematchReadyEmit();
        readyingame.id = PlayerInfo.getInstance().m_RoomSocketID;
        string jsonbody = JsonConvert.SerializeObject(readyingame);
        JSONObject EmitObject = JSONObject.Create(jsonbody);

        SocketIO.Testsingleton.getInstance().Emit("AgainGame", EmitObject);
        GameManager.getInstance().SetRestartGameReady(PlayerInfo.getInstance().m_RoomSocketID);
    }

    /// <summary>
    /// Shows every enemy whose hide flag is set, using the animation's SetHide with (true, false).
    /// </summary>
    public void ShowHidePeople()
    {
        for(int i=0; i<m_Enemy.Length; i++)
        {
            if(m_Enemy[i].m_isHideFlag == true)
            {
                m_Enemy[i].m_Animation.SetHide(true, false);
            }
        }
    }

    public void ReleaseJoystick()
    {
        m_JoyStick.ReleaseJoystick();
    }
}
