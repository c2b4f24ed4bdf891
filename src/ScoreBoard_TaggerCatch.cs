/*
 * Shows a tag-game scoreboard with one row per room member, keyed by room socket ID; rows are
 * built on each enable and destroyed on disable. SetTagger marks one row as tagger and every other
 * row as alive. SetAliveStateToDeath marks one row as dead, and DisableScoreBase hides a row.
 * SetReady queues IDs that Update marks ready. Once every active row is ready, the rematch wait
 * scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreBoard_TaggerCatch : MonoBehaviour {
    public RectTransform m_BackgroundImageTransform;
    public ScoreBoard_TaggerCatch_BaseFrame m_SlotPrefab;
    public int m_UserCount;

    //술래잡기에서는 다인원이 유동적으로 게임에 참여하니까,
    //껐다 켰다 해야 한다.
    private ScoreBoard_TaggerCatch_BaseFrame [] m_Slots;
    //이전 서버 소켓 아이디를 가지고 있으면, 껐다 킨 것과 같아서 다른 서버소켓 아이디가
    //오면 기존 값을 삭제 해 줘야 한다.

    private Dictionary<string, ScoreBoard_TaggerCatch_BaseFrame> m_ScoreSlotsDic;

    private Vector2 m_BackgroundFrameSize;

    public void Init(List<RoomInfo> _infos, int _taggerindex)
    {
        m_isRematch = false;
        m_SetReadyIDs = new Queue<string>();

        m_ScoreSlotsDic = new Dictionary<string, ScoreBoard_TaggerCatch_BaseFrame> ();
        Vector2 _posSize = new Vector2(0, 0);
        m_BackgroundFrameSize = new Vector2(0, 0);

        // Duplicate socket IDs make the dictionary Add throw. An empty list leaves the board with
        // only its padding.
        m_UserCount = _infos.Count;
        m_Slots = new ScoreBoard_TaggerCatch_BaseFrame[m_UserCount];
        for (int i = 0; i < m_Slots.Length; i++)
        {
            m_Slots[i] = Instantiate<ScoreBoard_TaggerCatch_BaseFrame>(m_SlotPrefab);
            m_Slots[i].transform.SetParent(transform);

            // Rows step down 40 units each, so the fourth row is at y = -120.
            m_Slots[i].SetPosition(0, -40 * i);
            m_Slots[i].SetName(_infos [i].m_UserName);
            _posSize = m_Slots [i].GetSize ();

            m_BackgroundFrameSize.x = Mathf.Max(m_BackgroundFrameSize.x, _posSize.x);
            Debug.Log("NAme : " + _infos[i].m_UserName +"m_BackgroundFrameSize.x : "+ m_BackgroundFrameSize.x);
            m_BackgroundFrameSize.y = _posSize.y;
            //_infos에는 본인까지 포함돼서 들어있으니까

            m_ScoreSlotsDic.Add(_infos [i].m_RoomSocketID, m_Slots[i]);
        }

        // The background takes the widest row width and the deepest row extent, each padded by
        // half this board's size plus 10.
        m_BackgroundFrameSize.x += GetComponent<RectTransform> ().sizeDelta.x * 0.5f + 10;
        m_BackgroundFrameSize.y += GetComponent<RectTransform>().sizeDelta.y * 0.5f + 10;

        m_BackgroundImageTransform.sizeDelta = m_BackgroundFrameSize;
    }

	void Start () {
    }

    void OnEnable()
    {
        // Rebuilds from the current room list each time the board is enabled.
        Init(PlayerInfo.getInstance().m_RoomInfoList, 3);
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
        m_ScoreSlotsDic[_id].gameObject.SetActive(false);
    }

    bool m_isRematch;
    Queue<string> m_SetReadyIDs;
	// Update is called once per frame
	void Update ()
    {
        if (m_isRematch == true)
        {
            // Drains every queued ID before the check, so several SetReady calls in one frame
            // count together. An ID that is not in the dictionary throws.
            while (m_SetReadyIDs.Count > 0)
            {
                m_ScoreSlotsDic[m_SetReadyIDs.Dequeue()].m_ReadyToggle.isOn = true;
            }
            bool _isall = true;
            foreach (string key in m_ScoreSlotsDic.Keys)
            {
                // Rows hidden by DisableScoreBase are not waited for.
                if (m_ScoreSlotsDic[key].gameObject.activeInHierarchy == true)
                {
                    if (m_ScoreSlotsDic[key].m_ReadyToggle.isOn == false)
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

    public void SetTagger(string _id)
    {
        //아이디가 같으면 술래로 바꾸고, 아니면 생존으로 바꾼다.
        foreach (string key in m_ScoreSlotsDic.Keys)
        {
            // Every row is rewritten on each call, so the previous tagger goes back to alive. An
            // ID that is not on the board leaves every row alive.
            if (key.CompareTo(_id) == 0)
            {
                m_ScoreSlotsDic[key].SetState(0);
            }
            else
            {
                m_ScoreSlotsDic[key].SetState(1);
            }
        }
    }

    public void SetAliveStateToDeath(string _id)
    {
        m_ScoreSlotsDic[_id].SetStateTextToDeath();
    }

    public void SetReady(string _id)
    {
        m_isRematch = true;
        m_SetReadyIDs.Enqueue(_id);
    }
}
