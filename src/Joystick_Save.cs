/*
 * Saves the joystick's current position and size when the button is clicked, through the
 * controller's SaveJoystickSetting. A Korean system language swaps the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Joystick_Save : MonoBehaviour {
    public JoystickPositionController m_Joystick;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            SavePosition();
        });

        if (Application.systemLanguage.ToString() == "Korean")
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/uiset_button_save");
        }
    }

    private void SavePosition()
    {
        m_Joystick.SaveJoystickSetting();
    }
}
