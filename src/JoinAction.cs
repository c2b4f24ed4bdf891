/*
 * Runs the join-room popup, where the player types or pastes a room ID. Pressing enter triggers a
 * version check, and the join request is sent only after that check. The enter path resets
 * PlayerInfo, shows the title screen's waiting canvas and registers EnterGame and VersionInvalid
 * as that canvas's callbacks. EnterGame stores the typed ID in PlayerInfo, sends it with the
 * nickname and icon as MakeToJoinRoom, and then hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class JoinAction : MonoBehaviour {

    public InputField m_RoomIDInputField;
    public Button m_Btn_Paste;
    public Button m_Btn_Close;
    public Button m_Btn_EnterGame;

    // Use this for initialization
    void Start () {
        m_Btn_Paste.onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            PasteRoomID();
        });

        m_Btn_EnterGame.onClick.AddListener(() =>
        {
            // An empty field sends nothing and only moves focus back to the input. Any non-empty
            // text is accepted here without checking its format.
            if(m_RoomIDInputField.text.Length > 0)
            {
                PlayerInfo.getInstance().ResetData();
                SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

                // EnterGame runs as the waiting canvas's success callback and VersionInvalid as
                // its failure callback, so the room request is only sent after this check
                // succeeds.
                SocketIO.Testsingleton.getInstance().Emit("VersionCheck");

                if (Application.systemLanguage.ToString() == "Korean")
                {
                    RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetText("방을 찾는중");
                }
                else
                {
                    RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetText("Find Room");
                }

                RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetProgressAfterSuccessFunc(EnterGame);
                RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.SetProgressAfterFailFunc(VersionInvalid);
                RefreshManager.getInstance().m_TitleAction.m_WaitingCanvas.gameObject.SetActive(true);
            }
            else
            {
                m_RoomIDInputField.Select();
            }
        });

        m_Btn_Close.onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

            ClosePopup();
        });

        // Only a Korean system language swaps the placeholder text and the paste and enter
        // sprites, which are loaded from Resources by path.
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_RoomIDInputField.placeholder.GetComponent<Text>().text = "방번호 입력";
            m_Btn_Paste.GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/byng");
            m_Btn_EnterGame.GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/button_in");
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Disabling this component also hides the parent popup.
    /// </summary>
    void OnDisable()
    {
        ClosePopup();
    }

    public void ClosePopup()
    {
        this.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Payload for MakeToJoinRoom. Newtonsoft serializes its three public fields by name, as in
    /// {"players":"nick","icon":"...","secret":"CYVINOR42"}.
    /// </summary>
    private class RoomID
    {
        public string players;
        public string icon;
        public string secret;
    }

    public void EnterGame()
    {
        RoomID _roomID = new RoomID();
        _roomID.players = PlayerInfo.getInstance().m_NickName;
        _roomID.icon = PlayerInfo.getInstance().m_ProfileIcon;
        // The typed text is written to PlayerInfo before serializing, so later readers such as the
        // share panel see the joined room's ID as the current one.
        PlayerInfo.getInstance().m_CreateRoomUniqueID = m_RoomIDInputField.text;
        _roomID.secret = PlayerInfo.getInstance().m_CreateRoomUniqueID;

        string _json_String = JsonConvert.SerializeObject(_roomID);
        JSONObject json = JSONObject.Create(_json_String);
        SocketIO.Testsingleton.getInstance().Emit("MakeToJoinRoom", json);

        ClosePopup();
    }

    public void PasteRoomID()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Reads the clipboard through a static Java method and keeps only the first
                    // line. Clipboard text "CYVINOR42\nJoin me" fills the field with "CYVINOR42".
                    string content = jo.CallStatic<string>("GetTextClipBoard");

                    string[] contentSplit = content.Split('\n');

                    // Clipboard text whose first line lacks the room-code prefix "CYVINOR" is ignored and the field keeps
                    // its old text.
                    if (contentSplit[0].Contains("CYVINOR"))
                    {
                        Debug.Log("SplitContent : " + contentSplit[0]);
                        // Because Contains is used, the prefix may sit anywhere in that line, and
                        // the whole line is copied into the field, including any text around the
                        // prefix.
                        m_RoomIDInputField.text = contentSplit[0];
                    }
                }
            }
        }
    }

    /// <summary>
    /// The waiting canvas's fail callback, which shows the title screen's update canvas instead of
    /// joining.
    /// </summary>
    public void VersionInvalid()
    {
        RefreshManager.getInstance().m_TitleAction.m_UpdateCanvas.SetActive(true);
    }
}
