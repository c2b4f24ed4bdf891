/*
 * Resets the joystick's position and size to the built-in defaults and saves them at once, without
 * waiting for the save button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Joystick_Default : MonoBehaviour {
    public JoystickPositionController m_Joystick;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            DefaultPosition();
        });

        if (Application.systemLanguage.ToString() == "Korean")
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/uiset_button_default");
        }
    }

    private void DefaultPosition()
    {
        m_Joystick.m_TouchPos = new Vector2(SaveDataManager.JoystickDefaultX, SaveDataManager.JoystickDefaultY);
        m_Joystick.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(SaveDataManager.JoystickDefaultX, SaveDataManager.JoystickDefaultY);

        // Setting the slider value fires its onValueChanged listeners. If this slider carries
        // Joystick_SizeChangeSlider, that path calls ChangeSizeSlider, which also updates the
        // controller's stored size and clamps the default position again.
        m_Joystick.m_SizeChangeSlider.value = SaveDataManager.JoystickDefaultSize;
        m_Joystick.GetComponent<RectTransform>().sizeDelta = new Vector2(SaveDataManager.JoystickDefaultSize, SaveDataManager.JoystickDefaultSize);
        
        SaveDataManager.getInstance().SetJoystickPos(SaveDataManager.JoystickDefaultX, SaveDataManager.JoystickDefaultY);
        SaveDataManager.getInstance().SetJoystickSize(SaveDataManager.JoystickDefaultSize);
    }
}
