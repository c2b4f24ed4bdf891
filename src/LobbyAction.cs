/*
 * Runs the lobby screen. Start wires the exit and invite buttons, each playing the UI select sound
 * first. Update polls three public flags once per frame: a one-shot disconnect flag, a one-shot
 * invite-button refresh, and a host-ban countdown that returns to the title scene when time runs
 * out. OnEnable and OnDisable reset the flags and the canvases, so each visit to the lobby starts
 * from a known state. ExitToTitle is the single exit path, used by both the exit button and the
 * countdown.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class LobbyAction : MonoBehaviour {
    public GameObject m_HostWaitCanvas;
    public Canvas m_DisconnectCanvas;
    public Canvas m_IntentShareCanvas;

    public Button m_Btn_Invite;
    public Button m_Btn_Exit;

    public bool m_isHostBanCountDown = false;
    public float m_HostBanTime;

    float m_CurrentHostBanTime = 0;

    public bool m_InviteButtonRefresh;
    public bool m_DisconnectRefresh;

    void Awake()
    {
        // On a Korean system language, both button sprites are replaced with ones loaded from
        // Resources. Other languages keep the sprites assigned in the scene.
        if(Application.systemLanguage.ToString() == "Korean")
        {
            m_Btn_Invite.GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/button_invite");
            m_Btn_Exit.GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/button_exit");
        }
    }
    // Use this for initialization
    void Start () {

        m_Btn_Exit.onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            ExitToTitle();
        });

        m_Btn_Invite.onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            m_IntentShareCanvas.gameObject.SetActive(true);
        });

    }
	
	// Update is called once per frame
	void Update () {

        // The disconnect canvas is shown once and the flag is cleared. To show it again, the flag
        // must be set again.
        if(m_DisconnectRefresh == true)
        {
            m_DisconnectCanvas.gameObject.SetActive(true);
            m_DisconnectRefresh = false;
        }

        // While the flag is set, frame time accumulates. For example, with m_HostBanTime at 10,
        // ExitToTitle runs after about 10 seconds of frames. Clearing the flag zeroes the
        // accumulated time, so a later countdown starts from zero.
        if(m_isHostBanCountDown == true)
        {
            m_CurrentHostBanTime += Time.deltaTime;

            if(m_CurrentHostBanTime >= m_HostBanTime)
            {
                ExitToTitle();
            }
        }
        else
        {
            m_CurrentHostBanTime = 0;
        }



        // The invite button is visible only when this player is the host and has created a room.
        // Every other case hides it. The flag is cleared after one evaluation.
        if(m_InviteButtonRefresh == true)
        {
            if(PlayerInfo.getInstance().m_isHost == true)
            {
                if(PlayerInfo.getInstance().m_isCreateRoom == true)
                {
                    m_Btn_Invite.gameObject.SetActive(true);
                }
                else
                {
                    m_Btn_Invite.gameObject.SetActive(false);
                }
            }
            else
            {
                m_Btn_Invite.gameObject.SetActive(false);
            }
            m_InviteButtonRefresh = false;
        }
	}

    /// <summary>
    /// Clears the countdown and the disconnect flag so a re-enabled lobby does not inherit state
    /// from the previous visit. Players who are not host get the wait canvas.
    /// </summary>
    private void OnEnable()
    {
        m_CurrentHostBanTime = 0;
        m_DisconnectRefresh = false;
        m_CurrentHostBanTime = 0;
        m_isHostBanCountDown = false;

        if (PlayerInfo.getInstance().m_isHost == false)
        {
            m_HostWaitCanvas.SetActive(true);
        }

        // Logs an analytics event named after this GameObject each time the lobby is enabled.
        FirebaseAnalytics.LogEvent(gameObject.name);
    }

    /// <summary>
    /// Hides the invite button, the share canvas and the wait canvas, and clears both refresh
    /// flags. The next OnEnable therefore starts with this UI hidden.
    /// </summary>
    public void OnDisable()
    {
        m_Btn_Invite.gameObject.SetActive(false);
        m_IntentShareCanvas.gameObject.SetActive(false);
        m_InviteButtonRefresh = false;
        m_DisconnectRefresh = false;
        m_HostWaitCanvas.SetActive(false);
    }

    /// <summary>
    /// Runs in this order: close the socket, clear PlayerInfo's host and room state, refresh the
    /// user slot, then load TitleScene.
    /// </summary>
    public void ExitToTitle()
    {
        m_CurrentHostBanTime = 0;
        SocketIO.Testsingleton.getInstance().SocketCloseOnApplication();
        PlayerInfo.getInstance().ResetData();
        RefreshManager.getInstance().RefreshUserSlot();
        CustomSceneManager.getInstance().ChangeScene("TitleScene");
    }
}
