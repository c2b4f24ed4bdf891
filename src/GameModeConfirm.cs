/*
 * Drives lobby mode selection and game start. When the host ends a page choice on m_MapSelector,
 * it is broadcast as StageChoice. The start button, for the host only, picks a concrete mode and
 * map index and emits ReadyForGame through the socket singleton. DoGameStart stores the resulting
 * choice in GameManager and raises a flag that Update turns into showing the countdown. Showing or
 * hiding the host-only controls is likewise requested by a flag and applied in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeConfirm : MonoBehaviour
{
    public Scroll_MapSelect m_MapSelector;
    public MapLoader m_MapLoader;
    public ModeChangeListener m_ModeChangeListener;

    /// <summary>
    /// AllButtonInteractive treats the last element apart, toggling its child Text components
    /// instead of an Image, so the array must hold at least one object.
    /// </summary>
    public GameObject[] m_HostMapSelectObjects;

    public Image m_Btn_Start;

    private int m_SelectedMode;
    private ModeName m_ModeName;

    class ModeName
    {
        public string name;
    }

    /// <summary>
    /// Serialized by Json.NET to origin, name and rand, with name carrying the mode number as a
    /// string. It is allocated in Start, which the start button handler relies on.
    /// </summary>
    private ModeName2 m_ModeName2;
    class ModeName2
    {
        public int origin;
        public string name;
        public int rand;
    }

    public GameStartTimer m_GameStartTimer;
    public bool m_GameStartTimerFlag;

    /// <summary>
    /// 0 means nothing pending; 1 hides and 2 shows every object in m_HostMapSelectObjects on the
    /// next Update.
    /// </summary>
    private int m_ModeSelectUIRefreshFlag;
    private void Awake()
    {
        m_ModeSelectUIRefreshFlag = 0;
        m_GameStartTimerFlag = false;

        m_Btn_Start.GetComponent<Button>().onClick.AddListener(() => {
            if (PlayerInfo.getInstance().m_isHost)
            {
                SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

                // Starting needs more than one entry in m_RoomInfoList. When the host is alone,
                // only the Windows editor may start, and other platforms get a localized notice.
                if (PlayerInfo.getInstance().m_RoomInfoList.Count > 1)
                {
                    // Turning off raycasts, including on the start button itself, stops further
                    // presses until OnEnable or the mobile single-player branch in Update turns
                    // them back on.
                    AllButtonInteractive(false);
                    RefreshManager.getInstance().m_LobbyAction.m_isHostBanCountDown = false;

                    m_ModeName2.origin = m_SelectedMode;
                    var mode = m_SelectedMode;
                    // For MODE_RANDOM a real mode 0 to 4 is drawn for the map list, and origin
                    // keeps MODE_RANDOM so the room still reports the random choice.
                    if (m_SelectedMode == (int)GameManager.STAGEMODE.MODE_RANDOM)
                    {
                        mode = Random.Range(0, (int)GameManager.STAGEMODE.MODE_RANDOM);
                        m_ModeName2.name = string.Format("{0}", mode);
                    }
                    else
                    {
                        m_ModeName2.name = string.Format("{0}", mode);
                    }
                    // The map index is drawn from the map list of mode, the chosen real mode, so
                    // it is always in range for that mode.
                    m_ModeName2.rand = Random.Range(0, m_MapLoader.m_Maps[mode].GameObjectArray.Length);
                    // Example: MODE_RANDOM drawn as real mode 2 with map index 3 gives origin
                    // equal to the MODE_RANDOM value, name "2" and rand 3.
                    string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(m_ModeName2);
                    JSONObject j = JSONObject.Create(jsonString);
                    SocketIO.Testsingleton.getInstance().Emit("ReadyForGame", j);

                    //시작할때
                }
                else//방인원 혼자인상태
                {
                    // Repeats the multi-player sequence above step for step, so a change to one
                    // branch belongs in both.
                    if (Application.platform == RuntimePlatform.WindowsEditor)//에디터
                    {
                        AllButtonInteractive(false);
                        RefreshManager.getInstance().m_LobbyAction.m_isHostBanCountDown = false;

                        m_ModeName2.origin = m_SelectedMode;
                        var mode = m_SelectedMode;
                        if (m_SelectedMode == (int)GameManager.STAGEMODE.MODE_RANDOM)
                        {
                            mode = Random.Range(0, (int)GameManager.STAGEMODE.MODE_RANDOM);
                            m_ModeName2.name = string.Format("{0}", mode);
                        }
                        else
                        {
                            m_ModeName2.name = string.Format("{0}", mode);
                        }
                        m_ModeName2.rand = Random.Range(0, m_MapLoader.m_Maps[mode].GameObjectArray.Length);
                        string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(m_ModeName2);
                        JSONObject j = JSONObject.Create(jsonString);
                        SocketIO.Testsingleton.getInstance().Emit("ReadyForGame", j);
                    }
                    else//그 외 플랫폼
                    {
                        if (Application.systemLanguage.ToString() == "Korean")
                            RefreshManager.getInstance().RefreshChat_Lobby_Notice("혼자서는 시작할 수 없습니다.");
                        else
                            RefreshManager.getInstance().RefreshChat_Lobby_Notice("You can't start by yourself.");
                    }
                }
            }

            });

        if (Application.systemLanguage.ToString() == "Korean")
            m_Btn_Start.GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/button_start");
    }

    public void AllButtonInteractive(bool _b)
    {
        // Stops one short of the end, because the last object is handled below through its Text
        // children.
        for (int i = 0; i < m_HostMapSelectObjects.Length-1; ++i)
        {
            m_HostMapSelectObjects[i].GetComponent<Image>().raycastTarget = _b;
        }
        Text[] temptexts = m_HostMapSelectObjects[m_HostMapSelectObjects.Length - 1].GetComponentsInChildren<Text>();
        foreach(Text ele in temptexts)
        {
            ele.raycastTarget = _b;
        }
        m_Btn_Start.raycastTarget = _b;
    }

    private void OnEnable()
    {
        m_MapSelector.SetPage(0);
        m_GameStartTimerFlag = false;

        ModeSelectUIRefresh();
        AllButtonInteractive(true);
    }

    /// <summary>
    /// Arguments match origin, name and rand of ReadyForGame. Only a flag is set here; the timer
    /// object is activated by the next Update.
    /// </summary>
    public void DoGameStart(int _originmode, int _stage, int _rand)
    {
        GameManager.getInstance().m_RoomBaseModeType = (GameManager.STAGEMODE)_originmode;
        GameManager.getInstance().m_ModeType = (GameManager.STAGEMODE)_stage;
        GameManager.getInstance().m_ModeRand = _rand;

        m_GameStartTimerFlag = true;
    }

    private void Start()
    {
        m_ModeName2 = new ModeName2();
        m_ModeName = new ModeName();
        m_SelectedMode = 0;
    }

    /// <summary>
    /// GameManager's mode is set locally first, then the room is told through the payload
    /// {"name":"&lt;mode&gt;"}.
    /// </summary>
    public void StageChoieEmit()
    {
        GameManager.getInstance().m_ModeType = (GameManager.STAGEMODE)m_SelectedMode;
        m_ModeName.name = string.Format("{0}", m_SelectedMode);
        string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(m_ModeName);

        JSONObject j = JSONObject.Create(jsonString);

        UnityEngine.Debug.Log("temp2 : " + j.ToString());
        SocketIO.Testsingleton.getInstance().Emit("StageChoice", j);
    }

    // Update is called once per frame
    void Update()
    {
        // m_isSelectEnd is cleared for every player, but only the host reads the page, animates
        // and emits, so a guest's scroll sends nothing.
        if (m_MapSelector.m_isSelectEnd)
        {
            if (PlayerInfo.getInstance().m_isHost)
            {
                m_SelectedMode = m_MapSelector.GetCurrentPage();
                Debug.Log("Mode : " + m_SelectedMode);
                m_ModeChangeListener.DoAnimation(m_SelectedMode);
                StageChoieEmit();
            }
            m_MapSelector.m_isSelectEnd = false;
        }

        if (m_GameStartTimerFlag)
        {
            m_GameStartTimer.gameObject.SetActive(true);
            m_GameStartTimerFlag = false;
        }

        // On Android and iOS, if the room drops to one entry while the countdown shows, the
        // countdown is hidden and the controls unlocked.
        if (m_GameStartTimer.gameObject.activeInHierarchy)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (PlayerInfo.getInstance().m_RoomInfoList.Count == 1)
                {
                    m_GameStartTimer.gameObject.SetActive(false);
                    AllButtonInteractive(true);
                }
            }
        }

        if(m_ModeSelectUIRefreshFlag == 1)
        {
            for (int i = 0; i < m_HostMapSelectObjects.Length; ++i)
            {
                m_HostMapSelectObjects[i].SetActive(false);
            }
            m_ModeSelectUIRefreshFlag = 0;
        }
        else if (m_ModeSelectUIRefreshFlag == 2)
        {
            for (int i = 0; i < m_HostMapSelectObjects.Length; ++i)
            {

                m_HostMapSelectObjects[i].SetActive(true);
            }
            m_ModeSelectUIRefreshFlag = 0;
        }
    }

    private void OnDisable()
    {
        // Cancels a running countdown and drops pending flags, so the next enable starts clean
        // from page 0.
        m_GameStartTimer.gameObject.SetActive(false);
        m_ModeSelectUIRefreshFlag = 0;
        m_GameStartTimerFlag = false;
        m_SelectedMode = 0;
        m_MapSelector.SetPage(0);

    }

    public void ModeSelectUIRefresh()
    {
        {
            // The host gets 2, which shows the map controls; any other player gets 1, which hides
            // them.
            if (PlayerInfo.getInstance().m_isHost)
                m_ModeSelectUIRefreshFlag = 2;
            else
                m_ModeSelectUIRefreshFlag = 1;
        }
    }
}
