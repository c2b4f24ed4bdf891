/*
 * Holds the match-wide state through one scene-wide instance: the active mode, whether a round has
 * started or ended, the tagger's id, and which on-screen controls and score boards are visible.
 * InitModeRule switches on the controls for the current m_ModeType, and ReleaseModeRule switches
 * all of them off, so the mode must be set before InitModeRule runs. Punch gating reads and spends
 * the cooldown counter held by the cool-time component. Deaths and leaves go to the matching score
 * board and can end the round through SetGameResult, which applies a result only once per round.
 * On enable, a coroutine fetches a promotional image, text and store link.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// MODE_RANDOM has no branch in any of this class's mode checks. While m_ModeType holds it,
    /// InitModeRule shows only the joystick, both punch gates return false, and score-board calls
    /// do nothing.
    /// </summary>
    public enum STAGEMODE
    {
        MODE_STAYZONE,
        MODE_ALLKILL,
        MODE_CATCH,
        MODE_HIDE,
        MODE_AWAKEN,
        MODE_RANDOM,
    };

    /// <summary>
    /// Set in Awake, so getInstance returns null until some instance has woken, and a later Awake
    /// replaces it.
    /// </summary>
    static GameManager instance;

    public static GameManager getInstance()
    {
        return instance;
    }

    /// <summary>
    /// These are captured from the scene layout in Start. Catch mode moves the punch and guard
    /// buttons to a fixed spot, and every other mode puts them back from these values.
    /// </summary>
    Vector2 m_OriginPunchButtonPos;
    Vector2 m_OriginGuardButtonPos;
    Vector2 m_OriginHideButtonPos;
    Vector2 m_OriginAwakenButtonPos;
    public bool m_isGameStart;

    public STAGEMODE m_RoomBaseModeType;
    public STAGEMODE m_ModeType;
    public int m_ModeRand; //0(base) 1~ 2~

    /// <summary>
    /// Guards SetGameResult so a round gets only one result. InitModeRule and ReleaseModeRule both
    /// reset it to false.
    /// </summary>
    bool m_isGameEnd;
    /// <summary>
    /// Compared against socket ids to find the tagger. It starts empty and stays empty until
    /// SetTaggerCatchID is called, and ReleaseModeRule clears it again.
    /// </summary>
    string m_TaggerCatcherID;
    /// <summary>
    /// A snapshot of the room list size taken in InitModeRule. InvokeEliminateCheck uses it as the
    /// starting count of living players.
    /// </summary>
    int m_AlluserCount;
    public bool m_CountDown;

    public Image m_Darkness;

    public CustomJoystick m_JoyStick;

    public PunchButton m_PunchButton;
    public GuardButton m_GuardButton;
    public HideButton m_HideButton;
    public AwakneButton m_AwakenButton;
    public PunchLimit_CoolTime m_PunchLimit_CoolTime;
    public PunchLimit_HP m_PunchLimit_HP;

    public ScoreBoard_StayZone m_ScoreBoard_StayZone;
    public ScoreBoard_AllKill m_ScoreBoard_AllKill;
    public ScoreBoard_TaggerCatch m_ScoreBoard_TaggerCatch;

    public ResultCanvasSetting m_ResultCanvas;

    void Awake()
    {
        instance = this;
        m_TaggerCatcherID = string.Empty;
        SoundManager.GetInstance().InitSoundManager();
    }

    void OnEnable()
    {
        // Fetches only when no sprite has been loaded yet, so enabling the object again does not
        // refetch. m_url is cleared before the request and is filled only after the image has
        // loaded.
        if (HouseAd_Spr == null) {
            m_url = string.Empty;
            StartCoroutine(Post());
        }
    }

    /// <summary>
    /// Unlike OnEnable, this always fetches. If it overlaps a running fetch, the coroutine that
    /// finishes last overwrites the sprite, text and url.
    /// </summary>
    public void ReCallHouseAd() {
        m_url = string.Empty;
        StartCoroutine(Post());
    }

    public Sprite HouseAd_Spr;
    public string HouseAd_Text;
    public string m_url;

    // Start is called before the first frame update
    void Start()
    {
        // The origin positions are read here, so an InitModeRule call made before Start would
        // restore the default zero vectors instead of the layout positions.
        m_CountDown = false;
        m_OriginPunchButtonPos = m_PunchButton.GetComponent<RectTransform>().anchoredPosition;
        m_OriginGuardButtonPos = m_GuardButton.GetComponent<RectTransform>().anchoredPosition;
        m_OriginHideButtonPos = m_HideButton.GetComponent<RectTransform>().anchoredPosition;
        m_OriginAwakenButtonPos = m_AwakenButton.GetComponent<RectTransform>().anchoredPosition;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Only the first call after InitModeRule has any effect, and later calls are ignored until
    /// m_isGameEnd is reset. The saved win count grows only for WIN.
    /// </summary>
    public void SetGameResult(ResultCanvasSetting.WINSTATE _winstate)
    {
        if (m_isGameEnd == false)
        {
            if (_winstate == ResultCanvasSetting.WINSTATE.WIN)
            {
                SaveDataManager.getInstance().AddWinGameCount();
            }

            m_ResultCanvas.SetResult(_winstate);
            m_ResultCanvas.SetisGameEnd();
            m_ResultCanvas.gameObject.SetActive(true);
            m_isGameEnd = true;

        }
    }

    /// <summary>
    /// Shows a result without checking or setting m_isGameEnd and without counting a win, so a
    /// later SetGameResult call still takes effect.
    /// </summary>
    public void SetGameResult_Playing(ResultCanvasSetting.WINSTATE _winstate)
    {
        m_ResultCanvas.SetResult(_winstate);
        m_ResultCanvas.gameObject.SetActive(true);
    }

    //return false = UIdisable To false
    public bool PunchLimit_HPReduce()
    {
        // Only the tagger in catch mode pays HP, and HP is clamped at 0. Example: with HP 5 and a
        // cost of 3, the first punch leaves 2; the second gives Max(0, -1) = 0, which triggers the
        // catcher's suicide and returns false. All other players and modes get true.
        if (m_ModeType == STAGEMODE.MODE_CATCH && PlayerInfo.getInstance().m_RoomSocketID.CompareTo(m_TaggerCatcherID) == 0)
        {
            m_PunchLimit_HP.m_HPCurrent = Mathf.Max(0, m_PunchLimit_HP.m_HPCurrent - m_PunchLimit_HP.m_UseHP);
            if (m_PunchLimit_HP.m_HPCurrent <= 0)
            {
                //auto suicide
                CustomCharacterController.getInstance().CatcherSuicide();
                return false;
            }
        }
        return true;

    }

    /// <summary>
    /// Checks readiness without spending anything. Catch mode is always ready because its limit is
    /// HP (see PunchLimit_HPReduce), and any mode without a branch returns false.
    /// </summary>
    public bool GetPunchLimit()
    {
        if (m_ModeType == STAGEMODE.MODE_STAYZONE)
        {
            if (m_PunchLimit_CoolTime.m_PunchCountTime >= m_PunchLimit_CoolTime.m_PunchCoolTime)
            {
                return true;
            }
        }
        else if (m_ModeType == STAGEMODE.MODE_ALLKILL)
        {
            if (m_PunchLimit_CoolTime.m_PunchCountTime >= m_PunchLimit_CoolTime.m_PunchCoolTime)
            {
                return true;
            }
        }
        else if (m_ModeType == STAGEMODE.MODE_CATCH)
        {
            return true;
        }
        else if (m_ModeType == STAGEMODE.MODE_HIDE)
        {
            if (m_PunchLimit_CoolTime.m_PunchCountTime >= m_PunchLimit_CoolTime.m_PunchCoolTime)
            {
                return true;
            }
        }
        else if (m_ModeType == STAGEMODE.MODE_AWAKEN)
        {
            if (m_PunchLimit_CoolTime.m_PunchCountTime >= m_PunchLimit_CoolTime.m_PunchCoolTime)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Performs the same check as GetPunchLimit, then subtracts one cooldown and keeps the surplus.
    /// Example: with a count of 4.5 and a cooldown of 3, the count becomes 1.5, so the next punch
    /// needs only 1.5 more. Call this once per punch.
    /// </summary>
    public bool PunchLimit_Use()
    {
        if (m_ModeType == STAGEMODE.MODE_STAYZONE)
        {
            if (m_PunchLimit_CoolTime.m_PunchCountTime >= m_PunchLimit_CoolTime.m_PunchCoolTime)
            {
                m_PunchLimit_CoolTime.m_PunchCountTime -= m_PunchLimit_CoolTime.m_PunchCoolTime;
                return true;
            }
        }
        else if (m_ModeType == STAGEMODE.MODE_ALLKILL)
        {
            if (m_PunchLimit_CoolTime.m_PunchCountTime >= m_PunchLimit_CoolTime.m_PunchCoolTime)
            {
                m_PunchLimit_CoolTime.m_PunchCountTime -= m_PunchLimit_CoolTime.m_PunchCoolTime;
                return true;
            }
        }
        else if (m_ModeType == STAGEMODE.MODE_CATCH)
        {
            return true;
        }
        else if (m_ModeType == STAGEMODE.MODE_HIDE)
        {
            if (m_PunchLimit_CoolTime.m_PunchCountTime >= m_PunchLimit_CoolTime.m_PunchCoolTime)
            {
                m_PunchLimit_CoolTime.m_PunchCountTime -= m_PunchLimit_CoolTime.m_PunchCoolTime;
                return true;
            }
        }
        else if (m_ModeType == STAGEMODE.MODE_AWAKEN)
        {
            if (m_PunchLimit_CoolTime.m_PunchCountTime >= m_PunchLimit_CoolTime.m_PunchCoolTime)
            {
                m_PunchLimit_CoolTime.m_PunchCountTime -= m_PunchLimit_CoolTime.m_PunchCoolTime;
                return true;
            }
        }
        return false;
    }

    public bool isGameEnd()
    {
        return m_isGameEnd;
    }

    //NOT matching first game
    public void InitModeRule()
    {
        Admob.getInstance().HideBanner();
        // The room size taken here is the player count that the elimination check later counts
        // down from. Each call also adds one to the saved total-games counter.
        m_AlluserCount = PlayerInfo.getInstance().m_RoomInfoList.Count;

        SaveDataManager.getInstance().AddTotalGameCount();
        SoundManager.GetInstance().StopBGM();
        m_isGameStart = true;
        m_isGameEnd = false;
        m_JoyStick.gameObject.SetActive(true);
        m_Darkness.gameObject.SetActive(false);

        // Catch mode does not switch on punch or guard here; SetTaggerCatchModeUI does that later
        // by role. Both buttons share one position because each player sees only one of them.
        if (m_ModeType == STAGEMODE.MODE_STAYZONE)
        {
            m_PunchButton.m_CoolTime = 3.0f;
            m_GuardButton.m_CoolTime = 3.0f;
            m_PunchButton.gameObject.SetActive(true);
            m_GuardButton.gameObject.SetActive(true);
            m_PunchLimit_CoolTime.gameObject.SetActive(true);
            m_ScoreBoard_StayZone.gameObject.SetActive(true);

            m_PunchButton.GetComponent<RectTransform>().anchoredPosition = m_OriginPunchButtonPos;
            m_GuardButton.GetComponent<RectTransform>().anchoredPosition = m_OriginGuardButtonPos;
        }
        else if (m_ModeType == STAGEMODE.MODE_ALLKILL)
        {
            m_PunchButton.m_CoolTime = 3.0f;
            m_GuardButton.m_CoolTime = 3.0f;
            m_PunchButton.gameObject.SetActive(true);
            m_GuardButton.gameObject.SetActive(true);
            m_PunchLimit_CoolTime.gameObject.SetActive(true);
            m_ScoreBoard_AllKill.gameObject.SetActive(true);

            m_PunchButton.GetComponent<RectTransform>().anchoredPosition = m_OriginPunchButtonPos;
            m_GuardButton.GetComponent<RectTransform>().anchoredPosition = m_OriginGuardButtonPos;
        }
        else if (m_ModeType == STAGEMODE.MODE_CATCH)
        {
            // Catch mode starts neither the cool-time nor the HP panel; the tagger's HP panel
            // appears in SetTaggerCatchModeUI.
            m_PunchButton.m_CoolTime = 2.0f;
            m_GuardButton.m_CoolTime = 7.0f;
            m_ScoreBoard_TaggerCatch.gameObject.SetActive(true);

            m_PunchButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-185.0f, 110.0f);
            m_GuardButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-185.0f, 110.0f);
        }
        else if (m_ModeType == STAGEMODE.MODE_HIDE)
        {
            m_PunchButton.m_CoolTime = 3.0f;
            m_GuardButton.m_CoolTime = 3.0f;

            m_PunchButton.gameObject.SetActive(true);
            m_GuardButton.gameObject.SetActive(true);
            m_HideButton.gameObject.SetActive(true);
            m_PunchLimit_CoolTime.gameObject.SetActive(true);
            // Hide and awaken modes reuse the all-kill score board, as do the leave, death and
            // ready routing below.
            m_ScoreBoard_AllKill.gameObject.SetActive(true);

            m_PunchButton.GetComponent<RectTransform>().anchoredPosition = m_OriginPunchButtonPos;
            m_GuardButton.GetComponent<RectTransform>().anchoredPosition = m_OriginGuardButtonPos;
            m_HideButton.GetComponent<RectTransform>().anchoredPosition = m_OriginHideButtonPos;
        }
        else if (m_ModeType == STAGEMODE.MODE_AWAKEN)
        {
            m_PunchButton.m_CoolTime = 3.0f;
            m_GuardButton.m_CoolTime = 3.0f;

            m_PunchButton.gameObject.SetActive(true);
            m_GuardButton.gameObject.SetActive(true);
            m_AwakenButton.gameObject.SetActive(true);
            m_PunchLimit_CoolTime.gameObject.SetActive(true);
            m_ScoreBoard_AllKill.gameObject.SetActive(true);

            m_PunchButton.GetComponent<RectTransform>().anchoredPosition = m_OriginPunchButtonPos;
            m_GuardButton.GetComponent<RectTransform>().anchoredPosition = m_OriginGuardButtonPos;
            m_AwakenButton.GetComponent<RectTransform>().anchoredPosition = m_OriginAwakenButtonPos;
        }

        // Hides any result panel left over from the previous round.
        m_ResultCanvas.gameObject.SetActive(false);
    }

    public void ReleaseModeRule()
    {
        // Hides every control and board whatever the mode, and clears the tagger, but leaves
        // m_ModeType unchanged.
        m_TaggerCatcherID = string.Empty;

        m_isGameStart = false;
        m_isGameEnd = false;
        m_Darkness.gameObject.SetActive(false);
        m_JoyStick.gameObject.SetActive(false);
        m_PunchButton.gameObject.SetActive(false);
        m_GuardButton.gameObject.SetActive(false);
        m_HideButton.gameObject.SetActive(false);
        m_AwakenButton.gameObject.SetActive(false);
        m_PunchLimit_CoolTime.gameObject.SetActive(false);
        m_PunchLimit_HP.gameObject.SetActive(false);
        m_ScoreBoard_StayZone.gameObject.SetActive(false);
        m_ScoreBoard_AllKill.gameObject.SetActive(false);
        m_ScoreBoard_TaggerCatch.gameObject.SetActive(false);
        m_ResultCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// The leave is routed to the board for the current mode. In catch mode, if the leaver is the
    /// tagger, every remaining client records a WIN.
    /// </summary>
    public void ScoreBoardLeaveCheck(string _id)
    {
        if (m_ModeType == STAGEMODE.MODE_STAYZONE)
        {
            m_ScoreBoard_StayZone.DisableScoreBase(_id);
        }else if (m_ModeType == STAGEMODE.MODE_ALLKILL)
        {
            m_ScoreBoard_AllKill.DisableScoreBase(_id);
        }
        else if (m_ModeType == STAGEMODE.MODE_CATCH)
        {
            m_ScoreBoard_TaggerCatch.DisableScoreBase(_id);

            if(m_TaggerCatcherID.CompareTo(_id) == 0)
            {
                //enemy win
                GameManager.getInstance().SetGameResult(ResultCanvasSetting.WINSTATE.WIN);
            }
        }
        else if (m_ModeType == STAGEMODE.MODE_HIDE)
        {
            m_ScoreBoard_AllKill.DisableScoreBase(_id);
        }
        else if (m_ModeType == STAGEMODE.MODE_AWAKEN)
        {
            m_ScoreBoard_AllKill.DisableScoreBase(_id);
        }
    }

    /// <summary>
    /// Stay-zone mode does nothing on death. In catch mode, the tagger's death means WIN for
    /// everyone else and LOSE on the tagger's own client. In hide mode, hidden players are also
    /// revealed.
    /// </summary>
    public void PlayerDeathRefreshToScoreBoard(string _id)
    {
        if (m_ModeType == STAGEMODE.MODE_STAYZONE)
        {

        }
        else if (m_ModeType == STAGEMODE.MODE_ALLKILL)
        {
            m_ScoreBoard_AllKill.SetAliveStateToDeath(_id);
        }
        else if (m_ModeType == STAGEMODE.MODE_CATCH)
        {
            m_ScoreBoard_TaggerCatch.SetAliveStateToDeath(_id);

            if (m_TaggerCatcherID.CompareTo(_id) == 0)
            {
                //enemy win
                if (PlayerInfo.getInstance().m_RoomSocketID.CompareTo(_id) != 0)
                {
                    GameManager.getInstance().SetGameResult(ResultCanvasSetting.WINSTATE.WIN);
                }
                else
                {
                    GameManager.getInstance().SetGameResult(ResultCanvasSetting.WINSTATE.LOSE);
                }
            }
        }
        else if (m_ModeType == STAGEMODE.MODE_HIDE)
        {
            m_ScoreBoard_AllKill.SetAliveStateToDeath(_id);
            CustomCharacterController.getInstance().ShowHidePeople();
        }
        else if (m_ModeType == STAGEMODE.MODE_AWAKEN)
        {
            m_ScoreBoard_AllKill.SetAliveStateToDeath(_id);
        }

    }

    public void AllUserCountDecrease()
    {

    }

    /// <summary>
    /// Delays the count by 2 seconds. The end flag is checked only when scheduling; SetGameResult
    /// checks it again when the count resolves.
    /// </summary>
    public void EliminateCheck()
    {
        if (getInstance().isGameEnd() == false)
        {
            Invoke("InvokeEliminateCheck", 2.0f);
        }
    }

    /// <summary>
    /// Starts from the room size and subtracts each non-null enemy slot that is inactive or dead,
    /// then the local player if dead; null slots are not subtracted. aliveid becomes 1 for a living
    /// enemy, then 2 if the player lives. Example: 4 users, enemies dead, dead and alive, player
    /// dead gives 4 - 3 = 1 with aliveid 1, so LOSE. A count of 0 or less is a DRAW, and 2 or more
    /// does nothing.
    /// </summary>
    void InvokeEliminateCheck()
    {
        int aliveuser = m_AlluserCount;
        int aliveid = 0;
        
        //1. del death unit
        for (int i = 0; i < CustomCharacterController.getInstance().m_Enemy.Length; i++)
        {
            if (CustomCharacterController.getInstance().m_Enemy[i] != null)
            {
                if (CustomCharacterController.getInstance().m_Enemy[i].gameObject.activeInHierarchy == true)
                {
                    if (CustomCharacterController.getInstance().m_Enemy[i].m_isDeath == true)
                    {
                        aliveuser -= 1;
                    }
                    else
                    {
                        aliveid = 1;
                    }
                }
                else
                {
                    aliveuser -= 1;
                }
            }
        }

        if (CustomCharacterController.getInstance().m_Player.m_isDeath == true)
        {
            aliveuser -= 1;
        }
        else
        {
            aliveid = 2;
        }


        //even(draw) , restart(pass logic after draw)
        if (aliveuser <= 0)
        {
            SetGameResult(ResultCanvasSetting.WINSTATE.DRAW);
        }
        //1:1(winlose)
        else if(aliveuser == 1)
        {
            if (aliveid == 1)
            {
                SetGameResult(ResultCanvasSetting.WINSTATE.LOSE);
            }
            else if (aliveid == 2)
            {
                SetGameResult(ResultCanvasSetting.WINSTATE.WIN);
            }
        }
    }

    /// <summary>
    /// Needs the tagger id set first. The tagger gets the punch button and HP panel, and everyone
    /// else gets the guard button.
    /// </summary>
    public void SetTaggerCatchModeUI()
    {
        if (PlayerInfo.getInstance().m_RoomSocketID.CompareTo(m_TaggerCatcherID) == 0)
        {
            m_PunchButton.gameObject.SetActive(true);
            m_PunchLimit_HP.gameObject.SetActive(true);
        }
        else
        {
            m_GuardButton.gameObject.SetActive(true);
        }
        m_ScoreBoard_TaggerCatch.SetTagger(m_TaggerCatcherID);
    }

    public string GetTaggerCatchID()
    {
        return m_TaggerCatcherID;
    }

    public void SetTaggerCatchID(string _id)
    {
        m_TaggerCatcherID = _id;
    }

    public void SetRestartGameReady(string _id)
    {
        if (m_ModeType == STAGEMODE.MODE_STAYZONE)
        {
            m_ScoreBoard_StayZone.SetReady(_id);
        }
        else if (m_ModeType == STAGEMODE.MODE_ALLKILL)
        {
            m_ScoreBoard_AllKill.SetReady(_id);
        }
        else if (m_ModeType == STAGEMODE.MODE_CATCH)
        {
            m_ScoreBoard_TaggerCatch.SetReady(_id);
        }
        else if (m_ModeType == STAGEMODE.MODE_HIDE)
        {
            m_ScoreBoard_AllKill.SetReady(_id);
        }
        else if (m_ModeType == STAGEMODE.MODE_AWAKEN)
        {
            m_ScoreBoard_AllKill.SetReady(_id);
        }
    }

    public void SetDarkness(bool _b)
    {
        m_Darkness.gameObject.SetActive(_b);
    }

    public float GetAwakenGuage()
    {
        return m_AwakenButton.m_gaugeValue;
    }

    public void ResetAwakenFillGuage()
    {
        m_AwakenButton.m_gaugeValue = 0.0f;
        m_AwakenButton.m_FillGauge.fillAmount = 0.0f;
    }

    /// <summary>
    /// Always resets the base mode and the current mode to stay zone, and resets m_ModeRand to 0.
    /// </summary>
    public void ModeInit()
    {
        if (true)
        {
            m_RoomBaseModeType = STAGEMODE.MODE_STAYZONE;
            m_ModeType = STAGEMODE.MODE_STAYZONE;
            m_ModeRand = 0;
        }
    }

    /// <summary>
    /// Posts a form, parses the reply as JSON and uses only the first HADList entry for the image,
    /// the name and the package.
    /// </summary>
    IEnumerator Post()
    {
        WWWForm form = new WWWForm();
        form.AddField("1", "1");
        UnityWebRequest postrequest = UnityWebRequest.Post("http://house-ad-service.example/v1/house", form);

        // Suspends the coroutine until the request finishes. Network and HTTP errors take the log
        // branch.
        yield return postrequest.Send();
        if(postrequest.isNetworkError || postrequest.isHttpError)
        {
            Debug.Log(postrequest.error);
        }
        else
        {
            JSONObject jobject = new JSONObject(postrequest.downloadHandler.text);
            Debug.Log(jobject["HADList"][0]["image"].ToString());

            // The image value is prefixed with "https:", so a value such as "//host/path" becomes
            // a full https address.
            WWW www = new WWW(string.Format("https:{0}", jobject["HADList"][0]["image"].str));
            yield return www;

            Debug.Log("Why on earh is this never called?");
            Texture2D texture = www.texture;
            // Vector2.zero puts the sprite's pivot at its bottom-left corner.
            HouseAd_Spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            HouseAd_Text = string.Format("{0}", jobject["HADList"][0]["name"].str);
            // Set last, after the sprite and text, so a non-empty m_url means this run filled all
            // three.
            m_url = string.Format("https://play.google.com/store/apps/details?id={0}", jobject["HADList"][0]["package"].str);

            www.Dispose();
            www = null;
        }
        postrequest.Dispose();
    }

}
