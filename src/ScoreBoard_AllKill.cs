/*
 * Builds the all-kill scoreboard each time it is enabled: one slot for each room entry, stacked
 * downward and keyed by socket ID. The background is sized to fit the widest slot and the lowest
 * one. Callers hide a slot or mark its player dead by ID. SetReady queues IDs that Update applies
 * to the slots' ready toggles. When every visible slot is ready, it loads the rematch wait scene.
 * OnDisable destroys the slots so the next enable rebuilds them from the current room list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class ScoreBoard_AllKill : MonoBehaviour
{
    public RectTransform m_BackgroundImageTransform;
    public ScoreBoard_AllKill_BaseFrame m_SlotPrefab;
    private ScoreBoard_AllKill_BaseFrame[] m_Slots;
    /// <summary>
    /// Keyed by room socket ID; Add throws if two entries share an ID.
    /// </summary>
    private Dictionary<string, ScoreBoard_AllKill_BaseFrame> m_ScoreSlotsDic;

    public int m_UserCount;
    //UserCount에 따른 BackGround Size 계산 필요.
    private Vector2 m_BackgroundFrameSize;

    //다시하기 활성화 여부
    private bool m_isRematch;

    //스위치문 상황에 따른 자동순서 변경으로 Queue를 사용해 데이터관리
    private Queue<string> m_SetReadyIDs;

    public void Init(List<RoomInfo> _infos)
    {
        m_SetReadyIDs = new Queue<string>();
        m_isRematch = false;
        Vector2 posVec = new Vector2(0, 0);
        m_BackgroundFrameSize = new Vector2(0, 0);

        m_UserCount = _infos.Count;

        m_ScoreSlotsDic = new Dictionary<string, ScoreBoard_AllKill_BaseFrame>();

        m_Slots = new ScoreBoard_AllKill_BaseFrame[m_UserCount];
        for (int i = 0; i < m_Slots.Length; ++i)
        {
            //create
            m_Slots[i] = Instantiate(m_SlotPrefab);
            m_Slots[i].transform.SetParent(transform);

            // Each slot is 40 units below the one before, so the third slot (i=2) sits at y -80.
            // SetPosition must run before GetSize, because GetSize reads the RectTransform that
            // SetPosition caches.
            m_Slots[i].SetPosition(0, -40.0f * i);
            m_Slots[i].SetName(_infos[i].m_UserName);
            posVec = m_Slots[i].GetSize();
            m_BackgroundFrameSize.x = Mathf.Max(m_BackgroundFrameSize.x, posVec.x);
            Debug.Log("NAme : " + _infos[i].m_UserName + "m_BackgroundFrameSize.x : " + m_BackgroundFrameSize.x);
            // Overwritten on each pass, so the last and lowest slot sets the height.
            m_BackgroundFrameSize.y = posVec.y;
            m_ScoreSlotsDic.Add(_infos[i].m_RoomSocketID, m_Slots[i]);
        }

        // Half this object's own size plus 10 is added as a margin on each axis.
        m_BackgroundFrameSize.x += (GetComponent<RectTransform>().sizeDelta.x * 0.5f + 10); // total width = GetSize + plus
        m_BackgroundFrameSize.y += (GetComponent<RectTransform>().sizeDelta.y * 0.5f + 10);
        m_BackgroundImageTransform.sizeDelta = m_BackgroundFrameSize;
    }
    // Start is called before the first frame update
    private void Start()
    {
    }

    private void OnEnable()
    {
        Init(PlayerInfo.getInstance().m_RoomInfoList);
    }
    //캐릭터가 죽으면 호출됨
    public void DisableScoreBase(string _id)
    {
        // Throws if the ID is not a key, so only IDs from the room list used in Init are valid.
        m_ScoreSlotsDic[_id].gameObject.SetActive(false);
    }

    public void SetAliveStateToDeath(string _id)
    {
        m_ScoreSlotsDic[_id].SetStateTextToDeath();
    }

    private void OnDisable()
    {
        for (int i = 0; i < m_Slots.Length; ++i)
        {
            DestroyObject(m_Slots[i].gameObject);
        }
    }
    // Update is called once per frame
    private void Update()
    {
        if (m_isRematch)
        {
            while (m_SetReadyIDs.Count > 0)
            {
                // The queue is drained here, so ready marks take effect in the frame loop.
                m_ScoreSlotsDic[m_SetReadyIDs.Dequeue()].m_ReadyToggle.isOn = true;
            }
            //ReadyToggle이 모두 활성화되면
            bool rematchFlag = true;
            foreach (var key in m_ScoreSlotsDic.Keys)
            {
                // Hidden slots are skipped, so removed players do not block the rematch.
                if (m_ScoreSlotsDic[key].gameObject.activeInHierarchy)
                {
                    if(!m_ScoreSlotsDic[key].m_ReadyToggle.isOn)
                    {
                        rematchFlag = false;
                        break;
                    }
                }
            }

            //게임씬 다시하기
            if (rematchFlag)
            {
                CustomSceneManager.getInstance().ChangeScene("RematchWaitScene");
                // Cleared only when the rematch starts; while someone is not ready, the check
                // repeats each frame.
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
