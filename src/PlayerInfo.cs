/*
 * Keeps the local player's profile and current room/host state in a static instance read through
 * getInstance. Awake clears the room and host fields. OnEnable loads the game counts, nickname and
 * icon from SaveDataManager. SetNickName validates a name before storing and persisting it. The
 * room list is keyed by room socket id, and ResetData clears only the room and host state, which
 * LobbyAction.ExitToTitle relies on when leaving the lobby.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, so getInstance returns null until an instance has awoken.
    /// </summary>
    private static PlayerInfo instance;

    public string m_NickName;
    public string m_ProfileIcon;

    public int m_GameCount;
    public int m_WinCount;

    public string m_HostID;
    public bool m_isHost; 

    public string m_RoomSocketID;

    public List<RoomInfo> m_RoomInfoList;

    public bool m_isCreateRoom = false;
    public string m_CreateRoomUniqueID = "";

    public string m_NowAppVersion;
    public string m_LatestAppVersion;
    public static PlayerInfo getInstance()
    {
        return instance;
    }

    void Awake()
    {
        // Only the first instance is stored. A later one does not replace it, but it still resets
        // its own fields below.
        if (instance == null)
        {
            instance = this;
        }

        m_CreateRoomUniqueID = string.Empty;
        m_RoomSocketID = string.Empty;
        m_isCreateRoom = false;

        m_HostID = string.Empty;
        m_isHost = false;

        m_RoomInfoList = new List<RoomInfo>();
    }

    private void OnEnable()
    {
        m_GameCount = SaveDataManager.getInstance().GetTotalGameCount();
        m_WinCount = SaveDataManager.getInstance().GetWinGameCount();

        m_NickName = SaveDataManager.getInstance().GetNickName();
        // The icon name is "icon_" followed by the saved value, for example 3 becomes "icon_3".
        m_ProfileIcon = string.Format("icon_{0}", (SaveDataManager.getInstance().GetIcon()));
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// The name is cut to 9 characters, rejected if empty, trimmed, and rejected again if now
    /// empty. Names of two or more characters are then checked against reserved words. Every
    /// rejection shows a Korean or English popup and leaves m_NickName unchanged. For example, "
    /// GMalex" is cut to "  GMalex", trimmed to "GMalex", and rejected because of its "gm" prefix.
    /// </summary>
    public void SetNickName(string _name)
    {
        if(_name.Length > 9)
        {
            _name = _name.Substring(0, 9);
        }

        if(_name.Length == 0)
        {
            if (Application.systemLanguage.ToString() == "Korean")
            {
                RefreshManager.getInstance().NoticePopupRefresh("이름을 입력해 주세요.");
            }
            else
            {
                RefreshManager.getInstance().NoticePopupRefresh("Input Nickname");
            }
            return;
        }

        _name = _name.Trim();

        if(_name.Length == 0)
        {
            if (Application.systemLanguage.ToString() == "Korean")
            {
                RefreshManager.getInstance().NoticePopupRefresh("이름을 입력해 주세요.");
            }
            else
            {
                RefreshManager.getInstance().NoticePopupRefresh("Input Nickname");
            }
            return;
        }

        // A one-character name skips the reserved-word checks and is saved directly.
        if(_name.Length >= 2)
        {
            // Lowercasing makes the "gm" prefix check and the "[gm]" and "(gm)" substring checks
            // case-insensitive. The Korean word is checked on the name as typed.
            if (_name.ToLower().Substring(0, 2).CompareTo("gm") == 0)
            {
                if (Application.systemLanguage.ToString() == "Korean")
                {
                    RefreshManager.getInstance().NoticePopupRefresh("[GM]은 사용할 수 없습니다.");
                }
                else
                {
                    RefreshManager.getInstance().NoticePopupRefresh("[GM] is not available.");
                }
            }
            else
            {
                if (_name.ToLower().IndexOf("[gm]") != -1)
                {
                    if (Application.systemLanguage.ToString() == "Korean")
                    {
                        RefreshManager.getInstance().NoticePopupRefresh("[GM]은 사용할 수 없습니다.");
                    }
                    else
                    {
                        RefreshManager.getInstance().NoticePopupRefresh("[GM] is not available.");
                    }
                }
                else if (_name.ToLower().IndexOf("(gm)") != -1)
                {
                    if (Application.systemLanguage.ToString() == "Korean")
                    {
                        RefreshManager.getInstance().NoticePopupRefresh("[GM]은 사용할 수 없습니다.");
                    }
                    else
                    {
                        RefreshManager.getInstance().NoticePopupRefresh("[GM] is not available.");
                    }
                }
                else
                {
                    if (_name.IndexOf("운영자") != -1)
                    {
                        if (Application.systemLanguage.ToString() == "Korean")
                        {
                            RefreshManager.getInstance().NoticePopupRefresh("[운영자]는 사용할 수 없습니다.");
                        }
                        else
                        {
                            RefreshManager.getInstance().NoticePopupRefresh("[Operators] is not available.");
                        }
                    }
                    else
                    {
                        // An accepted name is both kept in memory and persisted through
                        // SaveDataManager.
                        m_NickName = _name;
                        SaveDataManager.getInstance().SetNickName(m_NickName);
                    }
                }
            }
        }
        else
        {
            m_NickName = _name;
            SaveDataManager.getInstance().SetNickName(m_NickName);
        }
    }

    /// <summary>
    /// Updates only the in-memory icon name. Nothing is saved here.
    /// </summary>
    public void SetProfileImage(string _icon)
    {
        m_ProfileIcon = _icon;
    }

    /// <summary>
    /// Adds the entry only if no existing entry has the same socket id, so repeated adds of one
    /// room keep a single entry.
    /// </summary>
    public void AddRoomInfo(string _roomsocketid, string _username, string _icon)
    {
        bool bExist = false;

        for(int i=0; i<m_RoomInfoList.Count; i++)
        {
            if(m_RoomInfoList[i].m_RoomSocketID.CompareTo(_roomsocketid) == 0)
            {
                bExist = true;
            }
        }

        if(bExist == false)
        {
            m_RoomInfoList.Add(new RoomInfo(_roomsocketid, _username, _icon));
        }
    }

    /// <summary>
    /// Removes the first entry with a matching socket id. With no match, the list is unchanged.
    /// </summary>
    public void RemoveRoomInfo(string _roomsocketid)
    {
        for (int i=0; i<m_RoomInfoList.Count; i++)
        {
            if(m_RoomInfoList[i].m_RoomSocketID.CompareTo(_roomsocketid) == 0)
            {
                m_RoomInfoList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Clears host, room and room-list state. The nickname, icon and game counts are kept.
    /// </summary>
    public void ResetData()
    {
        m_CreateRoomUniqueID = string.Empty;

        m_HostID = string.Empty;
        m_isHost = false;

        m_RoomSocketID = string.Empty;
        m_isCreateRoom = false;

        m_RoomInfoList.Clear();
    }
}
