/*
 * Runs the boot logo while two web checks run in the background. First the market version is
 * fetched; if it is newer than the app version, the update dialog is shown. Otherwise a
 * server-status request follows, and only a server entry in state 1 sets m_AllCheckComplete.
 * Update fades the logo in and holds its timer at 1 second until that flag is set, then fades both
 * images and loads scene index 1 at 2 seconds. Any failure along the way shows the notice object
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

using UnityEngine.Networking;
public class LogoScene : MonoBehaviour
{
    public GameObject UpdateUI;
    public Text UpdateUI_Button_No_Text;
    public Text UpdateUI_Button_Yes_Text;
    public Text UpdateUI_Text;
    public Text UpdateUI_Version_Text;
    public Text UpdateUI_Ps_Text;
    public Text m_VersionText;

    public Image LogoImage;
    public Image BackgroundImage;

    public AnimationCurve m_ColorCurve;
    float m_ElapsedTime = 0;
    /// <summary>
    /// 0 means the curve drives the logo's alpha. 1 means it drives the gray level of both the logo
    /// and the background.
    /// </summary>
    int m_State = 0;
    Color m_ColorValue;
    bool VersionState;
    public GameObject m_NoticeObject;
    public Text m_FixDescription;

    /// <summary>
    /// Set only by Post when the server reports state 1. Until then, Update keeps the logo timer
    /// held.
    /// </summary>
    bool m_AllCheckComplete;

    private void Awake()
    {
        // Keeps the screen from sleeping and forces a 1280x720 full-screen resolution.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        m_AllCheckComplete = false;

        Screen.SetResolution(1280, 720, true);

        // Started in Awake so the version request is already under way before the first Update.
        UpdateCheck();

        // On a Korean system language, the update dialog and the notice texts are replaced with
        // Korean versions.
        if (Application.systemLanguage.ToString() == "Korean")
        {
            UpdateUI_Button_No_Text.text = "아니오";
            UpdateUI_Button_Yes_Text.text = "예";
            UpdateUI_Text.text = "새로운 버전이 나왔습니다.\r\n\r\n마켓으로 이동합니다.";

            UpdateUI_Version_Text.text = "<color=#ff0000>[현재버전]1.1.9</color>" + "\t\t" + "<color=#0000ff>[최신버전]1.2.0</color>";
            UpdateUI_Ps_Text.text = "(업데이트가 지속적으로 뜨거나 존재하지 않는 경우 기기를 재시작 해주세요)";

            m_FixDescription.text = "서버 점검중입니다.\r\n잠시 후 다시 시도해주세요.";
        }
    }

    // Use this for initialization
    void Start()
    {
        m_ElapsedTime = 0;
        m_State = 0;
        // Starts as fully transparent white. Update then writes the alpha, and later the RGB, from
        // the curve.
        m_ColorValue = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        m_ElapsedTime += Time.deltaTime;

        // This check sits before the clamp below, so it can only pass once the clamp has stopped
        // applying, which means after the checks are complete. With frames of 0.016 s, the timer
        // climbs from 1.0 to 2.0 in about one second.
        if (m_ElapsedTime >= 2.0f)
        {
            SceneManager.LoadScene(1);
        }

        // While waiting, each frame adds its delta and then resets the timer to 1.0. The curve is
        // therefore always evaluated at 1.0 and the logo stays still. Once the checks complete,
        // the state switches to 1 and the timer runs on.
        if (m_ElapsedTime >= 1.0f)
        {
            if(m_AllCheckComplete == true)
            {
                m_State = 1;
            }
            else
            {
                m_ElapsedTime = 1.0f;
            }
        }

        // The curve maps elapsed seconds to a value used either as the logo's alpha (state 0) or
        // as the RGB of both images with full alpha (state 1).
        float t = m_ColorCurve.Evaluate(m_ElapsedTime);
        if (m_State == 0)
        {
            m_ColorValue.a = t;
            LogoImage.color = m_ColorValue;
        }
        else if (m_State == 1)
        {
            m_ColorValue.r = t;
            m_ColorValue.g = t;
            m_ColorValue.b = t;
            m_ColorValue.a= 1.0f;
            LogoImage.color = m_ColorValue;
            BackgroundImage.color = m_ColorValue;
        }
    }

    /// <summary>
    /// On Android, gets Unity's current activity and calls the static Java method StartUpdate
    /// through it. On other platforms the button does nothing.
    /// </summary>
    public void UpdateYes()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject objActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    objActivity.CallStatic("StartUpdate");
                }
            }
        }
    }

    /// <summary>
    /// Declining the update quits the application.
    /// </summary>
    public void UpdateNo()
    {
        Application.Quit();
    }

    private void UpdateCheck()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            VersionState = false;
        }
        else
        {
            VersionState = true;
        }



        // On Android, passes the application context to the static Java method SetUnityContext
        // before the version request starts.
        if (Application.platform == RuntimePlatform.Android)
        {
            using AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject objActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            using AndroidJavaObject objContext = objActivity.Call<AndroidJavaObject>("getApplicationContext");
            objActivity.CallStatic("SetUnityContext", objContext);
        }

        // Runs only for a completed request without error. It reads the "version" field of the
        // JSON body, shows the app version and the market version, and then compares them.
        StartCoroutine(CheckMarketVersion((www) => {

            
            string text = www.downloadHandler.text;
            JSONObject version_json = new JSONObject(text);
            Debug.Log("Version : " + version_json["version"].str);
            string Version = version_json["version"].str;
            // When the version string is null, neither the update dialog nor the server check
            // runs, so the logo timer stays held.
            if (Version != null)
            {
                string AppVersion = Application.version;
                

                if(Application.systemLanguage.ToString() == "Korean")
                {
                    m_VersionText.text = string.Format("<color=#ff0000>[현재버전]{0}</color>" + "\t\t" + "<color=#0000ff>[최신버전]{1}</color>",AppVersion,Version);
                }
                else
                {
                    m_VersionText.text = string.Format("<color=#ff0000>[Now Version]{0}</color>" + "\t\t" + "<color=#0000ff>[Latest Version]{1}</color>", AppVersion, Version);
                }
                

                // Versions are compared part by part: "1.10" is newer than "1.1.9". A non-numeric
                // part makes the parse throw.
                System.Version latestVersion = new System.Version(Version);
                System.Version nowVersion = new System.Version(AppVersion);

                // When the market version is newer, only the update dialog opens and Post is never
                // started. m_AllCheckComplete then stays false and the scene does not advance. An
                // equal or older market version moves on to the server check.
                if (latestVersion > nowVersion)
                {
                    if (UpdateUI.activeInHierarchy == false)
                    {
                        UpdateUI.SetActive(true);
                    }
                }
                else
                {
                    StartCoroutine(Post());
                }
                
            }

        }));

    }

    /// <summary>
    /// Yields until the GET request finishes, then routes the result either to the notice object or
    /// to the callback.
    /// </summary>
    private IEnumerator CheckMarketVersion(Action<UnityWebRequest> resultAction)
    {
        string url = "https://game-kr-1.example/version";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            // On an HTTP or network error the callback is never invoked, so no server check
            // follows; the notice is shown and the logo timer stays held at 1s.
            if (www.isHttpError || www.isNetworkError)
            {
                m_NoticeObject.SetActive(true);
            }
            else if (www.isDone)
            {
                resultAction(www);
            }
            www.Dispose();
        }
    }


    /// <summary>
    /// Posts a form with one field to the server-list endpoint and decides whether the logo may
    /// advance.
    /// </summary>
    IEnumerator Post()
    {
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();

        WWWForm form = new WWWForm();

        form.AddField("1", "1");

        UnityWebRequest www = UnityWebRequest.Post("http://service.example/v1/server", form);
        yield return www.SendWebRequest();

        // A network error replaces the notice text with a connection message in Korean or English
        // before showing it.
        if (www.isNetworkError)
        {
            Debug.Log(www.error);

            if (Application.systemLanguage.ToString() == "Korean")
            {
                m_FixDescription.text = "서버와 연결할 수 없습니다.\r\n인터넷 연결을 확인해 주세요";
            }
            else
            {
                m_FixDescription.text = "Unable to connect to the server.\r\nPlease check the Internet connection.";
            }

            m_NoticeObject.SetActive(true);
        }
        else
        {
            Debug.Log("www.responseCode : " + www.responseCode);
            // Codes from 200 to 398 count as success. For example, 200 and 304 are parsed, while
            // 404 and 500 show the notice with its current text.
            if (www.responseCode >= 200 && www.responseCode < 399)
            {
                JSONObject _JsonObj = new JSONObject(www.downloadHandler.text);

                Debug.Log("jobject : " + _JsonObj.ToString());


                // Stops at the first entry whose id is "0". State 2 shows its description as a
                // maintenance notice, and state 1 completes the checks. Any other state, or no
                // such entry, changes neither, so the logo stays held with no notice shown.
                for (int i = 0; i < _JsonObj["ServerList"].Count; i++)
                {
                    if (_JsonObj["ServerList"][i]["id"].str.CompareTo("0") == 0)
                    {
                        if ((int)_JsonObj["ServerList"][i]["state"].n == 2)
                        {
                            string Description = _JsonObj["ServerList"][i]["description"].str;
                            // Turns literal backslash-n sequences from the JSON text into real
                            // line breaks for the Text component.
                            Description = Description.Replace("\\n", "\r\n");
                            m_FixDescription.text = Description;
                            m_NoticeObject.SetActive(true);
                        }
                        else if ((int)_JsonObj["ServerList"][i]["state"].n == 1)
                        {
                            m_AllCheckComplete = true;
                            Debug.Log("Server Check Complete");
                            
                        }
                        break;
                    }
                }
            }
            else
            {
                m_NoticeObject.SetActive(true);
            }
            
        }
        www.Dispose();
    }

    /// <summary>
    /// Quits the application, for a UI button to call.
    /// </summary>
    public void ApplicationQuit()
    {
        Application.Quit();
    }
}
