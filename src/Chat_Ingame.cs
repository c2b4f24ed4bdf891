/*
 * Shows in-game chat as an overlay that appears when a line arrives and then fades away. Incoming
 * lines are queued by RefreshTextScroll or RefreshSystemTextScroll, and Update appends one queued
 * line per frame to the text. Sending serializes the nickname and input text to JSON and emits it
 * as "new message" over the socket; nothing is shown locally until a line is queued.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System;

public class Chat_Ingame : MonoBehaviour {

	public Canvas m_ParentCanvas;

	public Button		m_Btn_ChatStart;
	public Button		m_Btn_SendChat;

	private ChatMessage m_Message;

	public Scrollbar 	m_ScrollBar;

	public RectTransform m_TextGameObject;

	public Text			m_Text;

	public InputField   m_ChatInputField;
	public Image		m_ScrollViewPanel;

	Queue<string> m_ChatQueue;

	/// <summary>
	/// Display state: 0 is hidden, 1 is holding at full alpha, and 2 is fading.
	/// </summary>
	private int		m_isChatVisible;
	private float	m_ChatVisibleTime;

	void Awake()
	{
        m_Message = new ChatMessage();

        m_ChatQueue = new Queue<string>();

		// Both Enter (end of edit) and the send button route through InputFieldDone.
		var se = new InputField.SubmitEvent();
		se.AddListener(InputFieldDone);
		m_ChatInputField.onEndEdit = se;

		m_Btn_SendChat.onClick.AddListener (delegate() {
			InputFieldDone (m_ChatInputField.text);
		});

		m_Btn_ChatStart.onClick.AddListener (delegate() {
			FocusInputField ();
		});

	}

	public void FocusInputField()
	{
		EventSystem.current.SetSelectedGameObject (m_ChatInputField.gameObject);
	}

	void Start ()
    {
	}

	void OnEnable()
	{
		m_isChatVisible = 0;
		m_ChatVisibleTime = 0;

		m_Text.color = new Color (0.0f, 0.0f, 0.0f, 1.0f);

		// The overlay starts invisible, and only a queued line raises the alpha.
		m_ParentCanvas.GetComponent<CanvasGroup> ().alpha = 0.0f;
		m_ScrollViewPanel.color = new Color (255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 80.0f / 255.0f);
	}

	void Update()
	{
		// Each dequeued line resets the state to holding and the timer to zero. A burst of three
		// lines takes three frames to drain, and the hold restarts on each frame.
		if(m_ChatQueue.Count > 0)
		{
			m_isChatVisible = 1;
			m_ParentCanvas.GetComponent<CanvasGroup> ().alpha = 1.0f;
			m_ScrollViewPanel.color = new Color (255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 80.0f / 255.0f);
			m_ChatVisibleTime = 0;
			RefreshTextScrollListener();
		}

		if (m_isChatVisible == 1) //RefreshTime
		{
			m_ChatVisibleTime += Time.deltaTime;

			// After 3 seconds of holding, the timer is reused as the alpha, starting at 1. It then
			// falls by deltaTime, so the fade lasts about one second.
			if (m_ChatVisibleTime >= 3)
			{
				m_ChatVisibleTime = 1;
				m_isChatVisible = 2;
			}
		}
		else if (m_isChatVisible == 2) //Fade
		{
			m_ChatVisibleTime -= Time.deltaTime;

			if (m_ChatVisibleTime <= 0)
			{
				m_ChatVisibleTime = 0;
				m_isChatVisible = 0;
			}
			m_ParentCanvas.GetComponent<CanvasGroup> ().alpha = m_ChatVisibleTime;
        }
	}

	/// <summary>
	/// Clears shown text and pending lines, so reopening starts with an empty log.
	/// </summary>
	void OnDisable()
	{
		m_ScrollBar.value = 0;

		m_TextGameObject.sizeDelta = new Vector2 (m_TextGameObject.sizeDelta.x, 0);
		m_Text.GetComponent<RectTransform> ().sizeDelta = new Vector2 (m_Text.GetComponent<RectTransform> ().sizeDelta.x, 0);
		m_Text.text = string.Empty;
		m_ChatQueue.Clear ();
	}

	void RefreshTextScrollListener()
	{
		m_ScrollBar.value = 0;

		// A newline separator is added only after the first line, so the text never starts blank.
		if (m_Text.text.Length > 0)
			m_Text.text += string.Format ("\n{0}", m_ChatQueue.Dequeue ());
		else
			m_Text.text += m_ChatQueue.Dequeue ();

		// The content and text heights both track the text's preferred height plus 30, so the
		// scroll range grows with the log.
		m_TextGameObject.sizeDelta = new Vector2 (m_TextGameObject.sizeDelta.x, m_Text.preferredHeight + 30);
		m_Text.GetComponent<RectTransform> ().sizeDelta = new Vector2 (m_Text.GetComponent<RectTransform> ().sizeDelta.x, m_Text.preferredHeight + 30);

		m_ScrollBar.value = 0;
	}

	/// <summary>
	/// The argument only decides whether to send: whitespace-only input is ignored. The comment
	/// that is sent is the field's current text.
	/// </summary>
	public void InputFieldDone(string str)
	{
		if (false == str.Trim().Equals(string.Empty))
		{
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
		// Lines are shown as "[name] comment".
		m_ChatQueue.Enqueue (string.Format ("[{0}] {1}", _name, _comment));

		Debug.Log ("m_ChatQueue : " + m_ChatQueue.Count);
	}

    public void RefreshSystemTextScroll(string _comment)
    {
        m_ChatQueue.Enqueue(_comment);
    }

    /// <summary>
    /// Under Newtonsoft defaults, the field names become the JSON keys "Name" and "Comment".
    /// </summary>
    private class ChatMessage
    {
        public string Name;
        public string Comment;
    }
}
