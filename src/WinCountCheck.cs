using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the win count, refreshed every frame from PlayerInfo.
/// </summary>
public class WinCountCheck : MonoBehaviour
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
        if(Application.systemLanguage.ToString() == "Korean")
        {
            GetComponent<Text>().text = string.Format("승리수 : {0}", PlayerInfo.getInstance().m_WinCount);
        }
        else
        {
            GetComponent<Text>().text = string.Format("Win Game Count : {0}", PlayerInfo.getInstance().m_WinCount);

        }
    }
}
