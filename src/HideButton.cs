/*
 * Runs a hide button with a cooldown. A press while available sets m_isButtonClick and starts a
 * countdown that refills m_FillImage, whose raycastTarget stays off until the countdown ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HideButton : MonoBehaviour
{
    public float m_CoolTime;
    float m_CurrentElapsedTime;
    public Button m_Button;
    public Image m_FillImage;
    public bool m_isButtonClick;
    /// <summary>
    /// Not set on enable, so it starts false and presses are ignored until SetButtonAvailable(true)
    /// is called.
    /// </summary>
    bool m_isButtonAvailable;

    // Start is called before the first frame update
    void Start()
    {
        EventTrigger trigger = m_Button.gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry EnterEvent = new EventTrigger.Entry();
        EnterEvent.eventID = EventTriggerType.PointerDown;
        EnterEvent.callback.AddListener((e) => OnTouchDownEvent(e as PointerEventData));

        trigger.triggers.Add(EnterEvent);
    }

    private void OnEnable()
    {
        m_isButtonClick = false;
        m_FillImage.fillAmount = 1;
        m_FillImage.raycastTarget = true;
        m_CurrentElapsedTime = 0;
    }

    void OnTouchDownEvent(PointerEventData e)
    {
        if (m_isButtonAvailable)
        {
            m_FillImage.raycastTarget=false;
            m_isButtonClick = true;
            m_CurrentElapsedTime = m_CoolTime;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_CurrentElapsedTime > 0)
        {
            m_CurrentElapsedTime -= Time.deltaTime;
            // Right after a press the remaining time equals m_CoolTime, so fill drops to 0 and
            // then climbs back to 1 as the time runs out.
            m_FillImage.fillAmount = 1f - (m_CurrentElapsedTime / m_CoolTime);
            if (m_CurrentElapsedTime <= 0)
            {
                m_FillImage.raycastTarget = true;
            }
        }
    }

    public void SetButtonAvailable(bool _b)
    {
        m_isButtonAvailable = _b;
    }
}
