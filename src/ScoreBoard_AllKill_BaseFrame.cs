/*
 * Shows one player's row on the all-kill scoreboard: name, live or dead state and a ready toggle.
 * SetPosition places and caches the row, and GetSize then reports the space the row needs so the
 * board can size its background.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoard_AllKill_BaseFrame : MonoBehaviour
{
    public Text m_NameText;
    public Text m_StateText;
    public Toggle m_ReadyToggle;
    //위치
    private RectTransform m_RectTransform;

    private void Awake()
    {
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
        // The RectTransform is cached on first use; GetSize depends on this having run.
        if (m_RectTransform == null)
        {
            m_RectTransform = GetComponent<RectTransform>();
        }

        m_RectTransform.localScale =Vector3.one;
        m_RectTransform.anchoredPosition = new Vector2(_x, _y);
    }
    
    public void SetName(string _name)
    {
        m_NameText.text = _name;
    }

    //CalculrationSize
    public Vector2 GetSize()
    {
        Vector2 posVec = m_RectTransform.sizeDelta;
        //NameTextSize
        posVec.x += Mathf.Abs(m_NameText.GetComponent<RectTransform>().anchoredPosition.x) + m_NameText.preferredWidth;
        // Height is the distance from the anchor plus half the row height: a row at y -80 that is
        // 40 high gives 100.
        posVec.y = Mathf.Abs(m_RectTransform.anchoredPosition.y) + m_RectTransform.sizeDelta.y * 0.5f;
       return posVec;
    }

    public void SetStateTextToDeath()
    {
        // Red text marks a dead player.
        m_StateText.color = new Color(1.0f, 0.1f, 0.1f);
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_StateText.text = "사망";
        }
        else
        {
            m_StateText.text = "Dead";
        }

    }

    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
