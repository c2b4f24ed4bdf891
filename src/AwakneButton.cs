/*
 * Drives a button with a cooldown overlay and a charge gauge. Each press while available restarts
 * the cooldown, stops raycasts on the overlay image and adds 0.3 to the gauge. Outside the
 * awakened state, the gauge drains once the cooldown has ended. While m_isAwakenFlag is set, the
 * gauge shows the remaining awakened time and clears the flag when that time runs out. OnEnable
 * refills the overlay and empties the gauge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AwakneButton : MonoBehaviour
{
    public Image m_FillImage;
    public float m_CoolTime;
    float m_CurrentElapsedTime;
    public Button m_Button;
    public bool m_isButtonClick;    //버튼을 눌렀는지
    public bool m_isButtonAvailable;    //버튼 눌기가 가능한지
    public Image m_FillGauge;
    public float m_gaugeValue;    //게이지 값
    float m_reduceElapsedTime;      //대기시간
    public float m_ReduceCoolTime;
    public bool m_isAwakenFlag;

    public float m_reduceDurationElapsedTime;
    /// <summary>
    /// Full awakened duration captured in Start, used to refill the countdown and to draw the gauge
    /// as a fraction.
    /// </summary>
    float m_basicDurationElapsedTime;

    void Start ()
    {
        m_isAwakenFlag = false;
        m_basicDurationElapsedTime = m_reduceDurationElapsedTime;

        EventTrigger trigger = m_Button.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry pointerDown = new EventTrigger.Entry();
        pointerDown.eventID = EventTriggerType.PointerDown;

        pointerDown.callback.AddListener((e) => OnTouchDownEvent(e as PointerEventData));

        trigger.triggers.Add(pointerDown);
	}
    
    void OnEnable()
    {
        m_isButtonAvailable = true;
        m_isButtonClick = false;
        m_FillImage.fillAmount = 1;
        m_gaugeValue = 0;
        m_FillGauge.fillAmount = 0;
    }

	// Update is called once per frame
	void Update ()
    {
        if(m_CurrentElapsedTime > 0.0f)
        {
            m_CurrentElapsedTime -= Time.deltaTime;
            // The overlay fills from 0 to 1 as the cooldown runs down; a 2 s cooldown with 0.5 s
            // left shows 0.75.
            m_FillImage.fillAmount = 1 - m_CurrentElapsedTime / m_CoolTime;
            if(m_CurrentElapsedTime <= 0.0f)
            {
                m_FillImage.raycastTarget = true;
            }
        }

        if(!m_isAwakenFlag)
        {
            // Draining waits for the cooldown to finish, because raycastTarget stays false until
            // then.
            if (m_FillImage.raycastTarget == true)
                ReduceGauge();
        }
        else
        {
            ReduceDurationGauge();
        }
	}
    
    void OnTouchDownEvent(PointerEventData e)
    {
        if(m_isButtonAvailable)
        {
            m_FillImage.raycastTarget = false;
            m_isButtonClick = true;

            m_CurrentElapsedTime = m_CoolTime;
            m_reduceElapsedTime = 0;
            // Image clamps fillAmount to 0..1, so four presses from empty read 1, not 1.2, and
            // m_gaugeValue copies the clamped value.
            m_FillGauge.fillAmount += 0.3f;
            m_gaugeValue = m_FillGauge.fillAmount;
        }
    }

    public void SetButtonAvailable(bool _b)
    {
        m_isButtonAvailable = _b;
    }

    void ReduceGauge()
    {
        m_reduceElapsedTime += Time.deltaTime;
        if(m_reduceElapsedTime >= m_ReduceCoolTime)
        {
            if(m_gaugeValue > 0)
            {
                // One 0.01 step per wait of m_ReduceCoolTime seconds, so a full gauge needs 100
                // waits to empty.
                m_gaugeValue -= 0.01f;
                m_FillGauge.fillAmount = m_gaugeValue;
                m_reduceElapsedTime = 0;
            }
            else
            {
                m_gaugeValue = 0;
            }
        }
    }

    void ReduceDurationGauge()
    {
        m_reduceDurationElapsedTime -= Time.deltaTime;
        if(m_reduceDurationElapsedTime > 0.0f)
        {
            m_FillGauge.fillAmount = m_reduceDurationElapsedTime / m_basicDurationElapsedTime;
        }
        else
        {
            m_gaugeValue = 0;
            m_FillGauge.fillAmount = m_gaugeValue;

            m_isAwakenFlag = false;
            // The duration resets to the inspector value kept in Start.
            m_reduceDurationElapsedTime = m_basicDurationElapsedTime;
        }
    }
}
