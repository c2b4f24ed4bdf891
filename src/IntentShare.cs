/*
 * Shows the current room ID in a share panel and lets the player send it out through buttons.
 * Start wires each button to a handler. The seven share handlers and ClipBoard each play the UI
 * select sound and then, only on Android, call one static Java method on the current Unity
 * activity, passing PlayerInfo's m_CreateRoomUniqueID. The Java method name is the only thing that
 * differs between these handlers. On other platforms a click plays the sound and does nothing
 * else.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IntentShare : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened IntentShare and returned by getInstance. It is
    /// null until some instance has awakened, and nothing here clears it when the object is
    /// destroyed.
    /// </summary>
    private static IntentShare instance;
    public Canvas m_ParentCanvas;
    public Button m_Btn_Exit;
    public Button m_Btn_KakaoTalk;
    public Button m_Btn_Line;
    public Button m_Btn_Telegram;
    public Button m_Btn_Etc;
    public Button m_Btn_WhatsApp;
    public Button m_Btn_WeChat;
    public Button m_Btn_Kik;
    public Button m_Btn_RoomUniqueID;
    public Text m_Txt_RoomUniqueID;

    public Text m_Txt_Label;

    /// <summary>
    /// Returns null if called before any IntentShare's Awake has run.
    /// </summary>
    public static IntentShare getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Exit only hides the parent canvas and leaves every listener attached, so reopening the
        // canvas needs no rewiring.
        m_Btn_Exit.onClick.AddListener(() =>
        {
            m_ParentCanvas.gameObject.SetActive(false);
        });

        m_Btn_KakaoTalk.onClick.AddListener(() =>
        {
            KakaoTalkShare();
        });

        m_Btn_Line.onClick.AddListener(() =>
        {
            LineShare();
        });

        m_Btn_Telegram.onClick.AddListener(() =>
        {
            TelegramShare();
        });

        m_Btn_Etc.onClick.AddListener(() =>
        {
            EtcShare();
        });

        m_Btn_WhatsApp.onClick.AddListener(() =>
        {
            WhatsAppShare();
        });

        m_Btn_WeChat.onClick.AddListener(() =>
        {
            WeChatShare();
        });

        m_Btn_Kik.onClick.AddListener(() =>
        {
            KikShare();
        });

        m_Btn_RoomUniqueID.onClick.AddListener(() =>
        {
            ClipBoard();
        });

        // The enum name is compared as a string, so only a Korean system language replaces the
        // label; every other language keeps the text set on the component in the scene.
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_Txt_Label.text = "방번호 : ";
        }
    }

    /// <summary>
    /// Copies the room ID to the device clipboard through the same Android bridge the share
    /// handlers use, with the static Java method SetTextClipBoard doing the copy.
    /// </summary>
    public void ClipBoard()
    {
        SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

        if (Application.platform == RuntimePlatform.Android)
        {
            // Both Java references are held in using blocks, so they are disposed right after the
            // single call, and each click creates them anew.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // CallStatic on the activity object invokes a static method of the activity's
                    // class. The argument is read at click time, so it is whatever room ID
                    // PlayerInfo holds at that moment.
                    jo.CallStatic("SetTextClipBoard", PlayerInfo.getInstance().m_CreateRoomUniqueID);
                }
            }
        }
    }

    
    void OnTouchDownEvent(PointerEventData e)
    {
        Debug.Log("Click");
    }

    /// <summary>
    /// Refreshes the displayed ID every time the panel becomes active, because the room ID can
    /// change between openings while Start wires the buttons only once.
    /// </summary>
    private void OnEnable()
    {
        m_Txt_RoomUniqueID.text = PlayerInfo.getInstance().m_CreateRoomUniqueID;
    }

    void Update()
    {
        
    }

    // 카카오톡
    public void KakaoTalkShare()
    {
        // Every share handler has this shape: the sound first, then the platform check, then a
        // single static Java call named after the target channel, with the room ID as its only
        // argument.
        SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("KakaoTalkStringIntent", PlayerInfo.getInstance().m_CreateRoomUniqueID);
                }
            }
        }
    }

    public void LineShare()
    {
        SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("LineStringIntent", PlayerInfo.getInstance().m_CreateRoomUniqueID);
                }
            }
        }
    }
     
    public void TelegramShare()
    {
        SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("TelegramStringIntent", PlayerInfo.getInstance().m_CreateRoomUniqueID);
                }
            }
        }
    }

    public void EtcShare()
    {
        SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // The generic button goes through the same bridge; only the Java method name
                    // differs from the channel-specific handlers.
                    jo.CallStatic("EtcStringIntent", PlayerInfo.getInstance().m_CreateRoomUniqueID);
                }
            }
        }
    }

    public void WhatsAppShare()
    {
        SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("WhatsAppStringIntent", PlayerInfo.getInstance().m_CreateRoomUniqueID);
                }
            }
        }
    }

    public void WeChatShare()
    {
        SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("WeChatStringIntent", PlayerInfo.getInstance().m_CreateRoomUniqueID);
                }
            }
        }
    }

    public void KikShare()
    {
        SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);

        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.CallStatic("KikStringIntent", PlayerInfo.getInstance().m_CreateRoomUniqueID);
                }
            }
        }
    }
}
