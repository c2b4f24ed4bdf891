/*
 * Shows a notice popup whose text is set on Awake, in Korean or English depending on the system
 * language. The exit button plays the UI select sound and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemNoticeCanvas : MonoBehaviour
{
    public Text m_Text;
    public Button m_ExitButton;
    // Use this for initialization
    void Awake()
    {
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_Text.text = "사람이 다 찼거나 없는 방입니다.";
        }
        else
        {
            m_Text.text = "It's a room full of people or not.";
        }
    }

    // Use this for initialization
    void Start()
    {
        m_ExitButton.onClick.AddListener(() => {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            CloseButton();
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CloseButton()
    {
        // Only deactivates the object, so enabling it again shows the same text.
        gameObject.SetActive(false);
    }
}
