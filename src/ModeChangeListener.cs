/*
 * Shows the sprite for the selected game mode and, on clients that are not host, slides the image
 * in along an animation curve. DoAnimation and ModeImageShowSetting only set flags, and the next
 * Update acts on them, so the image changes happen on the frame loop. On the host the image is
 * snapped to its base X and no slide plays. m_BaseX is captured in Awake, and OnEnable and
 * OnDisable return the image there so every showing starts from the same place.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeChangeListener : MonoBehaviour
{
    /// <summary>
    /// Indexed directly by the mode number passed to DoAnimation, so the six entries must stay in
    /// mode order and the mode must be 0 to 5.
    /// </summary>
    private Sprite[] m_ModeImagesSample;

    //설정한 선형 보간 그래프를 따라가는 조건변수
    public AnimationCurve m_AnimCurve;


    //- 360 PosX 위치에서 0 PosX 위치까지 이동해야하기에 360간격이면 충분함
    private float m_ElapsedTime;
    private RectTransform m_RectTransform;
    /// <summary>
    /// Resting X of the image, read once in Awake; every reset and every slide offset is measured
    /// from it.
    /// </summary>
    private float m_BaseX;
    private bool m_isEnd;

    private Image m_ModeImage;



    //선택한 모드 정보
    private int m_SelectedMode;
    private Vector2 m_ImagePosVec;

    /// <summary>
    /// Set by DoAnimation and consumed by Update, which applies the new sprite once and clears it.
    /// </summary>
    private bool m_SetSpriteFlag;
    private bool m_PositionResetFlag;

    void Awake()
    {
        m_PositionResetFlag = false;
        m_SetSpriteFlag = false;
        // -1 means no mode is selected, and Update will not index the sprite array while it holds.
        m_SelectedMode = -1;
        m_isEnd = true;
        m_ElapsedTime = 0.0f;
        m_RectTransform = GetComponent<RectTransform>();
        m_BaseX = m_RectTransform.anchoredPosition.x;
        m_ModeImage = GetComponent<Image>();

        // Chooses which sprite folder to load by comparing the system language name as text.
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_ModeImagesSample = new Sprite[]{
           Resources.Load<Sprite>("buttons/stayzone"),
           Resources.Load<Sprite>("buttons/allkill"),
           Resources.Load<Sprite>("buttons/taggercatch"),
           Resources.Load<Sprite>("buttons/assasin"),
           Resources.Load<Sprite>("buttons/awakening"),
           Resources.Load<Sprite>("buttons/random")
       };
        }
        else
        {
            m_ModeImagesSample = new Sprite[]{
           Resources.Load<Sprite>("buttons_en/stayzone"),
           Resources.Load<Sprite>("buttons_en/allkill"),
           Resources.Load<Sprite>("buttons_en/taggercatch"),
           Resources.Load<Sprite>("buttons_en/assasin"),
           Resources.Load<Sprite>("buttons/awakening"),
           Resources.Load<Sprite>("buttons_en/random")
       };
        }
        
        
    }

    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //모드 이미지 초기화
        if (m_PositionResetFlag)
        {
            m_RectTransform.anchoredPosition = new Vector2(m_BaseX, m_RectTransform.anchoredPosition.y);
            // Alpha 0 hides the image after the reset until a mode sprite is applied again.
            m_ModeImage.color = new Color(1, 1, 1, 0);
            m_PositionResetFlag = false;
        }

        //값갱신
        if (m_SetSpriteFlag && m_SelectedMode != -1)
        {
            m_ModeImage.sprite = m_ModeImagesSample[m_SelectedMode];
            m_ModeImage.color = new Color(1, 1, 1, 1);

            // The host skips the slide, so the image is put straight at its base position.
            if(PlayerInfo.getInstance().m_isHost)
            {
                m_RectTransform.anchoredPosition = new Vector2(m_BaseX, m_RectTransform.anchoredPosition.y);
            }

            m_SetSpriteFlag = false;
        }

        if (!m_isEnd)
        {
            UpdateAnimation();
        }

    }

    private void OnEnable()
    {
        // Clearing the selection here lets the same mode trigger the image again the next time the
        // object is enabled.
        m_isEnd = true;
        m_SelectedMode = -1;
        Debug.Log("ModeChangeListener OnEnable");
        m_RectTransform.anchoredPosition = new Vector2(m_BaseX, m_RectTransform.anchoredPosition.y);
    }

    public void ModeImageShowSetting()
    {
        if (PlayerInfo.getInstance().m_isHost)
        {
            m_PositionResetFlag = true;
        }
    }

    private void OnDisable()
    {
        m_SetSpriteFlag = false;
        m_isEnd = true;
        Debug.Log("ModeChangeListener OnDisable");
        m_SelectedMode = -1;
        m_RectTransform.anchoredPosition = new Vector2(m_BaseX, m_RectTransform.anchoredPosition.y);
    }

    public void DoAnimation(int _mode)
    {
        // A repeated call with the mode already shown does nothing, so the slide restarts only
        // when the mode changes.
        if (m_SelectedMode != _mode)
        {
            Debug.Log("selectmode : " + m_SelectedMode);
            Debug.Log("_mode : " + _mode);
            m_SelectedMode = _mode;
            m_SetSpriteFlag = true;
            m_ElapsedTime = 0.0f;
            if (!PlayerInfo.getInstance().m_isHost)
            {
                m_isEnd = false;
            }
        }
    }

    private void UpdateAnimation()
    {
        // Time advances 1.5 times faster than real time, so the curve runs from 0 to 1 in about
        // 0.67 seconds.
        m_ElapsedTime += Time.deltaTime * 1.5f;
        if (m_ElapsedTime >= 1)
        {
            // The curve is still evaluated on this frame, so the image ends at the curve's value
            // for time 1 or slightly past it.
            m_isEnd = true;
        }


        float yValue = m_AnimCurve.Evaluate(m_ElapsedTime) * 384;
        // The curve value times 384 moves the image left of its base X.
        m_RectTransform.anchoredPosition = new Vector2(m_BaseX - yValue, m_RectTransform.anchoredPosition.y);
    }
}
