/*
 * Holds one tag-game scoreboard row with a name, a state text and a ready toggle. The state text
 * is Korean when the system language is Korean and English otherwise, and each state has its own
 * color. SetPosition caches the RectTransform that GetSize reads, so SetPosition must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoard_TaggerCatch_BaseFrame : MonoBehaviour {
    /// <summary>
    /// SetState indexes this array first, so it needs an entry for every state passed in. Its text
    /// stays only for states other than 0, 1 and 2.
    /// </summary>
    public string [] STATE;
    public Text m_NameText;
    public Text m_StateText;

    public Toggle m_ReadyToggle;
    private RectTransform m_RectTransform;

	// Use this for initialization
	void Awake () {
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_StateText.text = "생존";
        }
        else
        {
            m_StateText.text = "Live";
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

    public void SetState(int _state)
    {
        // For 0 (tagger, cyan), 1 (alive, green) and 2 (dead, red), this text is overwritten
        // below.
        m_StateText.text = STATE[_state];
        if (_state == 0)
        {
            m_StateText.color = new Color(0, 1, 1);

            SystemLanguage _language = Application.systemLanguage;
            if (_language.ToString() == "Korean")
            {
                m_StateText.text = "술래";
            }
            else
            {
                m_StateText.text = "Tagger";
            }
        }
        else if (_state == 1)
        {
            m_StateText.color = new Color(0, 1, 0);

            SystemLanguage _language = Application.systemLanguage;
            if (_language.ToString() == "Korean")
            {
                m_StateText.text = "생존";
            }
            else
            {
                m_StateText.text = "Live";
            }
        }
        else if (_state == 2)
        {
            m_StateText.color = new Color(1, 0, 0);
            if (Application.systemLanguage.ToString() == "Korean")
            {
                m_StateText.text = "사망";
            }
            else
            {
                m_StateText.text = "Dead";
            }
        }
    }

    public Vector2 GetSize()
    {
        Vector2 _recttransformsize = m_RectTransform.sizeDelta;

        // Width adds the name offset and the preferred name width to the row width. Height is the
        // row's depth plus half its height, the same as the stay-zone row.
        return new Vector2(_recttransformsize.x + Mathf.Abs(m_NameText.GetComponent<RectTransform>().anchoredPosition.x) + m_NameText.preferredWidth, Mathf.Abs(m_RectTransform.anchoredPosition.y) + m_RectTransform.sizeDelta.y * 0.5f);
    }

    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}

    public void SetStateTextToDeath()
    {
        // Red with a little green and blue, close to but not the same as the color of SetState(2).
        m_StateText.color = new Color(1, 0.1f, 0.1f);
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_StateText.text = "사망";
        }
        else
        {
            m_StateText.text = "Dead";
        }
    }
}
