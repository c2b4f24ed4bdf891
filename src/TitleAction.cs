/*
 * Drives the title screen. When enabled it resets game state, restores the saved profile, starts
 * the menu music and banner, and connects or reconnects the socket in a coroutine. Quick match and
 * create room each check the nickname and the connection, emit VersionCheck, and open the waiting
 * canvas. They pass Button_QuickMatch or Button_CreateRoom as its success callback and
 * VersionInvalid as its fail callback. Those callbacks build a RoomID and emit QuickRoom or
 * MakeRoom. Update acts on two flags: it logs one analytics event per enable and shows any pending
 * system notice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Firebase.Analytics;

public class TitleAction : MonoBehaviour
{
    /// <summary>
    /// Newtonsoft serializes this with the field names as JSON keys. Quick match leaves secret
    /// null, so it is written as a null value.
    /// </summary>
    private class RoomID
    {
        public string players;
        public string icon;
        public string secret;
    }

    public GameObject m_UpdateCanvas;

    public WaitingCanvas m_WaitingCanvas;
    public Canvas m_JoinPopupCanvas;

    public InputField m_NickNameInputField;
    public Button m_Btn_QuickMatch;
    public Button m_Btn_CreateRoom;
    public Button m_Btn_JoinRoom;

    public Canvas m_SystemNoticeCanvas;
    public bool m_SystemNoticeFlag;
    public string m_SystemNoticeStr;

    private bool m_AnalOn;
    public GameObject m_MainCamera;

    /// <summary>
    /// Stays false until the first connect, and decides which branch WebSocketConnect takes.
    /// </summary>
    bool aftersocketconnect ;

    public void OnDisable()
    {
        // Hiding the waiting canvas here matters because the quick match and create room handlers
        // refuse to start while it is still active.
        if(m_WaitingCanvas.gameObject.activeInHierarchy)
        {
            m_WaitingCanvas.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        aftersocketconnect = false;

		Admob.getInstance ().Init ();
    }

    // Use this for initialization
    void Start()
    {
        m_Btn_QuickMatch.onClick.AddListener(() =>
        {
            if (m_NickNameInputField.text.Length == 0)
            {
                m_NickNameInputField.Select();
            }
            else
            {
                // Taps are ignored while the socket is down or the waiting canvas is already
                // showing, so a second tap during a wait sends no second VersionCheck.
                if (SocketIO.Testsingleton.getInstance().isWebSocketConnected() == true && !m_WaitingCanvas.gameObject.activeInHierarchy)
                {
                    SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

                    SocketIO.Testsingleton.getInstance().Emit("VersionCheck");

                    // Compares the name of the SystemLanguage enum value, so only a Korean system
                    // language gets the Korean text.
                    if (Application.systemLanguage.ToString() == "Korean")
                    {
                        m_WaitingCanvas.SetText("방을 찾는중");
                    }
                    else
                    {
                        m_WaitingCanvas.SetText("Find Room");
                    }

                    // The waiting canvas gets Button_QuickMatch as its success callback and
                    // VersionInvalid, which shows the update canvas, as its fail callback.
                    m_WaitingCanvas.SetProgressAfterSuccessFunc(Button_QuickMatch);
                    m_WaitingCanvas.SetProgressAfterFailFunc(VersionInvalid);

                    m_WaitingCanvas.gameObject.SetActive(true);
                }
                
            }
        });

        m_Btn_CreateRoom.onClick.AddListener(() =>
        {
            if (m_NickNameInputField.text.Length == 0)
            {
                m_NickNameInputField.Select();
            }
            else
            {
                if (SocketIO.Testsingleton.getInstance().isWebSocketConnected() == true && !m_WaitingCanvas.gameObject.activeInHierarchy)
                {
                    SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

                    SocketIO.Testsingleton.getInstance().Emit("VersionCheck");

                    if (Application.systemLanguage.ToString() == "Korean")
                    {
                        m_WaitingCanvas.SetText("방을 생성중");
                    }
                    else
                    {
                        m_WaitingCanvas.SetText("Create Room");
                    }

                    m_WaitingCanvas.SetProgressAfterSuccessFunc(Button_CreateRoom);
                    m_WaitingCanvas.SetProgressAfterFailFunc(VersionInvalid);


                    m_WaitingCanvas.gameObject.SetActive(true);
                }
            }
        });

        m_Btn_JoinRoom.onClick.AddListener(() =>
        {
            // Join plays the click before any check. Button_JoinRoom does the nickname test
            // itself.
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
             
            Button_JoinRoom();
        });

        // Unity runs OnEnable before Start, so this shows the nickname that OnEnable just loaded
        // from saved data. Later re-enables do not refill the field.
        m_NickNameInputField.text = PlayerInfo.getInstance().m_NickName;

        // Other languages keep the placeholder text and the button sprites already set on the
        // objects.
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_NickNameInputField.placeholder.GetComponent<Text>().text = "닉네임을 입력하세요.";
            m_Btn_QuickMatch.GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/button_quick_mach");
            m_Btn_CreateRoom.GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/button_with_make");
            m_Btn_JoinRoom.GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/button_with_in");
        }
    }

    public void Invoketemp()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (m_AnalOn == true)
        {
            // m_AnalOn is set in OnEnable and cleared here, so one event named after this object
            // is logged per enable.
            FirebaseAnalytics.LogEvent(gameObject.name);

            m_AnalOn = false;
        }

        // Shows the notice once each time the flag is raised. OnEnable clears the flag, so a
        // notice raised while the screen is disabled is dropped.
        if (m_SystemNoticeFlag == true)
        {
            m_SystemNoticeCanvas.gameObject.SetActive(true);
            m_SystemNoticeCanvas.GetComponent<SystemNoticeCanvas>().m_Text.text = m_SystemNoticeStr;
            m_SystemNoticeFlag = false;
        }
    }

    void OnEnable()
    {
        m_MainCamera.SetActive(true);

        GameManager.getInstance().m_CountDown = false;
        m_SystemNoticeFlag = false;
        m_AnalOn = true;

        PlayBGM();

        GameManager.getInstance().m_isGameStart = false;
        GameManager.getInstance().ModeInit();

        if (PlayerInfo.getInstance() != null)
        {
            PlayerInfo.getInstance().m_GameCount = SaveDataManager.getInstance().GetTotalGameCount();
            PlayerInfo.getInstance().m_WinCount = SaveDataManager.getInstance().GetWinGameCount();
            PlayerInfo.getInstance().m_NickName = SaveDataManager.getInstance().GetNickName();
            // The saved icon number becomes a name: a saved icon of 3 gives icon_3.
            PlayerInfo.getInstance().m_ProfileIcon = string.Format("icon_{0}", SaveDataManager.getInstance().GetIcon());
        }

        // Runs only on re-enables after the first connect, and marks emits as complete before the
        // reconnect coroutine starts.
        if (aftersocketconnect == true)
        {
            SocketListener.getInstance().m_isEmitComplete = true;

    
        }
          
        StartCoroutine(WebSocketConnect());
        StartCoroutine(CoroutineShowbanner());
    }
    IEnumerator CoroutineShowbanner()
    {
        // The banner is shown only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        Admob.getInstance().ShowBanner();
    }

    IEnumerator WebSocketConnect()
    {
        // On the first connect, polls every 0.02 s until SocketListener reports its emits
        // complete, then connects once and remembers that it did.
        if(aftersocketconnect == false)
        {
            while (SocketListener.getInstance().m_isEmitComplete == false)
            {
                yield return new WaitForSeconds(0.02f);
            }
            SocketIO.Testsingleton.getInstance().Connect();
            aftersocketconnect = true;
        }
        else
        {
            // On later enables, polls every 0.02 s until the socket reports disconnected, then
            // connects again. While the socket stays connected, the loop keeps waiting.
            while (true)
            {
                if (SocketIO.Testsingleton.getInstance().isWebSocketConnected() == false)
                {
                    break;
                }
                yield return new WaitForSeconds(0.02f);
            }
            Debug.Log("yield Connect");
            SocketIO.Testsingleton.getInstance().Connect();
        }
        

    }
    

    public void PlayBGM()
    {
        SoundManager.GetInstance().PlayBGM("bgm");
    }

    public void Button_JoinRoom()
    {
        if (m_NickNameInputField.text.Length == 0)
        {
            m_NickNameInputField.Select();
        }
        else
        {
            m_JoinPopupCanvas.gameObject.SetActive(true);          
        }
    }

    public void Button_CreateRoom()
    {
        if (m_NickNameInputField.text.Length == 0)
        {
            m_NickNameInputField.Select();
        }
        else
        {
            // Player data is reset before the room request. The new ID is stored on PlayerInfo and
            // also sent as the room's secret.
            PlayerInfo.getInstance().ResetData();

            RoomID roomID = new RoomID();
            roomID.players = PlayerInfo.getInstance().m_NickName;

            roomID.icon = PlayerInfo.getInstance().m_ProfileIcon;

            PlayerInfo.getInstance().m_CreateRoomUniqueID = GetUniqueID();

            roomID.secret = PlayerInfo.getInstance().m_CreateRoomUniqueID;

            string roomJson = Newtonsoft.Json.JsonConvert.SerializeObject(roomID);
            JSONObject json = JSONObject.Create(roomJson);
            SocketIO.Testsingleton.getInstance().Emit("MakeRoom", json);
        }
    }

    public void Button_QuickMatch()
    {
        if (m_NickNameInputField.text.Length == 0)
        {
            m_NickNameInputField.Select();
        }
        else
        {
            // Checks IsConnected, not the isWebSocketConnected test that the button handler used.
            if (SocketIO.Testsingleton.getInstance().IsConnected)
            {
                PlayerInfo.getInstance().ResetData();

                RoomID roomID = new RoomID();
                roomID.players = PlayerInfo.getInstance().m_NickName;
                roomID.icon = PlayerInfo.getInstance().m_ProfileIcon;

                string roomJson = Newtonsoft.Json.JsonConvert.SerializeObject(roomID);
                JSONObject json = JSONObject.Create(roomJson);
                SocketIO.Testsingleton.getInstance().Emit("QuickRoom", json);
            }
        }
    }

    public void VersionInvalid()
    {
        m_UpdateCanvas.SetActive(true);
    }


    public string GetUniqueID()
    {
        // Four random bytes become an unsigned value reduced modulo 1,000,000,000, so randomValue
        // ranges from 0 to 999,999,999 and fits in an int.
        byte[] randomBytes = new byte[4];
        using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            rng.GetBytes(randomBytes);
        }
        int randomValue = (int)(System.BitConverter.ToUInt32(randomBytes, 0) % 1000000000u);
        // The reference moment is eight hours after the Unix epoch, so timestamp equals Unix
        // seconds minus 28,800.
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;

        // Both numbers are written as unpadded uppercase hex after the fixed prefix, and
        // Convert.ToInt32 rounds the seconds to the nearest integer. For example, 1000 s and a
        // random value of 255 give the prefix followed by -3E8-FF.
        string uniqueID = "CYVINOR" + "-" +
            string.Format("{0:X}", System.Convert.ToInt32(timestamp)) +
              "-" +
          string.Format("{0:X}", randomValue);
        Debug.Log("Generated Unique ID");
        return uniqueID;
    }
}
