/*
 * Shows the lobby chat log and sends lobby messages. Lines queued by RefreshTextScroll or
 * RefreshTextScroll_Notice are appended by Update one per frame, and the log grows in height with
 * no fading. Submitting plays a UI sound, serializes the nickname and input text to JSON and emits
 * it as "new message" over the socket.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System;

public class Chat_Lobby : MonoBehaviour {
	public Button		m_Btn_SendChat;

    private ChatMessage m_Message;

    public Scrollbar 	m_ScrollBar;

	public RectTransform m_TextGameObject;

	public Text			m_Text;

	public InputField   m_ChatInputField;

	Queue<string> m_ChatQueue;

	void Awake()
	{
        m_Message = new ChatMessage();

        m_ChatQueue = new Queue<string>();

		// Enter (end of edit) and the send button share one handler.
		var se = new InputField.SubmitEvent();
		se.AddListener(InputFieldDone);
		m_ChatInputField.onEndEdit = se;

		m_Btn_SendChat.onClick.AddListener (delegate() {
			InputFieldDone (m_ChatInputField.text);
		});

		// Replaces the send button label and input placeholder with Korean text when the system
		// language is Korean.
		if (Application.systemLanguage.ToString () == "Korean") 
		{
			m_Btn_SendChat.transform.Find ("Text").gameObject.GetComponent<Text>().text = "전송";
			m_ChatInputField.placeholder.GetComponent<Text> ().text = "대화내용을 입력하세요";
		}
	}

	void Start ()
    {

	}
	
	void Update ()
	{
		if(m_ChatQueue.Count > 0)
		{
			RefreshTextScrollListener();
		}
    }

	void OnDisable()
	{
		// Closing the lobby chat also resets the player's room-creation flag, then clears the log
		// and pending lines.
		PlayerInfo.getInstance ().m_isCreateRoom = false;
		m_ScrollBar.value = 0;

		m_TextGameObject.sizeDelta = new Vector2 (m_TextGameObject.sizeDelta.x, 0);
		m_Text.GetComponent<RectTransform> ().sizeDelta = new Vector2 (m_Text.GetComponent<RectTransform> ().sizeDelta.x, 0);
		m_Text.text = string.Empty;
		m_ChatQueue.Clear ();
	}

	void RefreshTextScrollListener()
	{
		m_ScrollBar.value = 0;

		// A newline goes before every line except the first.
		if (m_Text.text.Length > 0)
			m_Text.text += string.Format ("\n{0}", m_ChatQueue.Dequeue ());
		else
			m_Text.text += m_ChatQueue.Dequeue ();

		// Both heights follow the text's preferred height plus 30, so the scroll view can reach
		// every line.
		m_TextGameObject.sizeDelta = new Vector2 (m_TextGameObject.sizeDelta.x, m_Text.preferredHeight + 30);
		m_Text.GetComponent<RectTransform> ().sizeDelta = new Vector2 (m_Text.GetComponent<RectTransform> ().sizeDelta.x, m_Text.preferredHeight + 30);

		m_ScrollBar.value = 0;
	}

	public void InputFieldDone(string str)
	{
		// Whitespace-only input is ignored. The sent comment is read from the field itself, not
		// from the argument.
		if (false == str.Trim().Equals(string.Empty))
		{
            SoundManager.GetInstance ().PlaySound (SoundClipList.getInstance ().m_UISelect);

            m_Message.Name = PlayerInfo.getInstance ().m_NickName;
			m_Message.Comment = m_ChatInputField.text;

			string strJson = JsonConvert.SerializeObject (m_Message);

			JSONObject jsonObject = JSONObject.Create (strJson);

			SocketIO.Testsingleton.getInstance ().Emit ("new message", jsonObject);
			m_ChatInputField.text = string.Empty;
		}
	}

	public void RefreshTextScroll(string _name, string _comment)
	{
		// Player lines are shown as "name : comment".
		m_ChatQueue.Enqueue (string.Format ("{0} : {1}", _name, _comment));

		Debug.Log ("m_ChatQueue : " + m_ChatQueue.Count);
	}

	public void RefreshTextScroll_Notice(string _comment)
	{
		// Notices are wrapped in a rich-text red color tag.
		m_ChatQueue.Enqueue (string.Format ("<color=#ff0000>{0}</color>", _comment));

		Debug.Log ("m_ChatQueue : " + m_ChatQueue.Count);
	}

    private class ChatMessage
    {
        public string Name;
        public string Comment;
    }
}
