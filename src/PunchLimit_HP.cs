using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Stamina gauge that refills at m_RecoveryHPPerSecond and shows a whole-number percent.
/// </summary>
public class PunchLimit_HP : MonoBehaviour
{
    public Text m_HPText;
    public Image m_HPFill;

    //능력 1회 사용 시 차감되는 HP
    public float m_UseHP;
    public int m_HPMax;
    //초당 HP 증가치
    public float m_RecoveryHPPerSecond;
    //현재 체력.
    public float m_HPCurrent;
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        m_HPCurrent = m_HPMax;
        m_HPText.text = string.Format("{0}%", (int)m_HPCurrent);
        m_HPFill.fillAmount = m_HPCurrent / m_HPMax;
    }
    // Update is called once per frame
    private void Update()
    {
        if (m_HPCurrent >= m_HPMax)
        {
            m_HPCurrent = m_HPMax;
        }
        else
        {
            //Text결정 - 정수값으로
            m_HPCurrent += Time.deltaTime * m_RecoveryHPPerSecond;

            //Bar와 일치
            if (m_HPCurrent >= m_HPMax)
            {
                m_HPCurrent = m_HPMax;
            }

            // The cast truncates; 99.9 shows as 99% until recovery is complete.
            m_HPText.text = string.Format("{0}%", (int)m_HPCurrent);
            m_HPFill.fillAmount = m_HPCurrent / m_HPMax;
        }
    }
}
