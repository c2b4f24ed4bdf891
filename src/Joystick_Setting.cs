/*
 * Opens the joystick settings canvas when the button is clicked, after playing the UI sound. A
 * Korean system language swaps the button sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Joystick_Setting : MonoBehaviour {
    public GameObject m_JoystickCanvas;

    void Start () {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            m_JoystickCanvas.SetActive(true);
        });

        if (Application.systemLanguage.ToString() == "Korean")
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/button_uiset");
        }
    }

    void Update () {
		
	}
}
