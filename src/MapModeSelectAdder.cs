/*
 * Fills a scrolling mode picker with one text label per game mode plus a final Random entry,
 * choosing Korean or English labels from the system language. Awake creates the labels and sets
 * the scroll's last page. Start then calls InitScroll, so the scroll is initialized after its
 * child labels exist.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class MapModeSelectAdder : MonoBehaviour
{
    public Scroll_MapSelect m_Scroll;

    private string[] m_ModeTexts;

    public GameObject m_ModeTextPrefab;

    void Awake()
    {
        m_ModeTexts = new string[5];
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_ModeTexts = new string[] { "점령전", "올킬", "술래잡기", "암살모드", "각성모드", "랜덤" };
        }
        else
        {
            m_ModeTexts = new string[] { "Occupation", "Allkill", "TaggerCatch", "Assasin", "Awakening", "Random" };
        }

        // Six labels give a maximum page of 5, the last zero-based index.
        m_Scroll.m_MaxPage = m_ModeTexts.Length - 1;

        for (int i = 0; i < m_ModeTexts.Length; ++i)
        {
            GameObject myGameObject = Instantiate(m_ModeTextPrefab);
            myGameObject.transform.SetParent(transform);
            myGameObject.GetComponent<RectTransform>().localScale = Vector3.one;
            myGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
            myGameObject.GetComponent<Text>().text = m_ModeTexts[i];
            myGameObject.GetComponent<Text>().resizeTextForBestFit = true;
        }
    }

    void Start ()
    {
        m_Scroll.InitScroll();
    }
	
	// Update is called once per frame
	void Update ()
    {
    }
}
