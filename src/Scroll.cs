using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag pager: a drag moves m_Content sideways, and letting go snaps it to the nearest page between
/// 0 and m_MaxPage. On the title it pages the profile icons: the settled page becomes the player's
/// icon and is saved.
/// </summary>
public class Scroll : MonoBehaviour
{
    public RectTransform m_Content;
    public float m_PageWidth;
    public int m_MaxPage;

    protected int m_CurrentPage;
    private float m_DownX;
    private float m_DownContentX;

    void Awake()
    {
        EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
        AddEntry(trigger, EventTriggerType.PointerDown, OnTouchDownEvent);
        AddEntry(trigger, EventTriggerType.Drag, OnTouchDragEvent);
        AddEntry(trigger, EventTriggerType.PointerUp, OnTouchUpEvent);
    }

    private void AddEntry(EventTrigger _trigger, EventTriggerType _type, System.Action<PointerEventData> _handler)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = _type;
        entry.callback.AddListener((e) => _handler(e as PointerEventData));
        _trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Opens on the saved icon.
    /// </summary>
    public virtual void InitScroll()
    {
        SetPage(SaveDataManager.getInstance().GetIcon());
    }

    public void SetPage(int _page)
    {
        m_CurrentPage = Mathf.Max(0, Mathf.Min(_page, m_MaxPage));
        m_Content.anchoredPosition = new Vector2(-m_CurrentPage * m_PageWidth, m_Content.anchoredPosition.y);
    }

    public int GetCurrentPage()
    {
        return m_CurrentPage;
    }

    void OnTouchDownEvent(PointerEventData e)
    {
        m_DownX = e.position.x;
        m_DownContentX = m_Content.anchoredPosition.x;
    }

    void OnTouchDragEvent(PointerEventData e)
    {
        m_Content.anchoredPosition = new Vector2(m_DownContentX + e.position.x - m_DownX, m_Content.anchoredPosition.y);
    }

    void OnTouchUpEvent(PointerEventData e)
    {
        SetPage(Mathf.RoundToInt(-m_Content.anchoredPosition.x / m_PageWidth));
        OnPageSettled();
    }

    protected virtual void OnPageSettled()
    {
        PlayerInfo.getInstance().SetProfileImage(string.Format("icon_{0}", m_CurrentPage));
        SaveDataManager.getInstance().SetIcon(m_CurrentPage);
    }
}
