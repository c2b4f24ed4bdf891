/*
 * Shows an update prompt with the current and latest version numbers, in Korean when the system
 * language is Korean. Awake fills fixed Korean labels. OnEnable runs after Awake and again on each
 * reactivation, and it rewrites the version line from PlayerInfo. The Yes button calls into
 * Android native code before hiding the panel, and No only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleUpdateCanvas : MonoBehaviour
{
    public Text m_VersionText;
    public Text m_ContentText;
    public Text m_PsText;
    public Text m_No;
    public Text m_Yes;

    private void Awake()
    {
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_No.text = "아니오";
            m_Yes.text = "예";
            
            m_ContentText.text = "새로운 버전이 나왔습니다.\r\n\r\n마켓으로 이동합니다.";
            // This fixed version line is replaced by OnEnable whenever the object is enabled.
            m_VersionText.text = "<color=#ff0000>[현재버전]1.1.9</color>\t\t<color=#0000ff>[최신버전]1.2.0</color>";
            m_PsText.text = "(업데이트가 지속적으로 뜨거나 존재하지 않는 경우 기기를 재시작 해주세요)";
        }
    }
    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void Button_Yes()
    {
        // On any other platform, only the panel is hidden.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // CallStatic invokes a static Java method on the activity's class, and the
                    // using blocks release both Java references afterward.
                    jo.CallStatic("StartUpdate");
                }
            } 
        }
       
        this.gameObject.SetActive(false);
    }

    public void Button_No()
    {
        this.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        string now_version = PlayerInfo.getInstance().m_NowAppVersion;
        string latest_version = PlayerInfo.getInstance().m_LatestAppVersion;

        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_VersionText.text = string.Format("<color=#ff0000>[현재버전]{0}</color>\t\t<color=#0000ff>[최신버전]{1}</color>",
                                                    now_version, latest_version);
        }
        else
        {
            m_VersionText.text = string.Format("<color=#ff0000>[Now Version]{0}</color>\t\t<color=#0000ff>[Latest Version]{1}</color>",
                                                    now_version, latest_version);

        }
    }
}
