/*
 * Collects UI refresh requests from other code and routes them to scene components such as the
 * lobby, title, chat, slot and mode panels, reached through a static instance. Some requests act
 * at once by forwarding to those components. Others only store a flag and data, and Update acts on
 * them during the next frame: the join sound, the notification canvas and hiding the host-wait
 * object. Other requests set flags on TitleAction, LobbyAction, MapLoader or the rematch scene,
 * which those components read later.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.iOS;
using System;

public class RefreshManager : MonoBehaviour
{

    public GameObject m_HostWait;
    public NotificationCanvas m_NotificationCanvas;

    // çŜą ć”ä»¶
    public MapLoader m_MapLoader;

    // ăżă€ăă«ăźć·æ°
    public TitleAction m_TitleAction;

    // ăăăăźć·æ°
    public LobbyAction m_LobbyAction;

    // ć„ćŁć°ç”èŁ
    public UserSlotAdder m_SlotAdder;

    // ă˛ăŒă ă«ăźă
    public GameModeConfirm m_GameModeConfirm;

    // ăăŁăă­ćŽĄç¶ć€ç€ș
    public Chat_Lobby m_ChatLobby;

    // ă˛ăŒă ć Žćć€ç€șăăŁăă­ćŽĄç¶ć€ç€ș
    public Chat_Ingame m_ChatInagame;

    //ăŞăăăčă

    /// <summary> ĺ°ćĽé </summary>
    private static RefreshManager instance = null;

    /// <summary>
    /// Set together with m_NotificationText by RefreshNotification and cleared by Update once the
    /// canvas is shown.
    /// </summary>
    private bool m_NotificationFlag;
    private string m_NotificationText;

    //**** ăĄăăăźă  ć”ćŽş ********

    /// <summary> ăĄăăăźă  ć”ćŽş </summary>
    public RematchWaitSceneAction m_RematchScene;

    //********* --------- ********

    // ć„ćSE
    public bool m_JoinSoundFlag;

    private bool m_HostWaitFlag;

    /// <summary>
    /// Returns null until some instance has run Awake.
    /// </summary>
    public static RefreshManager getInstance()
    {
        return instance;
    }

    void Awake()
    {
		// Only the first instance to wake becomes the shared instance, and later ones never
		// replace it.
		if( instance == null )
        {
            instance = this;
		}
    }

    private void Start()
    {
        // A RefreshNotification request made before Start runs is discarded here.
        m_NotificationFlag = false;
    }

    /// <summary>ăŞăăŹăŻăă”ăżćç”Ąć°ăŞć</summary>
    public void OnEnable()
    {
        // Clears any join-sound request left pending while the object was disabled, so it does not
        // play on re-enable.
        m_JoinSoundFlag = false;
    }

    /// <summary>
    /// Each flag is cleared right after it is handled, so one request gives one action.
    /// </summary>
    private void Update()
    {
        // ć„ćSEćČĄ
        if (m_JoinSoundFlag)
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_JoinExit);
            m_JoinSoundFlag = false;
        }

        if(m_NotificationFlag)
        {
            m_NotificationCanvas.m_Text.text = m_NotificationText;
            m_NotificationCanvas.gameObject.SetActive(true);
            m_NotificationCanvas.SetOpen();
            m_NotificationFlag = false;
        }

        if (m_HostWaitFlag)
        {
            // Hides the host-wait object half a second after the request rather than in the same
            // frame.
            Invoke("InvokeHostWaitExit", 0.5f);
            m_HostWaitFlag = false;
        }
    }

    private void InvokeHostWaitExit()
    {
        m_HostWait.SetActive(false);
    }

    // ć„ćăŚăźă¶ăŻććżæŽ
    public void RefreshUserSlot()
    {
        // Empties every slot first, so slots beyond the current room list are left blank.
        for (int j = 0; j < m_SlotAdder.m_UserSlot.Length; j++)
        {
            m_SlotAdder.m_UserSlot[j].ResetUI();
        }

        // ăŞăšăçŞçĽăĺșć
        List<RoomInfo> player_data = PlayerInfo.getInstance().m_RoomInfoList;

        // Fills slots in list order, so the list must hold no more entries than m_UserSlot or
        // indexing fails.
        for (int j = 0; j < PlayerInfo.getInstance().m_RoomInfoList.Count; j++)
        {
            m_SlotAdder.m_UserSlot[j].m_Icon = player_data[j].m_Icon;
            m_SlotAdder.m_UserSlot[j].m_NickName = player_data[j].m_UserName;
            m_SlotAdder.m_UserSlot[j].RefreshUI();
        }
    }

    // ă˛ăŒă ă«ăźăçŽĄçć€ç€ş
    public void RefreshModeSelect()
    {
        m_GameModeConfirm.ModeSelectUIRefresh();
        m_GameModeConfirm.m_ModeChangeListener.ModeImageShowSetting();
    }

    // ă˛ăŒă ă«ăźăăŽă˘ăăĄăźăˇă§ăłçŽĄçć€ç€ş
    public void RefreshModeAnimation(int _mode)
    {
        Debug.Log("RefreshModeAnimation");
        // The raw int is cast to the enum with no range check and stored before the animation is
        // started.
        GameManager.getInstance().m_ModeType = (GameManager.STAGEMODE)_mode;
        m_GameModeConfirm.m_ModeChangeListener.DoAnimation(_mode);
    }


    private void CheckSocketFunctionCall()
    {
        // ăă§ăăŻăŽăżăŻćć¨ć­˘
        return;
    }

    /////////////// ăĄăăťăźă¸é˘ĺ ///////////////


    // ăăŁăă­ăŤă˘ăăă
    public void RefreshChat_Lobby(string _name, string _comment)
    {
        m_ChatLobby.RefreshTextScroll(_name, _comment);
    }

    // ăăŁăă­ăŤă˘ăăă ăˇăšăă ĺ°ç¨
    public void RefreshChat_Lobby_Notice(string _comment)
    {
        // _comment is a format string whose {0} receives the host ban time cast to int.
        m_ChatLobby.RefreshTextScroll_Notice(string.Format(_comment, (int)m_LobbyAction.m_HostBanTime));
    }

    // ăăŁăă­ă˛ăźă éĺ¸ç¨
    public void RefreshChat_Ingame(string _name, string _comment)
    {
        m_ChatInagame.RefreshTextScroll(_name, _comment);
    }

    // ăăŁăă­ă˛ăźă éĺ¸ç¨ăˇăšăă ĺ°ç¨
    public void AddSystemChat_Ingame(string _comment)
    {
        m_ChatInagame.RefreshSystemTextScroll(_comment);
    }

    //********** ăĄăăăźă  ć”ćŽş ***********

    /// <summary>
    /// ăĄăăăźă éĺ§
    /// </summary>
    public void RematchStart(int _originmode, int _stage, int _rand)
    {
        GameManager.getInstance().m_RoomBaseModeType = (GameManager.STAGEMODE)_originmode;
        GameManager.getInstance().m_ModeType = (GameManager.STAGEMODE)_stage;
        GameManager.getInstance().m_ModeRand = _rand;
        // Stores the modes and random value before raising the flag, so the rematch scene reads
        // the new values.
        m_RematchScene.m_Flag = true;
    }

    //********** --------------- ***********

    /// <summary>
    /// ĺć°ä¸čśłăŤăăéĺ§ĺ¤Žĺ¤ąć
    /// </summary>
    /// <param name="_text">ć¸ĄăăĄăăťăźă¸</param>
    public void JoinRoomErrorPopupRefresh(string _text)
    {
        // The popup is shown by TitleAction when it reads this flag.
        m_TitleAction.m_SystemNoticeFlag = true;
        m_TitleAction.m_SystemNoticeStr = _text;
    }


    /// <summary>
    /// Inputfield ăŽé¨ĺ ćĺéżăăŻăă
    /// </summary>
    public void SetInputFieldTrim()
    {
        m_TitleAction.m_NickNameInputField.text = m_TitleAction.m_NickNameInputField.text.Trim();
    }

    /// <summary> ăżă¤ăăŤĺşçŤŻćç¤şăĄăăťăźă¸</summary>
    public void NoticePopupRefresh(string _text)
    {
        m_TitleAction.m_SystemNoticeFlag = true;
        m_TitleAction.m_SystemNoticeStr = _text;
        // Also clears the nickname field, unlike JoinRoomErrorPopupRefresh.
        m_TitleAction.m_NickNameInputField.text = string.Empty;
    }


    public void DisconnectUIRefresh()
    {
        // Only the lobby and game scenes react, and in any other scene the call does nothing.
        if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("LobbyScene") == 0)
        {
            m_LobbyAction.m_DisconnectRefresh = true;
        }
        else if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
        {
            m_MapLoader.m_DisconnectRefresh = true;
        }
    }

    public void RefreshNotification(string _str)
    {
        // Calls made before the next Update overwrite the text, so only the last one is shown.
        m_NotificationText = _str;
        m_NotificationFlag = true;
    }

    public void HostWaitEnd()
    {
    }
}
