/*
 * Holds one stay-zone scoreboard row: a name, a percent text, a fill gauge and a ready toggle.
 * SetSoundPlay arms an alert that Update plays on the next frame. A latch keeps it from arming
 * again until the gauge falls below 0.8. SetPosition caches the RectTransform that GetSize reads,
 * so SetPosition must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoard_StayZone_BaseFrame : MonoBehaviour {
    private bool m_SoundPlay;
    public Text m_NameText;
    public Text m_PercentText;
    public Image m_Gauge;

    public Toggle m_ReadyToggle;

    private RectTransform m_RectTransform;

    //방어벽 없으면 미쳐 돌아간다.
    bool m_LimitLineCheck;

	// Use this for initialization
	void Awake () {
        m_LimitLineCheck = false;
        m_SoundPlay = false;
	}

    public void SetSoundPlay(bool _b)
    {
        if (m_LimitLineCheck == false)
        {
            m_SoundPlay = _b; m_LimitLineCheck = true;
        }
    }

    public void SetPosition(float _x, float _y)
    {
        if (m_RectTransform == null)
        {
            m_RectTransform = GetComponent<RectTransform>();
        }

        //여기서 스케일 리셋.. 리셋 안 하면, 캔버스 스케일에 곱해지는듯...
        m_RectTransform.localScale = Vector3.one;
        m_RectTransform.anchoredPosition = new Vector2(_x, _y);
    }

    public void SetName(string _name)
    {
        m_NameText.text = _name;
    }

    public Vector2 GetSize()
    {
        Vector2 _recttransformsize = m_RectTransform.sizeDelta;

        // Width adds the name's horizontal offset and preferred text width to the row width, so
        // longer names widen the board. Height is the row's distance below its anchor plus half
        // its height.
        return new Vector2(_recttransformsize.x + Mathf.Abs(m_NameText.GetComponent<RectTransform> ().anchoredPosition.x) + m_NameText.preferredWidth, Mathf.Abs(m_RectTransform.anchoredPosition.y) + m_RectTransform.sizeDelta.y * 0.5f);
    }

    void Start ()
    {
        
    }

    // Update is called once per frame
    void Update ()
    {
        // The alert re-arms only after the gauge drops under 0.8, so it sounds once per crossing.
        if ((m_LimitLineCheck == true) && (m_Gauge.fillAmount < 0.8f)) m_LimitLineCheck = false;
        if (m_SoundPlay == true)
        {
            Debug.Log("Play Sound");

            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_StayZoneAlert);
            SoundManager.GetInstance().PlaySoundTime(SoundClipList.getInstance().m_StayZoneAlert, 1.0f);
            m_SoundPlay = false;
        }
    }
}
