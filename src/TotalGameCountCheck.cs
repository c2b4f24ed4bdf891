using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the total game count, re-read from PlayerInfo each frame so changes appear without a
/// refresh call.
/// </summary>
public class TotalGameCountCheck : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    
    }


    void OnEnable()
    {
    
    }
    // Update is called once per frame
    void Update()
    {
        // Only the exact language name Korean selects Korean text; every other language falls back
        // to English.
        if(Application.systemLanguage.ToString() == "Korean")
        {
            GetComponent<Text>().text = string.Format("총 게임수 : {0}", PlayerInfo.getInstance().m_GameCount);
        }
        else
        {
            GetComponent<Text>().text = string.Format("Total Game Count : {0}", PlayerInfo.getInstance().m_GameCount);

        }
    }
}
