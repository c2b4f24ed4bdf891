/*
 * Runs a punch button with a cooldown: a pointer press on the toggle or the Z key tries to punch.
 * A press counts only if the button is available, the toggle is on and GameManager's punch limit
 * allows it. It then sets m_isButtonClick, turns the toggle off and starts the countdown. Update
 * refills the fill image as the cooldown runs down and turns the toggle back on when it ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PunchButton : MonoBehaviour
{
    public Image m_FillImage;
    public float m_CoolTime;
    private float m_CurrentElapsedTime;
    public Toggle m_ToggleButton;
    /// <summary>
    /// Set on a successful press; in this class only OnEnable clears it.
    /// </summary>
    public bool m_isButtonClick;
    public bool m_isButtonAvailable;
    // Start is called before the first frame update
    private void Start()
    {
        // The press handler is attached at runtime through an EventTrigger on the toggle's object,
        // so it fires on pointer down rather than on release.
        EventTrigger trigger = m_ToggleButton.gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((e) =>
        {
            OnTouchDownEvent(e as PointerEventData);
        });
        trigger.triggers.Add(entry);
    }

    private void OnEnable()
    {
        m_isButtonAvailable = true;
        m_isButtonClick = false;
        m_FillImage.fillAmount = 1;
        m_ToggleButton.isOn = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            // The keyboard path passes null; the handler does not read the event data.
            OnTouchDownEvent(null);
        }

        if (m_CurrentElapsedTime > 0)
        {
            m_CurrentElapsedTime -= Time.deltaTime;
            // Fill shows the share of cooldown passed: with m_CoolTime 2 and 0.5 seconds left, the
            // fill is 0.75.
            m_FillImage.fillAmount = 1 - (m_CurrentElapsedTime / m_CoolTime);
            if (m_CurrentElapsedTime <= 0)
            {
                m_ToggleButton.isOn = true;
            }
        }
    }

    private void OnTouchDownEvent(PointerEventData e)
    {

        if (m_isButtonAvailable && m_ToggleButton.isOn && GameManager.getInstance().GetPunchLimit())
        {
            m_isButtonClick = true;
            // Turning the toggle off blocks further presses until Update turns it back on when the
            // cooldown ends.
            m_ToggleButton.isOn = false;
            m_CurrentElapsedTime = m_CoolTime;
        }
    }

    public void SetButtonAvailable(bool _b)
    {
        m_isButtonAvailable = _b;
    }
}
