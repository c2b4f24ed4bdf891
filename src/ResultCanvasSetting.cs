/*
 * Runs the end-of-match result panel: it shows the win, lose or draw image, plays the matching
 * sound and offers exit, observer and rematch buttons. SetResult must be called before
 * SetisGameEnd, which reads the stored state to choose the sound. It shows the rematch button and
 * starts an idle countdown. While the rematch button is shown and not yet pressed, Update counts
 * down and, at zero, leaves to the title scene just as the exit button does. OnEnable and
 * OnDisable restore the buttons and the countdown so each showing starts the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultCanvasSetting : MonoBehaviour
{
    public enum WINSTATE
    {
        WIN,
        LOSE,
        DRAW,
    }
    /// <summary>
    /// Read as index 0 win, 1 lose and 2 draw, so it needs at least three sprites.
    /// </summary>
    public Sprite[] m_ResultSprites;
    public Image m_ResultTextImage;

    public Button m_Btn_Observer;
    public Button m_Btn_Rematch;
    public Button m_Btn_Exit;
    public float m_BanTime;

    private float m_CurrentBanTime;
    public Text m_Txt_BanNotice;

    private WINSTATE m_WinState;

    private void Awake()
    {
        m_Btn_Exit.onClick.AddListener(() =>
        {
            //Music
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            // The socket is closed before the scene change, so leaving here also ends the network
            // session.
            SocketIO.Testsingleton.getInstance().SocketCloseOnApplication();
            CustomSceneManager.getInstance().ChangeScene("TitleScene");
            Admob.getInstance().ShowInterstitial();
        });
        m_Btn_Observer.onClick.AddListener(() =>
        {
            //Music
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            //옵저버 모드 활성화 변경
            CustomCharacterController.getInstance().CameraObserverMode();
            //모드 결과창이 불필요함
            gameObject.SetActive(false);
        });
        m_Btn_Rematch.onClick.AddListener(() =>
        {
            //Music
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            CustomCharacterController.getInstance().SendRematchReady();
            //레디의 타이밍, 중복 방지
            m_Btn_Rematch.interactable = false;
        });

        if (Application.systemLanguage.ToString() == "Korean")
        {
            // Only Korean systems swap in the localized button sprites; other languages keep the
            // sprites already assigned.
            m_Btn_Observer.GetComponent<Image>().sprite = Resources.Load<Sprite>("result/result_button_obserber");
            m_Btn_Rematch.GetComponent<Image>().sprite = Resources.Load<Sprite>("result/result_button_regame");
            m_Btn_Exit.GetComponent<Image>().sprite = Resources.Load<Sprite>("result/result_button_exit");
        }
    }

    private void Start()
    {
    }
    private void OnEnable()
    {
        m_Btn_Rematch.interactable = true;
        m_CurrentBanTime = m_BanTime;

        //광고는 한번만
        if (!PlayerInfo.getInstance().m_isHost)
        {
            // Only non-host clients schedule an ad check, after a random 0.5 to 1.5 second delay;
            // Invoke looks the method up by its name.
            Invoke("ShowAd", Random.Range(0.5f, 1.5f));
        }
    }
    private void OnDisable()
    {
        // Alpha 0 hides the result image until SetisGameEnd shows it again.
        m_ResultTextImage.color = new Color(1, 1, 1, 0);
        m_Btn_Rematch.interactable = true;
        m_Btn_Observer.gameObject.SetActive(true);
        // Puts the buttons back to their in-game layout, observer shown and rematch hidden, ready
        // for the next match.
        m_Btn_Rematch.gameObject.SetActive(false);

    }
    public void SetResult(WINSTATE _winstate)
    {
        m_WinState = _winstate;
        if (m_WinState == WINSTATE.WIN)
        {
            m_ResultTextImage.sprite = m_ResultSprites[0];
        }
        else if (m_WinState == WINSTATE.LOSE)
        {
            m_ResultTextImage.sprite = m_ResultSprites[1];
        }
        else if (m_WinState == WINSTATE.DRAW)
        {
            m_ResultTextImage.sprite = m_ResultSprites[2];
        }
    }

    public void SetisGameEnd()
    {
        //사운드
        if (m_WinState == WINSTATE.WIN)
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_Win);
        }
        else if (m_WinState == WINSTATE.LOSE)
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_Lose);
        }
        else if (m_WinState == WINSTATE.DRAW)
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_Draw);
        }

        // Shows the result image and swaps the observer button for the rematch button; this swap
        // is what lets Update run the countdown.
        m_ResultTextImage.color = new Color(1, 1, 1, 1);
        m_Btn_Observer.gameObject.SetActive(false);
        m_Btn_Rematch.gameObject.SetActive(true);

        m_CurrentBanTime = m_BanTime;

        if (Application.systemLanguage.ToString() == "Korean")
        {
            // The seconds are truncated to an integer, so a m_BanTime of 10.4 is shown as 10.
            m_Txt_BanNotice.text = string.Format("아무런 행동을 하지않으면 {0}초뒤 퇴장합니다.", (int)m_CurrentBanTime);
        }
        else
        {
            m_Txt_BanNotice.text = string.Format("If nothing is done, exit {0} seconds.", (int)m_CurrentBanTime);
        }
        m_Txt_BanNotice.gameObject.SetActive(true);
    }

    private void Update()
    {
        // The countdown runs only while the rematch button is visible and not yet pressed.
        if (m_Btn_Rematch.gameObject.activeInHierarchy)
        {
            if (m_Btn_Rematch.interactable)
            {
                m_CurrentBanTime -= Time.deltaTime;
                if (m_CurrentBanTime <= 0)
                {
                    m_CurrentBanTime = 0;
                    // Timing out has the same effect as pressing the exit button.
                    SocketIO.Testsingleton.getInstance().SocketCloseOnApplication();
                    CustomSceneManager.getInstance().ChangeScene("TitleScene");
                    Admob.getInstance().ShowInterstitial();
                }

                if (Application.systemLanguage.ToString() == "Korean")
                {
                    m_Txt_BanNotice.text = string.Format("아무런 행동을 하지않으면 {0}초뒤 퇴장합니다.", (int)m_CurrentBanTime);
                }
                else
                {
                    m_Txt_BanNotice.text = string.Format("If nothing is done, exit {0} seconds.", (int)m_CurrentBanTime);
                }
            }
            else
            {
                // After the player presses rematch the remaining time is kept but no longer shown.
                m_Txt_BanNotice.text = string.Empty;
            }

        }
        else
        {
            m_Txt_BanNotice.text = string.Empty;
        }
    }

    void ShowAd()
    {
        // An ad is shown only after three or more rematch-wait visits, and the count is then reset
        // to 0.
        if (SaveDataManager.getInstance().GetAdCount()>=3)
        {
            Admob.getInstance().ShowInterstitial();
            SaveDataManager.getInstance().SetAdCount(0);
        }
    }

}
