/*
 * Shows a stay-zone scoreboard with one slot per room member, keyed by room socket ID. Init runs
 * on every enable to build the slots and size the background, and OnDisable destroys them. Each
 * frame, SetStayZoneFillIncrease or SetStayZoneFillDecrease changes the local fill and draws it.
 * Each time the percent lands on a new multiple of ten, the fill is sent over the socket as a 0–10
 * step. SetStayZoneFillEnemy draws a received 0–10 step. A full local fill sets a win, and a full
 * remote fill sets a loss. SetReady queues IDs, and Update marks them ready before deciding
 * whether to change to the rematch scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreBoard_StayZone : MonoBehaviour {
    /// <summary>
    /// Local fill, in the same units as m_MaxStayZoneFill and kept between 0 and that maximum.
    /// </summary>
    private float m_CurrentStayZoneFill;
    /// <summary>
    /// Last multiple-of-ten percent that was sent. Increase and decrease both use it, so a value is
    /// not sent again while the fill hovers around it.
    /// </summary>
    private int m_PrevGuage;

    public float m_MaxStayZoneFill;
    public float m_IncreaseFillPerSecond;
    public float m_DecreaseFillPerSecond;

    public RectTransform m_BackgroundImageTransform;
    public ScoreBoard_StayZone_BaseFrame m_SlotPrefab;
    public int m_UserCount;

    //매치 존의 경우, 상대방이 1명이니까,
    //이걸 나갈때 껐다가 킬 것이 아니라, 인덱스만 바꿔서 킨다.
    private ScoreBoard_StayZone_BaseFrame [] m_Slots;
    /// <summary>
    /// Maps a room socket ID to its slot. Every lookup here throws KeyNotFoundException for an ID
    /// that was not given to Init.
    /// </summary>
    private Dictionary<string, ScoreBoard_StayZone_BaseFrame> m_ScoreSlotsDic;

    private Vector2 m_BackgroundFrameSize;

    /// <summary>
    /// Payload serialized to JSON for the "StayZonePercent" event. guage holds a 0–10 step, not a
    /// percent.
    /// </summary>
    public class StayZoneGuageEmit
    {
        public string id;
        public int guage;
    }
    StayZoneGuageEmit m_GuageEmit;

    // Use this for initialization
    public void Init(List<RoomInfo> _infos)
    { 
        m_isRematch = false;
        m_SetReadyIDs = new Queue<string>();
        m_GuageEmit = new StayZoneGuageEmit();

        m_PrevGuage = 0;
        //퍼센트를 프로그래스바에 반영하기 위해 필요한 데이터.
        m_CurrentStayZoneFill = 0;
              
        m_ScoreSlotsDic = new Dictionary<string, ScoreBoard_StayZone_BaseFrame>();
        Vector2 _posSize = new Vector2(0, 0);
        m_BackgroundFrameSize = new Vector2(0, 0);

        // The slot count follows the room list. Duplicate socket IDs make the dictionary Add below
        // throw.
        m_UserCount = _infos.Count;
        m_Slots = new ScoreBoard_StayZone_BaseFrame[m_UserCount];

        for (int i = 0; i < m_Slots.Length; i++)
        {
            m_Slots[i] = Instantiate<ScoreBoard_StayZone_BaseFrame>(m_SlotPrefab);
            m_Slots[i].transform.SetParent(transform);

            // Slots stack downward 40 units apart, so index 2 sits at y = -80.
            m_Slots[i].SetPosition(0, -40 * i);
            m_Slots[i].SetName(_infos [i].m_UserName);
            _posSize = m_Slots[i].GetSize();

            m_BackgroundFrameSize.x = Mathf.Max(m_BackgroundFrameSize.x, _posSize.x);
            Debug.Log("NAme : " + _infos[i].m_UserName + " // m_BackgroundFrameSize.x : "+ m_BackgroundFrameSize.x);
            // The height comes from the last slot, which GetSize reports as the deepest: its |y|
            // plus half its height.
            m_BackgroundFrameSize.y = _posSize.y;

            m_ScoreSlotsDic.Add(_infos [i].m_RoomSocketID, m_Slots[i]);
        }

        // Pads by half of this board's own size plus 10. Example: a widest slot of 200 and a board
        // width of 100 give 200 + 50 + 10 = 260.
        m_BackgroundFrameSize.x += GetComponent<RectTransform>().sizeDelta.x * 0.5f + 10;
        m_BackgroundFrameSize.y += GetComponent<RectTransform>().sizeDelta.y * 0.5f + 10;

        m_BackgroundImageTransform.sizeDelta = m_BackgroundFrameSize;
    }

    public void WinEmit()
    {
    }

    public void SetStayZoneFillEnemy(string _id, int _fill)
    {
        if (GameManager.getInstance().isGameEnd()) return;
        // The received value is a 0–10 step: 7 gives fillAmount 0.7 and the text "70%".
        m_ScoreSlotsDic[_id].m_Gauge.fillAmount = _fill * 0.1f;
        m_ScoreSlotsDic[_id].m_PercentText.text = string.Format("{0}%", _fill * 10);

        // At 80% or more the slot is asked to sound its alert. The slot itself limits this to once
        // per crossing.
        if (m_ScoreSlotsDic[_id].m_Gauge.fillAmount >= 0.8f)
        {
            // play sfx, flow by outta time option
            m_ScoreSlotsDic[_id].SetSoundPlay(true);
        }
        // A remote fill of 10 means the other player filled the zone, so the local result is a
        // loss.
        if (_fill == 10)
        {
            GameManager.getInstance().SetGameResult(ResultCanvasSetting.WINSTATE.LOSE);
        }
    }

    public void SetStayZoneFillIncrease(string _id)
    {
        if (GameManager.getInstance().isGameEnd()) return;
        // The fill grows with frame time. Example: with max 10, a rate of 2 per second and a 0.5 s
        // frame, it gains 1, giving fillAmount 0.1 and _guage 10.
        m_CurrentStayZoneFill += Time.deltaTime * m_IncreaseFillPerSecond;

        if (m_CurrentStayZoneFill >= m_MaxStayZoneFill)
        {
            m_CurrentStayZoneFill = m_MaxStayZoneFill;
        }

        m_ScoreSlotsDic[_id].m_Gauge.fillAmount = m_CurrentStayZoneFill / m_MaxStayZoneFill;
        // Truncated to a whole percent, so 0.299 shows as 29.
        int _guage = (int)(m_ScoreSlotsDic[_id].m_Gauge.fillAmount * 100);

        m_ScoreSlotsDic[_id].m_PercentText.text = string.Format("{0}%", _guage);

        // The rest runs only when the percent is exactly a multiple of ten and differs from the
        // last one sent. A frame that jumps past a multiple, such as 28 to 31, sends nothing for
        // it.
        if (_guage % 10 == 0)
        {
            if (m_PrevGuage != _guage)
            {
                Debug.Log("m_ScoreSlotsDic[_id].m_Gauge.fillAmount : " + m_ScoreSlotsDic[_id].m_Gauge.fillAmount);
                if (m_ScoreSlotsDic[_id].m_Gauge.fillAmount >= 0.8f)
                {
                    // play sfx, flow by outta time option
                    m_ScoreSlotsDic[_id].SetSoundPlay(true);
                }
                m_PrevGuage = _guage;
                //서버로 보낸다;

                ////여기서는 지금 현재가 몇 퍼센트인지만 넘겨주면 된다. 서버에서 이 값을 체크하면 되고,
                m_GuageEmit.id = PlayerInfo.getInstance().m_RoomSocketID;
                // Sent as tenths, so 60% goes out as 6, the same scale SetStayZoneFillEnemy reads.
                m_GuageEmit.guage = _guage / 10;
                string senddata = Newtonsoft.Json.JsonConvert.SerializeObject(m_GuageEmit);
                JSONObject sendobj = JSONObject.Create(senddata);
                SocketIO.Testsingleton.getInstance().Emit("StayZonePercent", sendobj);
                if (_guage >= 100)
                {
                    GameManager.getInstance().SetGameResult(ResultCanvasSetting.WINSTATE.WIN);
                }
            }
        }
    }

    public void SetStayZoneFillDecrease(string _id)
    {
        if (GameManager.getInstance().isGameEnd()) return;
        // Mirrors the increase path, but the fill stops at zero and no sound or result is set on
        // the way down.
        m_CurrentStayZoneFill -= Time.deltaTime * m_DecreaseFillPerSecond;

        if (m_CurrentStayZoneFill <= 0.0f)
        {
            m_CurrentStayZoneFill = 0.0f;
        }

        m_ScoreSlotsDic[_id].m_Gauge.fillAmount = m_CurrentStayZoneFill / m_MaxStayZoneFill;
        int _guage = (int)(m_ScoreSlotsDic[_id].m_Gauge.fillAmount * 100);

        m_ScoreSlotsDic[_id].m_PercentText.text = string.Format("{0}%", _guage);

        if (_guage % 10 == 0)
        {
            // Because m_PrevGuage is shared, a fall from 50 to 49 followed by a rise back to 50
            // sends nothing.
            if (m_PrevGuage != _guage)
            {
                m_PrevGuage = _guage;
                //서버로 보낸다;

                ////여기서는 지금 현재가 몇 퍼센트인지만 넘겨주면 된다. 서버에서 이 값을 체크하면 되고,
                m_GuageEmit.id = PlayerInfo.getInstance().m_RoomSocketID;
                m_GuageEmit.guage = _guage / 10;
                string senddata = Newtonsoft.Json.JsonConvert.SerializeObject(m_GuageEmit);
                JSONObject sendobj = JSONObject.Create(senddata);
                SocketIO.Testsingleton.getInstance().Emit("StayZonePercent", sendobj);
            }
        }
    }

    void Start()
    {
    }

    void OnEnable()
    {
        Init(PlayerInfo.getInstance().m_RoomInfoList);
    }

    void OnDisable()
    {
        for (int i = 0; i < m_Slots.Length; i++)
        {
            Object.DestroyObject(m_Slots[i].gameObject);
        }
    }

    public void DisableScoreBase(string _id)
    {
        // Hidden slots are skipped by the all-ready check in Update.
        m_ScoreSlotsDic[_id].gameObject.SetActive(false);
    }

    bool m_isRematch;
    Queue<string> m_SetReadyIDs;
    /// <summary>
    /// Queued ready IDs are applied here rather than in SetReady. The rematch scene then loads once
    /// every active slot's toggle is on, and the flag is cleared so the scene is requested only
    /// once.
    /// </summary>
    void Update()
    {
        if (m_isRematch == true)
        {
            while (m_SetReadyIDs.Count > 0)
            {
                m_ScoreSlotsDic[m_SetReadyIDs.Dequeue()].m_ReadyToggle.isOn = true;
            }

            bool _isall = true;
            foreach (string key in m_ScoreSlotsDic.Keys)
            {
                if (m_ScoreSlotsDic[key].gameObject.activeInHierarchy == true)
                {
                    if (m_ScoreSlotsDic [key].m_ReadyToggle.isOn == false)
                    {
                        _isall = false;
                        break;
                    }
                }
            }

            if (_isall == true)
            {
                CustomSceneManager.getInstance().ChangeScene("RematchWaitScene");
                m_isRematch = false;
            }
        }
    }

    public void SetReady(string _id)
    {
        m_isRematch = true;
        m_SetReadyIDs.Enqueue(_id);
    }

}
