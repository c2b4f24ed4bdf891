/*
 * Runs a guard button with a cooldown. The X key or a press on the toggle fires it only while it
 * is available and ready. Firing sets m_isButtonClick for other code to read and starts a
 * countdown that refills m_FillImage and turns the toggle back on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GuardButton : MonoBehaviour
{
    public Image m_FillImage;
    public float m_CoolTime;
    private float m_CurrentElapsedTime;
    public Toggle m_ToggleButton;
    public bool m_isButtonClick;
    /// <summary>
    /// Set true on every enable and changed otherwise only through SetButtonAvailable.
    /// </summary>
    bool m_isButtonAvailable;

    // Start is called before the first frame update
    void Start()
    {
        EventTrigger trigger = m_ToggleButton.gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry EnterEvent = new EventTrigger.Entry();
        EnterEvent.eventID = EventTriggerType.PointerDown;
        EnterEvent.callback.AddListener((e) => OnTouchDownEvent(e as PointerEventData));

        trigger.triggers.Add(EnterEvent);
    }

    private void OnEnable()
    {
        m_isButtonAvailable = true;
        m_isButtonClick = false;
        m_CurrentElapsedTime = 0;
        m_FillImage.fillAmount = 1;
        // The toggle's isOn serves as the ready state: it is off during cooldown and comes back on
        // when the cooldown ends.
        m_ToggleButton.isOn = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.X) && m_isButtonAvailable && m_ToggleButton.isOn)
        {
            m_isButtonClick = true;
            m_ToggleButton.isOn = false;
            m_CurrentElapsedTime = m_CoolTime;
        }

        if (m_CurrentElapsedTime > 0)
        {
            m_CurrentElapsedTime -= Time.deltaTime;
            // Fill rises from 0 to 1; with m_CoolTime 2 and 1.5 s remaining, it is 1 - 0.75 =
            // 0.25.
            m_FillImage.fillAmount = 1f - (m_CurrentElapsedTime / m_CoolTime);
            if (m_CurrentElapsedTime <= 0)
            {
                m_ToggleButton.isOn = true;
            }
        }
    }

    void OnTouchDownEvent(PointerEventData e)
    {
        if (m_isButtonAvailable && m_ToggleButton.isOn)
        {
            m_isButtonClick = true;
            m_ToggleButton.isOn = false;
            m_CurrentElapsedTime = m_CoolTime;
        }
    }

    public void SetButtonAvailable(bool _b)
    {
        m_isButtonAvailable = _b;
    }
}
