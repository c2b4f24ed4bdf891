using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Round timer for the tag match, restarted every time the object is enabled.
/// </summary>
public class TaggerCatchTimeLimit : MonoBehaviour
{
    public Text m_TimeTxt;
    long m_EndTime;
    //서버 딜레이 고려해서 3초 갭 더 준다.
    [Header("-제한시간(초)")]
    public long m_TotalRemainTime = 210;
    
    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        // The default 210 s plus 3 s (30,000,000 ticks) gives an end 213 s out.
        m_EndTime = System.DateTime.Now.Ticks + (m_TotalRemainTime * System.TimeSpan.TicksPerSecond + 30000000);
    }
    
    // Update is called once per frame
    void Update()
    {
        long _diff = (m_EndTime - System.DateTime.Now.Ticks) / System.TimeSpan.TicksPerSecond;
        
        if (_diff <= 0)
        {
            _diff = 0;
        }

        long _min = _diff / 60;
        long _sec = _diff % 60;

        // The leading "0" is literal, so 10 minutes or more shows as e.g. "010:05".
        m_TimeTxt.text = string.Format("0{0}:{1}", _min, _sec.ToString("D2"));

        // Runs on every frame after expiry. The tagger loses, everyone else wins.
        if (System.DateTime.Now.Ticks >= m_EndTime)
        {
            if (PlayerInfo.getInstance().m_RoomSocketID.CompareTo(GameManager.getInstance().GetTaggerCatchID()) == 0)
            {
                GameManager.getInstance().SetGameResult(ResultCanvasSetting.WINSTATE.LOSE);
            }
            else
            {
                GameManager.getInstance().SetGameResult(ResultCanvasSetting.WINSTATE.WIN);
            }
        }
    }
}
