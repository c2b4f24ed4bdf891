using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows m_PunchLimitCount charge icons that refill one after another, each taking m_PunchCoolTime
/// seconds.
/// </summary>
public class PunchLimit_CoolTime : MonoBehaviour
{
    public GameObject m_PunchLimitIconPrefab;

    //생성할 아이콘 갯수
    public int m_PunchLimitCount;

    //한번 능력 사용 시 쿨이 얼마나 돌지
    public float m_PunchCoolTime;

    //총 쿨타임
    private float m_PunchTotalCoolTime;

    //아이콘 객체 포인터
    private Image[] m_PunchLimitIcons;

    //현재 정도
    public float m_PunchCountTime;

    private void Awake()
    {
    }

    /// <summary>
    /// Icons are rebuilt on each enable and destroyed on disable, so the count can change between
    /// activations.
    /// </summary>
    private void OnEnable()
    {
        
        m_PunchTotalCoolTime = m_PunchLimitCount * m_PunchCoolTime;
        m_PunchCountTime = m_PunchTotalCoolTime;
        
        // 지정된 갯수만큼 아이콘 객체를 생성
        m_PunchLimitIcons = new Image[m_PunchLimitCount];
        for (int i = 0; i < m_PunchLimitCount; ++i)
        {
            GameObject icon = Instantiate(m_PunchLimitIconPrefab);
            icon.transform.SetParent(transform);
            icon.GetComponent<RectTransform>().localScale = Vector3.one;
            // Icons are placed 90 units apart from left to right.
            icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(90.0f * i, 0);
            m_PunchLimitIcons[i] = icon.GetComponent<Image>();
        }
    }
    private void OnDisable()
    {
        for (int i = 0; i < m_PunchLimitIcons.Length; ++i)
        {
            DestroyObject(m_PunchLimitIcons[i].gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //locked 
        if (m_PunchCountTime >= m_PunchTotalCoolTime)
        {
            m_PunchCountTime = m_PunchTotalCoolTime;
        }
        else
        {
            m_PunchCountTime += Time.deltaTime;
            for (int i = 0; i < m_PunchLimitIcons.Length; ++i)
            {
                // Icon i fills over the span i to i+1 cooldowns; with cooldown 2 and time 3, icon
                // 0 is 1.5 (reads as full), icon 1 is 0.5, icon 2 is 0.
                m_PunchLimitIcons[i].fillAmount = Mathf.Max(0.0f, (m_PunchCountTime - m_PunchCoolTime * i) / m_PunchCoolTime);
            }
        }
    }
}
