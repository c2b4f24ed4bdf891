/*
 * Plays frame-by-frame sprite animations and their sounds for a character. Callers request a state
 * with SetAnimationState. Update sees that the request differs from the current state and calls
 * SetAnimation to restart playback. UpdateAnimation steps frames; a state with a positive
 * after-time holds its last frame that long and then requests STATE_WAIT, and other states loop.
 * SoundCheck plays clips on chosen frames, and SetHide sets sprite alpha and mutes sounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterAnimation : MonoBehaviour {

	// 오디오 클립을 배열로
	public AudioClip[] m_Sounds;
    public AudioClip[] m_DeathSounds;

	AudioSource m_AudioSource;

	public enum PLAYERSTATE
	{
		STATE_WAIT = 0,
		STATE_WALK,
		STATE_RUN,	//대쉬
		STATE_ATTACK,	//공격
		STATE_REFLECT,	//반사
		STATE_GUARD,	//방어
		STATE_DIE,		//사망
        STATE_AWAKEN,   //각성 2017 12 07
        STATE_AWAKENRUN //2017 12 07
	}

	public Sprite[] m_WaitSprites;	//대기
	public Sprite[] m_WalkSprites;
	public Sprite[] m_RunSprites;	//RUSH와 비슷할듯
	public Sprite[] m_AttackSprites;	// 공격
	public Sprite[] m_ReflectSprites;	// 반사
	public Sprite[] m_GuardSprites;	//방어
	public Sprite[] m_DieSprites;	//사망
    public Sprite[] m_AwakenSprites;  //각성
    public Sprite[] m_AwakenRunSprites;//2017 12 07

    public float m_WaitAnimationTime; //대기
	public float m_WalkAnimationTime; 
	public float m_RunAnimationTime; //대쉬? 달리기?
	public float m_AttackAnimationTime; // 공격
	public float m_ReflectAnimationTime; // 반사
	public float m_GuardAnimationTime;	//방어
	public float m_DieAnimationTime;	//사망
    public float m_AwakenAnimationTime; //각성 2017 12 07
    public float m_AwakenRunAnimationTime;  //2017 12 07


    public float m_WaitAnimationAfterTime;		//대기 완료후시간
	public float m_WalkAnimationAfterTime;
	public float m_RunAnimationAfterTime;		//대쉬 시간
	public float m_AttackAnimationAfterTime;
	public float m_ReflectAnimationAfterTime;
	public float m_GuardAnimationAfterTime;
	public float m_DieAnimationAfterTime;
    public float m_AwakenAnimationAfterTime;    //각성 2017 12 07
    public float m_AwakenRunAnimationAfterTime;  //2017 12 07

    /// <summary>
    /// Filled in Awake from the inspector arrays; every state needs at least one sprite, because
    /// SetAnimation always shows index 0.
    /// </summary>
    Dictionary<PLAYERSTATE, Sprite[]> m_AnimationDic;
	/// <summary>
	/// Requested state; Update compares it with m_AnimationCurrentState to start a new animation.
	/// </summary>
	public PLAYERSTATE m_AnimationChangeState;
	public PLAYERSTATE m_AnimationCurrentState;
	/// <summary>
	/// Seconds per frame for the current state.
	/// </summary>
	float m_AnimationDelay;
	float m_AnimationUpdateTime;
	/// <summary>
	/// How long the last frame is held before returning to wait; zero or less makes the state loop.
	/// </summary>
	float m_AnimationAfterTime;
	float m_AnimationAfterUpdateTime;

	int m_AnimationIndex;

	SpriteRenderer m_SpriteRenderer;

    bool m_isHide;

    /// <summary>
    /// Set to 1 on frame 2 of the awakened run and back to 0 by run, attack, guard, reflect and
    /// die; it picks the clip for frame 0 of the awakened run.
    /// </summary>
    int is_FlyingFlag;

    float m_AccumulatedTime;

    void Awake()
	{
        is_FlyingFlag = 0;
        m_isHide = false;
		m_AudioSource = GetComponent<AudioSource>();
		m_SpriteRenderer = GetComponent<SpriteRenderer>();
		m_AnimationIndex = 0;
		m_AnimationDelay = 0.0f;
		m_AnimationUpdateTime = 0.0f;
		m_AnimationAfterTime = 0.0f;
		m_AnimationAfterUpdateTime = 0.0f;
		m_AnimationDic = new Dictionary<PLAYERSTATE, Sprite[]>();
		m_AnimationDic.Add(PLAYERSTATE.STATE_WAIT, m_WaitSprites);
		m_AnimationDic.Add(PLAYERSTATE.STATE_WALK, m_WalkSprites);
		m_AnimationDic.Add(PLAYERSTATE.STATE_RUN, m_RunSprites);
		m_AnimationDic.Add(PLAYERSTATE.STATE_ATTACK, m_AttackSprites);
		m_AnimationDic.Add(PLAYERSTATE.STATE_REFLECT, m_ReflectSprites);
		m_AnimationDic.Add(PLAYERSTATE.STATE_GUARD, m_GuardSprites);
		m_AnimationDic.Add(PLAYERSTATE.STATE_DIE, m_DieSprites);
        m_AnimationDic.Add(PLAYERSTATE.STATE_AWAKEN, m_AwakenSprites);
        m_AnimationDic.Add(PLAYERSTATE.STATE_AWAKENRUN, m_AwakenRunSprites);



        // Plays whatever m_AnimationChangeState holds at this point, which is STATE_WAIT unless
        // the inspector sets another value.
        SetAnimation(PLAYERSTATE.STATE_WAIT);
	}

    public PLAYERSTATE GetChangeState()
    {
        return m_AnimationChangeState;
    }

    public PLAYERSTATE GetCurrentState()
    {
        return m_AnimationCurrentState;
    }

	public void SetAnimation(PLAYERSTATE _state)	//상태를 받아서 .. 
	{
		// The argument is not read; the new state always comes from m_AnimationChangeState, so
		// callers go through SetAnimationState.
		m_AnimationCurrentState = m_AnimationChangeState; // 현재 상태를 변경할 녀석으로 바꿈
		if (m_AnimationCurrentState == PLAYERSTATE.STATE_WAIT)
		{
			// Total time spread over the frames: a 1.2 s wait over 6 sprites gives 0.2 s per
			// frame.
			m_AnimationDelay = m_WaitAnimationTime / m_WaitSprites.Length;
			m_AnimationAfterTime = m_WaitAnimationAfterTime;
		}
		else if (m_AnimationCurrentState == PLAYERSTATE.STATE_WALK)		// 걸어가는 경우
		{
			m_AnimationDelay = m_WalkAnimationTime / m_WalkSprites.Length;
			m_AnimationAfterTime = m_WalkAnimationAfterTime;
		}
		else if (m_AnimationCurrentState == PLAYERSTATE.STATE_RUN)
		{
			m_AnimationDelay = m_RunAnimationTime / m_RunSprites.Length; 
			m_AnimationAfterTime = m_RunAnimationAfterTime;
		}
		else if (m_AnimationCurrentState == PLAYERSTATE.STATE_ATTACK)
		{
			m_AnimationDelay = m_AttackAnimationTime / m_AttackSprites.Length;
			m_AnimationAfterTime = m_AttackAnimationAfterTime;
		}
		else if (m_AnimationCurrentState == PLAYERSTATE.STATE_REFLECT)
		{
			m_AnimationDelay = m_ReflectAnimationTime / m_ReflectSprites.Length;
			m_AnimationAfterTime = m_ReflectAnimationAfterTime;
		}
		else if (m_AnimationCurrentState == PLAYERSTATE.STATE_GUARD)
		{
			m_AnimationDelay = m_GuardAnimationTime / m_GuardSprites.Length;
			m_AnimationAfterTime = m_GuardAnimationAfterTime;
		}
		else if (m_AnimationCurrentState == PLAYERSTATE.STATE_DIE)
		{
			m_AnimationDelay = m_DieAnimationTime / m_DieSprites.Length;
			m_AnimationAfterTime = m_DieAnimationAfterTime;
		}
        else if (m_AnimationCurrentState == PLAYERSTATE.STATE_AWAKEN)
        {
            m_AnimationDelay = m_AwakenAnimationTime / m_AwakenSprites.Length;
            m_AnimationAfterTime = m_AwakenAnimationAfterTime;
        }
        else if (m_AnimationCurrentState == PLAYERSTATE.STATE_AWAKENRUN)
        {
            m_AnimationDelay = m_AwakenRunAnimationTime / m_AwakenRunSprites.Length;
            m_AnimationAfterTime = m_AwakenRunAnimationAfterTime;
        }

        // Restarts at frame 0 with both timers cleared, plays any frame-0 sound and shows the
        // first sprite at once.
        m_AnimationUpdateTime = 0.0f;
		m_AnimationIndex = 0;
		m_AnimationAfterUpdateTime = 0.0f;
		SoundCheck();
		m_SpriteRenderer.sprite = m_AnimationDic[m_AnimationCurrentState][m_AnimationIndex];
	}

    public void UpdateAnimation(float _time)
    {
        // _time drives frame stepping, while the end-of-animation hold counts Time.deltaTime;
        // Update passes Time.deltaTime for both.
        m_AnimationUpdateTime += _time;


        m_AccumulatedTime += Time.deltaTime;
        if (m_AnimationUpdateTime >= m_AnimationDelay)
        {
            // Subtracting instead of zeroing keeps the leftover time: with a 0.2 delay and 0.25
            // accumulated, 0.05 carries toward the next frame.
            m_AnimationUpdateTime -= m_AnimationDelay;
            m_AnimationIndex++;
            // Runs with the new index before the wrap below, so when a looping state wraps,
            // frame-0 sounds do not replay; they play only when SetAnimation starts the state.
            SoundCheck();
            if (m_AnimationIndex >= m_AnimationDic[m_AnimationCurrentState].Length)
            {
                if (m_AnimationAfterTime > 0.0f)
                {
                    // Setting the update time to the delay sends every later frame back into this
                    // branch, so the last sprite stays while the after-time counts up.
                    m_AnimationUpdateTime = m_AnimationDelay;
                    m_AnimationIndex = m_AnimationDic[m_AnimationCurrentState].Length - 1;

                    m_AnimationAfterUpdateTime += Time.deltaTime;

                    if (m_AnimationAfterUpdateTime >= m_AnimationAfterTime)
                    {
                        m_AnimationAfterUpdateTime = 0.0f;
                        Debug.Log("END ANIMATION");
                        // Only requests wait; the switch happens in the next Update.
                        SetAnimationState(PLAYERSTATE.STATE_WAIT);
                    }
                }
                else
                {
                    m_AnimationIndex = 0;
                }
            }
            m_SpriteRenderer.sprite = m_AnimationDic[m_AnimationCurrentState][m_AnimationIndex];
        }
    }

    public int GetAnimationIndex()
    {
        return m_AnimationIndex;
    }

    public int GetAnimationMaxIndex()
    {
        // Index of the last frame, for example 5 for a six-sprite state.
        return m_AnimationDic[m_AnimationCurrentState].Length - 1;
    }

    public void SetAnimationState(PLAYERSTATE _state)
    {
        m_AnimationChangeState = _state;
    }

	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update ()
	{
		// A pending request restarts playback before this frame's time is added.
		if (m_AnimationChangeState != m_AnimationCurrentState)
		{
			SetAnimation(m_AnimationChangeState);
		}

		UpdateAnimation(Time.deltaTime);
	}


    // 오디오 클립을 실행해주는 곳
    public void SoundCheck()
    {
        // 만약 AI의 사운드인 경우 따로 체크해서 출력해준다
        if (this.gameObject.tag.CompareTo("AI_Animation") == 0)
        {
            // Objects tagged AI_Animation play only the first clip, on frame 1 of dying, and skip
            // the hide check and the player sounds below.
            if (m_AnimationCurrentState == PLAYERSTATE.STATE_DIE && m_AnimationIndex == 1)
            {
                m_AudioSource.PlayOneShot(m_Sounds[0]);
            }

            return;
        }
        //AI가 아닌 경우 밑의 코드를 실행

        // 숨겨졌으면 소리도 출력하지 않게함
        if (m_isHide)
        {
            return;
        }

        // 달리는 경우
        if (m_AnimationCurrentState == PLAYERSTATE.STATE_RUN)
        {
            is_FlyingFlag = 0;
            // Run plays the step clip on frames 1 and 11, so the second step sounds only if the
            // run has at least 12 frames.
            if (m_AnimationIndex == 1)
            {
                m_AudioSource.PlayOneShot(m_Sounds[0]);
            }
            else if (m_AnimationIndex == 11)
            {
                m_AudioSource.PlayOneShot(m_Sounds[0]);
            }
        }
        else if (m_AnimationCurrentState == PLAYERSTATE.STATE_ATTACK) // 공격인 경우
        {
            is_FlyingFlag = 0;
            if (m_AnimationIndex == 0)
            {
                m_AudioSource.PlayOneShot(m_Sounds[1]);
            }
        }
        else if (m_AnimationCurrentState == PLAYERSTATE.STATE_GUARD) // 방어인 경우
        {
            is_FlyingFlag = 0;
            if (m_AnimationIndex == 0)
            {
                m_AudioSource.PlayOneShot(m_Sounds[2]);
            }
        }
        else if (m_AnimationCurrentState == PLAYERSTATE.STATE_REFLECT) // 반사인 경우
        {
            is_FlyingFlag = 0;
            if (m_AnimationIndex == 0)
            {
                m_AudioSource.PlayOneShot(m_Sounds[3]);
            }
        }
        else if (m_AnimationCurrentState == PLAYERSTATE.STATE_DIE) // 죽은 경우
		{
            is_FlyingFlag = 0;
            if (m_AnimationIndex == 0)
			{
				m_AudioSource.PlayOneShot (m_Sounds [4]);
			    // Dying plays a fixed clip plus one random death clip; integer Random.Range
			    // excludes its upper bound, so any index from 0 to Length-1 can be picked, and the
			    // array must not be empty.
			    m_AudioSource.PlayOneShot (m_DeathSounds[Random.Range(0, m_DeathSounds.Length)]);
			}
		}
        else if (m_AnimationCurrentState == PLAYERSTATE.STATE_AWAKENRUN) // 2017 12 07 어웨이큰 소리
        {
            // Frame 0 plays clip 5 after a grounded state. It plays clip 6 when an earlier
            // awakened run reached frame 2 and no run, attack, guard, reflect or die has played
            // since.
            if (m_AnimationIndex == 0)
            {
                if(is_FlyingFlag == 0)
                {
                    m_AudioSource.PlayOneShot(m_Sounds[5]);
                }
                else
                {
                    m_AudioSource.PlayOneShot(m_Sounds[6]);
                }
            }
            else if (m_AnimationIndex == 2)
            {
                is_FlyingFlag = 1;
                m_AudioSource.PlayOneShot(m_Sounds[6]);
            }
        }

    }

    // 몬스터에 숨어있는지 체크하는 함수
    public void SetHide(bool _b, bool _isplayer)
    {
        // 숨었다면?
        if (_b)
        {
            // 나라면?
            if (_isplayer)
            {
                // The local player stays faintly visible at 30% alpha while hidden, and so do
                // others when the local player is dead; otherwise hidden characters are fully
                // transparent.
                m_SpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
            }
            else if(CustomCharacterController.getInstance().m_Player.m_isDeath)  // 내가 죽었다면?
            {
                m_SpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
            }
            else  // 그런 관계 없다면?
            {
                m_SpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            }

        }
        else // 숨지기 않았다면 알파값을 100%로
        {
            m_SpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        // Stored after the colour change; SoundCheck reads it to stay silent while hidden.
        m_isHide = _b;
    }
}
