// Stand-in for the engine's UI, event-system and UnityEvent types: what the scripts set and read,
// with the engine's rules (Toggle and Slider notify only on change, Slider clamps, fillAmount clamps).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToList()) call(); }
        internal override UnityEventBase Copy()
        {
            UnityEvent copy = (UnityEvent)MemberwiseClone();
            copy.m_Calls = new List<UnityAction>(m_Calls);
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToList()) call(arg0); }
        internal override UnityEventBase Copy()
        {
            UnityEvent<T0> copy = (UnityEvent<T0>)MemberwiseClone();
            copy.m_Calls = new List<UnityAction<T0>>(m_Calls);
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, BeginDrag, EndDrag }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem
    {
        /// <summary>
        /// Always the same instance and never null here; in Unity current is null until a scene has
        /// an EventSystem.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
            Debug.Log("[EventSystem] selected " + (selected == null ? "nothing" : selected.name));
        }
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        internal void Fire(EventTriggerType type, BaseEventData data)
        {
            foreach (Entry e in triggers.ToList()) if (e.eventID == type) e.callback.Invoke(data);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public bool resizeTextForBestFit;
        public bool supportRichText = true;

        string Plain { get { return Regex.Replace(text ?? "", "<[^>]+>", ""); } }
        /// <summary>
        /// Widths add up Font.Advance per character, and height uses 1.15 times fontSize per line,
        /// with no word wrapping; Unity measures with the font's real metrics and the layout
        /// settings.
        /// </summary>
        public float preferredWidth
        {
            get { return Plain.Split('\n').Select(l => l.Sum(c => Font.Advance(c, fontSize))).DefaultIfEmpty(0).Max(); }
        }
        public float preferredHeight { get { return Plain.Split('\n').Length * fontSize * 1.15f; } }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn = true;
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : Events.UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue here leaves the current value as it is; Unity's setters
        /// clamp it again and may raise onValueChanged.
        /// </summary>
        public float minValue, maxValue = 1f;
        float m_Value;
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : Events.UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text = "";
        public Graphic placeholder;
        public void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
    }
}
