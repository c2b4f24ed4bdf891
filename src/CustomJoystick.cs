/*
 * Turns pointer presses and drags on a stick button, or numeric keypad keys, into a heading in
 * degrees clockwise from straight up. It also sets two flags, and other code reads all three
 * through m_Angle, m_isMove and m_isExit. OnEnable loads the saved base position and size, derives
 * the centre and the travel radius, and registers pointer handlers on the stick; OnDisable removes
 * them. OnTouchDownEvent handles both press and drag, and OnTouchUpEvent and ReleaseJoystick put
 * the stick back at rest.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomJoystick : MonoBehaviour
{
    [Header("조이스틱 베이스")]
    public RectTransform m_BaseTransform;
    [Header("실제 조정하는 조이스틱 버튼")]
    public Button m_Btn_Stick;
    public RectTransform m_Btn_Stick_Transform;

    private Vector2 m_BasePosition;     // 조이스틱 중점 위치
    private Vector2 m_TouchPos;         // 조이스틱 조정자의 위치
    private Vector2 m_BaseAngleVector;  // 각도를 구하는 기준 Vector
    public float m_Angle;               // 각도
    public bool m_isMove;               // 조정자가 중심에서 벗어났는지 아닌지 알려주는 변수
    public bool m_isExit;               // 범위를 벗어났는지에 따른 변수
    private float m_MaxMagnitude;       // 조이스틱 베이스의 길이 / 2

    /// <summary>
    /// Created on the stick button the first time OnEnable runs and reused after that; its entries
    /// are added on every enable and cleared in OnDisable.
    /// </summary>
    private EventTrigger trigger;

    // 컴포넌트를 초기화 하는 Awake
    private void Awake()
    {
        m_Angle = 0;
        m_isMove = false;
        m_isExit = false;
    
        // 스틱이 벗어날 수 있는 최대 길이
        m_MaxMagnitude = m_BaseTransform.sizeDelta.x * 0.5f;

        // 스틱의 각을 구하기 위한 기준 Vector
        m_BaseAngleVector = new Vector2(0, 1);

        // 스틱이 놓일 위치
        m_BasePosition = new Vector2(m_BaseTransform.anchoredPosition.x + m_BaseTransform.sizeDelta.x * 0.5f , m_BaseTransform.anchoredPosition.y + m_BaseTransform.sizeDelta.y * 0.5f);
    }

    private void OnEnable()
    {
        m_Angle = 0;
        m_isMove = false;
        m_isExit = false;

        // Base position and the shared square size of base and stick come from SaveDataManager, so
        // the radius and centre below must be derived after these writes.
        m_BaseTransform.anchoredPosition = SaveDataManager.getInstance().GetJoystickPos();
        m_Btn_Stick.GetComponent<RectTransform>().sizeDelta = new Vector2(SaveDataManager.getInstance().GetJoystickSize(), SaveDataManager.getInstance().GetJoystickSize());
        m_BaseTransform.sizeDelta = new Vector2(SaveDataManager.getInstance().GetJoystickSize(), SaveDataManager.getInstance().GetJoystickSize());

        // 스틱이 벗어날 수 있는 최대 길이
        m_MaxMagnitude = m_BaseTransform.sizeDelta.x * 0.5f;

        // 스틱의 각을 구하기 위한 기준 Vector
        m_BaseAngleVector = new Vector2(0, 1);

        // 스틱이 놓일 위치
        m_BasePosition = new Vector2(m_BaseTransform.anchoredPosition.x + m_BaseTransform.sizeDelta.x * 0.5f, m_BaseTransform.anchoredPosition.y + m_BaseTransform.sizeDelta.y * 0.5f);

        // An anchored position of zero is the stick's rest spot, while m_TouchPos is set to the
        // centre value, not to zero.
        m_Btn_Stick_Transform.anchoredPosition = Vector2.zero;
        m_TouchPos = m_BasePosition;


        if (trigger == null)
        { trigger = m_Btn_Stick.gameObject.AddComponent<EventTrigger>(); }

        // Drag and PointerDown both call OnTouchDownEvent, so a press alone already steers;
        // PointerUp calls OnTouchUpEvent.
        EventTrigger.Entry EnterEvent = new EventTrigger.Entry();
        EnterEvent.eventID = EventTriggerType.Drag;
        EnterEvent.callback.AddListener((e) => OnTouchDownEvent(e as PointerEventData));

        EventTrigger.Entry ExitEvent = new EventTrigger.Entry();
        ExitEvent.eventID = EventTriggerType.PointerDown;
        ExitEvent.callback.AddListener((e) => OnTouchDownEvent(e as PointerEventData));

        EventTrigger.Entry DownEvent = new EventTrigger.Entry();
        DownEvent.eventID = EventTriggerType.PointerUp;
        DownEvent.callback.AddListener((e) => OnTouchUpEvent(e as PointerEventData));

        trigger.triggers.Add(EnterEvent);
        trigger.triggers.Add(ExitEvent);
        trigger.triggers.Add(DownEvent);
    }

    /// <summary>
    /// Resets outputs and recentres the stick using the transform's current size and position,
    /// without reading the saved settings again.
    /// </summary>
    public void ReleaseJoystick()
    {
        m_Angle = 0;
        m_isMove = false;
        m_isExit = false;

        // 스틱이 벗어날 수 있는 최대 길이
        m_MaxMagnitude = m_BaseTransform.sizeDelta.x * 0.5f;

        // 스틱의 각을 구하기 위한 기준 Vector
        m_BaseAngleVector = new Vector2(0, 1);

        // 스틱이 놓일 위치
        m_BasePosition = new Vector2(m_BaseTransform.anchoredPosition.x + m_BaseTransform.sizeDelta.x * 0.5f, m_BaseTransform.anchoredPosition.y + m_BaseTransform.sizeDelta.y * 0.5f);

        m_Btn_Stick_Transform.anchoredPosition = Vector2.zero;
        m_TouchPos = m_BasePosition;

    }

    public void ObserverMode()
    {
    }

    private void OnDisable()
    {
        trigger.triggers.Clear();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Space held sets the same flag as a stick pushed past the radius.
        if (Input.GetKey(KeyCode.Space))
        {
            m_isExit = true;
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            m_isExit = false;
        }

        // Digits map to headings laid out around 5 on the pad: 8 is 0, 9 is 45, 6 is 90, and so on
        // clockwise. When several keys are held, the later check wins, and Keypad4 comes last.
        if (Input.GetKey(KeyCode.Keypad1))
        {
            m_isMove = true;
            m_Angle = 225.0f;
        }
        if (Input.GetKey(KeyCode.Keypad2))
        {
            m_isMove = true;
            m_Angle = 180.0f;
        }
        if (Input.GetKey(KeyCode.Keypad3))
        {
            m_isMove = true;
            m_Angle = 135.0f;
        }
        if (Input.GetKey(KeyCode.Keypad6))
        {
            m_isMove = true;
            m_Angle = 90.0f;
        }
        if (Input.GetKey(KeyCode.Keypad9))
        {
            m_isMove = true;
            m_Angle = 45.0f;
        }
        if (Input.GetKey(KeyCode.Keypad8))
        {
            m_isMove = true;
            m_Angle = 0.0f;
        }
        if (Input.GetKey(KeyCode.Keypad7))
        {
            m_isMove = true;
            m_Angle = 315.0f;
        }
        if (Input.GetKey(KeyCode.Keypad4))
        {
            m_isMove = true;
            m_Angle = 270.0f;
        }
        // Walks the KeyCode values from Keypad1 to Keypad9 as integers, Keypad5 included.
        // Releasing any one of them clears m_isMove, but a digit still held sets it again on the
        // next frame.
        for (int i = (int)UnityEngine.KeyCode.Keypad1; i <= (int)UnityEngine.KeyCode.Keypad9; ++i)
        {
            if (Input.GetKeyUp((KeyCode)i))
            {
                m_isMove = false;
                m_TouchPos = Vector2.zero;
            }
        }

    }

    void OnTouchUpEvent(PointerEventData e)
    {
        m_isMove = false;
        m_isExit = false;
        m_TouchPos = Vector2.zero;

        m_Btn_Stick_Transform.anchoredPosition = m_TouchPos;
    }
    void OnTouchEnterEvent(PointerEventData e)
    {
        m_isExit = false;
    }
    void OnTouchExitEvent(PointerEventData e)
    {
        m_isExit = true;
    }
    void OnTouchDownEvent(PointerEventData e)
    {
        {
            m_isMove = true;
            m_TouchPos = e.position - m_BasePosition;
            // Vector2.Angle is unsigned, 0 to 180 from up, and the x test below mirrors left
            // offsets into 180 to 360. Example: offset (-1, 1) gives 45, and 360 - 45 = 315, the
            // value Keypad7 sets.
            m_Angle = Vector2.Angle(m_BaseAngleVector, m_TouchPos.normalized);
            if (m_TouchPos.x < 0)
            {
                m_Angle = 360 - m_Angle;
            }
            // Example with a base 200 wide, so radius 100: offset (120, 160) has length 200, which
            // sets m_isExit and draws the stick at (0.6, 0.8) * 100 = (60, 80). An offset of (30,
            // 40) is drawn unchanged.
            if (m_TouchPos.magnitude >= m_MaxMagnitude)
            {
                m_isExit = true;
                m_Btn_Stick_Transform.anchoredPosition = m_TouchPos.normalized * m_MaxMagnitude;
            }
            else
            {
                m_isExit = false;
                m_Btn_Stick_Transform.anchoredPosition = m_TouchPos;
            }
        }
    }
}
