/*
 * Lets the player drag and resize an on-screen joystick square and keep the result. Awake loads
 * the built-in default position and size and sets the slider range to 200–280. OnEnable then
 * overrides these with the saved values and rebuilds the pointer handlers. Dragging moves the
 * square with the pointer, clamped inside m_MoveRect's area, and ChangeSizeSlider resizes the
 * square and clamps it again. Nothing is stored until SaveJoystickSetting writes the current
 * position and size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JoystickPositionController : MonoBehaviour
{
    private const float m_SizeMin = 200f;
    private const float m_SizeMax = 280f;

    public Image m_MoveRect;
    public Vector2 m_BasePosition;
    private float BaseSizeDelta;
    EventTrigger trigger;
    public Vector2 m_TouchPos;

    public Slider m_SizeChangeSlider;

    /// <summary>
    /// These are captured once in Awake, so the drag bounds use m_MoveRect's size at that moment
    /// and do not follow later changes to it.
    /// </summary>
    float MoveRectSizeX;
    float MoveRectSizeY;

    void Awake()
    {
        m_BasePosition = new Vector2(SaveDataManager.JoystickDefaultX, SaveDataManager.JoystickDefaultY);
     
        BaseSizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta.x;

        m_TouchPos = m_BasePosition;

        MoveRectSizeX = m_MoveRect.rectTransform.sizeDelta.x;
        MoveRectSizeY = m_MoveRect.rectTransform.sizeDelta.y;

        m_SizeChangeSlider.minValue = m_SizeMin;
        m_SizeChangeSlider.maxValue = m_SizeMax;
        m_SizeChangeSlider.value = SaveDataManager.JoystickDefaultSize;
    }

    void OnEnable()
    {
        // The EventTrigger is reused, and its entries are replaced on every enable, so one drag
        // runs each handler once.
        if (trigger == null)
        {
            trigger = gameObject.AddComponent<EventTrigger>();
        }
        trigger.triggers.Clear();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((e) => OnTouchDownEvent(e as PointerEventData));

        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.PointerUp;
        entry2.callback.AddListener((e) => OnTouchUpEvent(e as PointerEventData));

        EventTrigger.Entry entry3 = new EventTrigger.Entry();
        entry3.eventID = EventTriggerType.Drag;
        entry3.callback.AddListener((e) => OnTouchDragEvent(e as PointerEventData));

        trigger.triggers.Add(entry);
        trigger.triggers.Add(entry2);
        trigger.triggers.Add(entry3);

        m_BasePosition = SaveDataManager.getInstance().GetJoystickPos();
        m_TouchPos = m_BasePosition;
        Debug.Log("OnEnable : " + m_TouchPos);
        GetComponent<RectTransform>().anchoredPosition = m_TouchPos;

        BaseSizeDelta = SaveDataManager.getInstance().GetJoystickSize();

        m_SizeChangeSlider.value = BaseSizeDelta;
        GetComponent<RectTransform>().sizeDelta = new Vector2(BaseSizeDelta, BaseSizeDelta);
    }

    /// <summary>
    /// Shows the bounds area while a pointer is held down; OnTouchUpEvent hides it again on
    /// release.
    /// </summary>
    void OnTouchDownEvent(PointerEventData e)
    {
        if (!m_MoveRect.gameObject.activeInHierarchy)
        {
            m_MoveRect.gameObject.SetActive(true);
        }
    }

    void OnTouchUpEvent(PointerEventData e)
    {
        if (m_MoveRect.gameObject.activeInHierarchy)
        {
            m_MoveRect.gameObject.SetActive(false);
        }
    }


    void OnTouchDragEvent(PointerEventData e)
    {
        // Subtracts half the size on both axes. With size 240 and the pointer at (500, 300), the
        // position becomes (380, 180) before clamping.
        m_TouchPos = new Vector2(e.position.x - (BaseSizeDelta * 0.5f), e.position.y - (BaseSizeDelta * 0.5f));
        SetBlock();
        gameObject.GetComponent<RectTransform>().anchoredPosition = m_TouchPos;
    }

    /// <summary>
    /// Clamps m_TouchPos so the whole square stays inside the area. With a 1280×720 area and size
    /// 240, x is held to 0–1040 and y to 0–480.
    /// </summary>
    private void SetBlock()
    {
        // 좌측 블록
        if (m_TouchPos.x < 0)
        {
            m_TouchPos.x = 0;
        }

        // 우측 블록
        if (m_TouchPos.x > MoveRectSizeX - BaseSizeDelta)
        {
            m_TouchPos.x = MoveRectSizeX - BaseSizeDelta;
        }

        // 상단 블록
        if (m_TouchPos.y < 0)
        {
            m_TouchPos.y = 0;
        }

        // 하단 블록
        if (m_TouchPos.y > MoveRectSizeY - BaseSizeDelta)
        {
            m_TouchPos.y = MoveRectSizeY - BaseSizeDelta;
        }
    }

    /// <summary>
    /// Saves whatever position and size are current, including drags and slider moves made since
    /// OnEnable loaded the saved values.
    /// </summary>
    public void SaveJoystickSetting()
    {
        Debug.Log("SaveJoystickSetting : " + m_TouchPos);
        SaveDataManager.getInstance().SetJoystickPos(m_TouchPos.x, m_TouchPos.y);
        SaveDataManager.getInstance().SetJoystickSize(BaseSizeDelta);
    }

    /// <summary>
    /// A larger size shrinks the allowed range, so the position is clamped again. With a 1280-wide
    /// area, growing from 200 to 280 pulls an x of 1080 back to 1000.
    /// </summary>
    public void ChangeSizeSlider(float _value)
    {
        BaseSizeDelta = _value;
        m_SizeChangeSlider.value = BaseSizeDelta;
        GetComponent<RectTransform>().sizeDelta = new Vector2(BaseSizeDelta, BaseSizeDelta);
        SetBlock();
        gameObject.GetComponent<RectTransform>().anchoredPosition = m_TouchPos;
    }
}
