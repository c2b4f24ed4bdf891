/*
 * Forwards every value change of the slider on this object to the controller's ChangeSizeSlider,
 * which resizes the joystick.
 */
using UnityEngine;
using UnityEngine.UI;

public class Joystick_SizeChangeSlider : MonoBehaviour {
    public JoystickPositionController m_Joystick;
    private Slider m_Slider;
	
	void Start () {
        m_Slider = GetComponent<Slider>();
        m_Slider.onValueChanged.AddListener(delegate(float _value)
        {
            m_Joystick.ChangeSizeSlider(_value);
        });
    }

	void Update () {
		
	}
}
