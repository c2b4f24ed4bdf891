/*
 * Shows a waiting message with animated dots until a host ID is known, and sends NoHost over the
 * socket every 5 seconds meanwhile. Its button closes the socket, resets player data and returns
 * to the title scene. The canvas hides itself once PlayerInfo holds a host ID longer than one
 * character.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SocketIO;

public class HostWaitCanvas : MonoBehaviour
{
    public Button m_Button;

    private float m_ElapsedTime;

    private string m_BaseStr;
    private System.Text.StringBuilder m_Builder;

    private float m_DotElapsedTime;

    public Text m_Text;
    private void Awake()
    {
        if (Application.systemLanguage.ToString() == "Korean")
            m_BaseStr = "호스트의 응답을 기다리는중";
        else
            m_BaseStr = "Waiting for host response";

        m_Builder = new System.Text.StringBuilder();

        m_Button.onClick.AddListener(() => {
            Testsingleton.getInstance().SocketCloseOnApplication();
            PlayerInfo.getInstance().ResetData();
            RefreshManager.getInstance().RefreshUserSlot();
            CustomSceneManager.getInstance().ChangeScene("TitleScene");
        });
    }

    private void OnEnable()
    {
        m_DotElapsedTime = 0;
        m_ElapsedTime = 0;
    }

    private void OnDisable()
    {
        m_DotElapsedTime = 0;
        m_ElapsedTime = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerInfo.getInstance().m_HostID.Length > 1)
        {
            gameObject.SetActive(false);
        }

        m_DotElapsedTime += Time.deltaTime;
        if (m_DotElapsedTime > 0.1f)
        {
            m_Builder.Append(".");
            // One dot is added after each pause longer than 0.1 s. The ninth append makes the
            // length 9, which clears all dots, so the text cycles from the base string alone
            // through eight dots.
            if (m_Builder.ToString().Length>8)
            {
                m_Builder.Remove(0, m_Builder.Length);
            }

            m_Text.text = string.Format("{0}{1}",m_BaseStr ,m_Builder.ToString());
            m_DotElapsedTime = 0;
        }

        m_ElapsedTime += Time.deltaTime;
        // Both timers reset on enable and disable, so each showing waits a full 5 s before the
        // first NoHost.
        if (m_ElapsedTime >= 5)
        {
            Testsingleton.getInstance().Emit("NoHost");
            m_ElapsedTime = 0;
        }
    }
}
