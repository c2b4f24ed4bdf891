/*
 * Shows a message with one button that leaves the lobby. A click plays the UI sound, hides this
 * canvas and hands off to the lobby's ExitToTitle. A Korean system language swaps the message text
 * and the button sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyDisconnectCanvas : MonoBehaviour {
    public Button m_Button;
    public Text Text;

    void Start()
    {
        m_Button.onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            ExitToTitle();
        });

        if (Application.systemLanguage.ToString() == "Korean")
        {
            Text.text = "장시간 입력이 없어서 연결이 끊어졌습니다.";
            m_Button.GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/button_close_ko");
        }
    }

    void Update() {

    }

    public void ExitToTitle()
    {
        gameObject.SetActive(false);
        RefreshManager.getInstance().m_LobbyAction.ExitToTitle();
    }
}
