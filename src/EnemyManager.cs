/*
 * Drives a remotely controlled opponent character. The Get* callbacks only store a direction,
 * speed, position or action flag, and Update then runs EnemyBehavoir each frame, which turns that
 * stored state into CharacterAnimation states, attack-collider toggling and movement. Each frame
 * handles death first, then reflect, attack, guard, awaken and awakening in that order. Only when
 * none of these is active does the enemy pick an animation from its speed and move. Hide, awaken
 * and awakening effects run as timed coroutines that spawn Resources prefabs and change the move
 * multiplier or sprite colour. Movement is clamped to the rectangle set by SetOutBlock.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// 캐릭터의 상태머신을 가지고, 캐릭터의 움직임, 공격, 방어, 이벤트를 제어합니다.
/// </summary>
public class EnemyManager : MonoBehaviour
{
	/// <summary>
	/// Fetched in Awake and disabled in DeathEnemy, so a dead enemy's controller is no longer
	/// enabled.
	/// </summary>
	private CharacterController m_Controller;

	public bool m_isDeath = false;
	public float m_WalkSpeed;
	public float m_RunSpeed;
	/// <summary>
	/// Set from GetEnemyMove or GetEndPos. EnemyBehavoir compares it by exact float equality with
	/// the walk and run speeds, so any other value keeps the previous animation but still moves the
	/// enemy.
	/// </summary>
	private float m_CurrentMoveSpeed;

	public int m_AngleDirCount = 15;
	public CharacterAnimation m_Animation;

	private Transform m_EnemyTransform;


	//숨기 관련 변수
	public float	m_HideTime;
    public float    m_AwakeTime;
    public float    m_AwakenDurationTime;
	public float	m_HideMoveIncrease;
	/// <summary>
	/// Movement multiplier: 1 normally, m_HideMoveIncrease while hidden.
	/// </summary>
	private float	m_CurrentHideMoveIncrease;

	//Enemy 기본 조종 변수
	private Vector2 m_MoveVec;
	/// <summary>
	/// Degrees; 0 points along +y and increasing angles turn clockwise (see Vector2FromAngle and
	/// the -m_Angle rotation in CharacterMove).
	/// </summary>
	private int m_Angle;
	/// <summary>
	/// Half-extents of the allowed area; CharacterMove clamps x to [-x, x] and y to [-y, y].
	/// </summary>
	private Vector2 m_OutBlockVec;
	private Vector2 m_CurrentPosition;

	//Enemy 기본 값 변수
	public string m_SocketRoomID;
	//Network에서 받아온 벡터값.
	private Vector2 m_NetworkGetVec;
	private bool m_isPosRefresh;


	//캐릭터 Animation State Machine 
	//재생된 상태는 플레이어의 섬세한 조종이 필요할 경우 사용
	private CharacterAnimation.PLAYERSTATE m_PrevAnimationState;

    //캐릭터 공격 관련 변수
    public GameObject m_AttackCollider;
	/// <summary>
	/// Step flag: 0 = none, 1 = requested this frame, 2 = playing until the animation leaves
	/// STATE_ATTACK. The guard and awaken flags below use the same scheme.
	/// </summary>
	private int m_isAttackFlag;
	

	//캐릭터 방어 관련 변수
	private int m_isGuardFlag;
    
    // Enemy Character Need Init
    public string m_characterName;
	public GameObject m_Body;

	/// <summary>
	/// Public; EnemyBehavoir treats 1 as a request to play the reflect animation and moves it to 2,
	/// then back to 0 when that animation ends.
	/// </summary>
	public int m_isReflectFlag;

	/// <summary>
	/// Guards HideOn/HideOff so each hide transition spawns its effect and changes speed only once.
	/// </summary>
	public bool m_isHideFlag;

	private int m_isAwakenFlag;
	private int m_isAwakeningFlag;
	/// <summary>
	/// True while the awakening buff lasts; selects the awaken speed table and adds the attack
	/// effect.
	/// </summary>
	private bool m_isAwakeningFlagBool;

    //강화상태의 Run, Walk 수치 전역변수를 돌리기 위한...
    private float m_AwakenRunSpeed;
    private float m_AwakenWalkSpeed;

    /// <summary>
    /// Kept so DeathEnemy can destroy the awaken effect if the enemy dies while it exists.
    /// </summary>
    GameObject awakenEffect;

    // Use this for initialization
    private void Awake()
	{
		m_isHideFlag = false;
		m_CurrentHideMoveIncrease = 1.0f;
		m_isReflectFlag = 0;

		m_isAttackFlag = 0;
		m_isGuardFlag = 0;
		m_isAwakenFlag = 0;
		m_isAwakeningFlag = 0;
		m_isAwakeningFlagBool = false;

		m_PrevAnimationState = CharacterAnimation.PLAYERSTATE.STATE_WAIT;

		//캐릭터 컨트롤러를 가져온다.
		m_Controller = GetComponent<CharacterController>();
		m_isDeath = false;

		m_EnemyTransform = GetComponent<Transform> ();

		m_CurrentPosition = new Vector2 ();

		m_Angle = 0;
		// These assignments overwrite any inspector values for the walk and run speeds.
		m_WalkSpeed = 2.0f;
		m_RunSpeed = 6.0f;

		m_AwakenRunSpeed = 10.0f;
		m_AwakenWalkSpeed = 6.0f;

		m_isPosRefresh = false;
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
        EnemyBehavoir();
    }

    public void OnDestroy()
    {
        // Destroyed explicitly because death reparents the animation object to the scene, so it
        // would not be removed with this object.
        Destroy(this.m_Animation.gameObject);
    }

	public void DeathEnemy()
	{
        m_isDeath = true;
        // Disabling the controller stops Move calls from affecting the body; the corpse is
        // finished by the death branch of EnemyBehavoir.
        m_Controller.enabled = false;

        // The body is removed at once; only the m_Animation object remains to play the die
        // animation.
        Destroy(this.m_Body.gameObject);
        GameManager.getInstance().EliminateCheck();

        // Ends any hide state so the speed multiplier and visibility are restored before death.
        HideOff();

        if(awakenEffect != null)
        {
            Destroy(awakenEffect);
        }
    }

	

    public void GetEnemyMove(float _x, float _y, int _angle, float _speed)
    {
        m_Angle = _angle;
        // Only the angle and speed are used; the stored vector is applied every frame in
        // EnemyBehavoir.
        m_MoveVec = this.Vector2FromAngle(m_Angle);
        m_CurrentMoveSpeed = _speed;
    }

    public void GetEnemyPos(float _x, float _y)
    {
    	m_NetworkGetVec = new Vector2 (_x, _y);
    	// Snaps the enemy to the received position with z forced to 0.
    	m_EnemyTransform.localPosition = new Vector3 (m_NetworkGetVec.x, m_NetworkGetVec.y, 0);
    }

    public void GetEndPos(float _x, float _y, int _angle, float _speed)
    {
		m_Angle = _angle;
		// Zero speed makes the next movement frame choose STATE_WAIT and stop in place.
		m_MoveVec = Vector2.zero;
		m_CurrentMoveSpeed = 0.0f;

		m_NetworkGetVec = new Vector2 (_x, _y);
		m_EnemyTransform.localPosition = new Vector3 (m_NetworkGetVec.x, m_NetworkGetVec.y, 0);
    }

	public void GetisAttack()
	{
		Debug.Log ("Enemy Attack Anim");
		m_Animation.SetAnimationState (CharacterAnimation.PLAYERSTATE.STATE_ATTACK);
		// The animation starts here, but flag 1 makes the next EnemyBehavoir frame cancel hiding,
		// add the awakening effect if active, and track the attack collider.
		m_isAttackFlag = 1;
    }

    public void GetisGuard()
    {
        Debug.Log("Enemy Guard Anim");
        m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_GUARD);
		m_isGuardFlag = 1;
    }

	public void GetisAwaken()
	{
		Debug.Log ("Enemy Awaken Anim");
		m_Animation.SetAnimationState (CharacterAnimation.PLAYERSTATE.STATE_AWAKEN);
		m_isAwakenFlag = 1;
	}

	public void GetisAwakening()
	{
		Debug.Log ("Enemy Awakening Anim");
		// No animation here; EnemyBehavoir calls AwakeningOn on the next frame.
		m_isAwakeningFlag = 1;
	}

    public void SetOutBlock(Vector2 _outblock)
    {
    	m_OutBlockVec = _outblock;

    	// Mirrors and converts the given extent into half-extents. Example: m_StaticPosition 10
    	// and _outblock (-4, 4) give x = 4 + 5 - 0.5 = 8.5 and y = 4 + 5 - 0.5 = 8.5.
    	m_OutBlockVec.x = -m_OutBlockVec.x + (MapTileMaker.m_StaticPosition*0.5f)-0.5f;
        m_OutBlockVec.y = m_OutBlockVec.y + (MapTileMaker.m_StaticPosition * 0.5f) -0.5f;
    }

    public void EnemyBehavoir()
    {
    	if (m_isDeath) 
		{
			if(this.m_Animation.enabled)
			{
				m_Animation.SetAnimationState (CharacterAnimation.PLAYERSTATE.STATE_DIE);
				// Once the die animation has shown its last frame, the animator is frozen and the
				// sprite moves to the "deathunit" layer at order -1 and is parented to the scene,
				// so the corpse stays drawn beneath live units.
				if(this.m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_DIE
					&& this.m_Animation.GetAnimationIndex()>=this.m_Animation.GetAnimationMaxIndex())
				{
					this.m_Animation.enabled = false;

                    this.m_Animation.GetComponent<SpriteRenderer>().sortingLayerName = "deathunit";
                    this.m_Animation.GetComponent<SpriteRenderer>().sortingOrder = -1;

                    this.m_Animation.transform.SetParent(CustomSceneManager.getInstance().GetCurrentSceneTransform());
                }
			}
            return;
        }

        if (m_isReflectFlag == 1) 
		{
			// Reflect overrides any pending attack or guard, which are cleared rather than
			// resumed.
			m_isAttackFlag = 0;
			m_isGuardFlag = 0;
			m_Animation.SetAnimationState (CharacterAnimation.PLAYERSTATE.STATE_REFLECT);

            m_isReflectFlag = 2;
            return;
        } 
		else if (m_isReflectFlag == 2) 
		{
			// Every other branch waits until the reflect animation ends on its own.
			if(m_Animation.GetCurrentState()!=CharacterAnimation.PLAYERSTATE.STATE_REFLECT)
			{
				m_isReflectFlag = 0;
			}
			return;
		}
        
        // Because this is one if/else chain, an active attack blocks guard, awaken, awakening and
        // movement on the same frame.
        if ( m_isAttackFlag == 1)
        {
			HideOff ();
			m_Animation.SetAnimationState (CharacterAnimation.PLAYERSTATE.STATE_ATTACK);
			if (m_isAwakeningFlagBool) 
			{
				AwakeningAttackEffect ();
			}
			m_isAttackFlag = 2;
        }
		else if(m_isAttackFlag == 2)
		{
			// The hitbox is on from animation frame 2 until the last frame; if the state is
			// already past its end, it is turned off.
			if (m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_ATTACK )
            {
                if(m_Animation.GetAnimationIndex() >= m_Animation.GetAnimationMaxIndex())
                {
                    if (m_AttackCollider.activeInHierarchy)
                    {
                        m_AttackCollider.SetActive(false);
                    }
                }
				else if(m_Animation.GetAnimationIndex() >= 2 && !m_AttackCollider.activeInHierarchy)
				{
                    m_AttackCollider.SetActive(true);
                }
            }
			else
			{
				// The animation left STATE_ATTACK, by ending or being replaced, so control returns
				// to the later branches.
				m_isAttackFlag = 0;
			}
		}

        else if(m_isGuardFlag == 1)
        {
			HideOff ();
			m_Animation.SetAnimationState (CharacterAnimation.PLAYERSTATE.STATE_GUARD);

			m_isGuardFlag = 2;
        }
		else if(m_isGuardFlag == 2)
		{
            // Both inner branches are empty; the guard only holds the enemy still until the guard
            // animation ends.
            if (m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_GUARD )
            {
                if(m_Animation.GetAnimationIndex() >= m_Animation.GetAnimationMaxIndex())
                {

                }
				else if(m_Animation.GetAnimationIndex() >= 2)
				{

                }
            }
			else
			{
				m_isGuardFlag = 0;
			}		
		}

		else if(m_isAwakenFlag == 1)
		{
			HideOff ();
			m_Animation.SetAnimationState (CharacterAnimation.PLAYERSTATE.STATE_AWAKEN);
            // Flag 2 holds the enemy without moving until AwakenOff, after m_AwakeTime, resets it
            // to 0.
            StartCoroutine(AwakenRoutine());

			m_isAwakenFlag = 2;
        }
        else if (m_isAwakenFlag == 2)
		{
            
        }
		else if(m_isAwakeningFlag == 1)
		{
			AwakeningOn ();
			// Awakening uses two frames: 1 applies the buff and 2 clears back to 0 on the next
			// frame.
			m_isAwakeningFlag = 2;
		}

		else if(m_isAwakeningFlag == 2)
		{
			m_isAwakeningFlag = 0;
		}

        else
        {
			// Example: awakened with speed 6 equals m_AwakenWalkSpeed and plays STATE_RUN; speed
			// 10 plays STATE_AWAKENRUN.
			if (!m_isAwakeningFlagBool) 
			{
				if(this.m_CurrentMoveSpeed == m_RunSpeed)
				{
					if (m_AttackCollider.activeInHierarchy) 
					{
						m_AttackCollider.SetActive (false);
					}
					m_PrevAnimationState = CharacterAnimation.PLAYERSTATE.STATE_RUN;
					m_Animation.SetAnimationState (m_PrevAnimationState);
				} 
				else if (m_CurrentMoveSpeed == m_WalkSpeed) 
				{
					if (m_AttackCollider.activeInHierarchy) 
					{
						m_AttackCollider.SetActive (false);
					}
					m_PrevAnimationState = CharacterAnimation.PLAYERSTATE.STATE_WALK;
					m_Animation.SetAnimationState (m_PrevAnimationState);
				}
				else if(this.m_CurrentMoveSpeed == 0)
				{
					if (m_AttackCollider.activeInHierarchy) 
					{
						m_AttackCollider.SetActive (false);
					}
					m_PrevAnimationState = CharacterAnimation.PLAYERSTATE.STATE_WAIT;
					m_Animation.SetAnimationState (m_PrevAnimationState);
				}
			} 
			else 
			{
				if (m_CurrentMoveSpeed == m_AwakenRunSpeed) 
				{
					if (m_AttackCollider.activeInHierarchy) 
					{
						m_AttackCollider.SetActive (false);
					}
					m_PrevAnimationState = CharacterAnimation.PLAYERSTATE.STATE_AWAKENRUN;
					m_Animation.SetAnimationState (m_PrevAnimationState);
				} 
				else if (m_CurrentMoveSpeed == m_AwakenWalkSpeed) 
				{
					if (m_AttackCollider.activeInHierarchy) 
					{
						m_AttackCollider.SetActive (false);
					}
					m_PrevAnimationState = CharacterAnimation.PLAYERSTATE.STATE_RUN;
					m_Animation.SetAnimationState (m_PrevAnimationState);
				}
				else if(this.m_CurrentMoveSpeed == 0)
				{
					if (m_AttackCollider.activeInHierarchy) 
					{
						m_AttackCollider.SetActive (false);
					}
					m_PrevAnimationState = CharacterAnimation.PLAYERSTATE.STATE_WAIT;
					m_Animation.SetAnimationState (m_PrevAnimationState);
				}
			}			

			// Example: direction (1, 0), speed 6, multiplier 1, deltaTime 0.016 gives a step of
			// 0.096 units along x.
			this.CharacterMove (m_MoveVec * m_CurrentMoveSpeed * m_CurrentHideMoveIncrease * Time.deltaTime);
		}
    }

    public void PlayerBehavoir()
    {
        
    }

    private void CharacterMove(Vector2 _move)
    {
        // The controller moves first and the result is then clamped to the bounds.
        m_Controller.Move(new Vector3(_move.x, _move.y, 0.0f));

        m_CurrentPosition = new Vector2(m_EnemyTransform.localPosition.x, m_EnemyTransform.localPosition.y);
        if (m_CurrentPosition.x < -m_OutBlockVec.x)
        {
            m_CurrentPosition.x = -m_OutBlockVec.x;
            m_EnemyTransform.localPosition = m_CurrentPosition;
        }
        else if (m_CurrentPosition.x > m_OutBlockVec.x)
        {
            m_CurrentPosition.x = m_OutBlockVec.x;
            m_EnemyTransform.localPosition = m_CurrentPosition;
        }

        if(m_CurrentPosition.y > m_OutBlockVec.y)
        {
            m_CurrentPosition.y = m_OutBlockVec.y;
            m_EnemyTransform.localPosition = m_CurrentPosition;
        }
        else if(m_CurrentPosition.y < -m_OutBlockVec.y)
        {
            m_CurrentPosition.y = -m_OutBlockVec.y;
            m_EnemyTransform.localPosition = m_CurrentPosition;
        }

        // The negative angle turns the sprite clockwise to match Vector2FromAngle's direction.
        m_EnemyTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -m_Angle));
        // Flattens any z drift left by CharacterController.Move.
        m_EnemyTransform.localPosition = new Vector3(m_EnemyTransform.localPosition.x, m_EnemyTransform.localPosition.y, 0.0f); 
    }

	private Vector2 Vector2FromAngle(int a)
	{
		float newAngle = a * Mathf.Deg2Rad;
		// Sin gives x and cos gives y: 0° becomes (0, 1) and 90° becomes (1, 0).
		Vector2 v = new Vector2(Mathf.Sin(newAngle), Mathf.Cos(newAngle));
		return v.normalized;
	}

    public void SetTagger(bool _istagger)
    {
        // Tagger enemies turn red and get walk 3 and run 6. The other branch sets speeds only and
        // does not change the colour.
        if (_istagger)
        {
            m_Animation.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f);
            m_WalkSpeed = 3.0f;
            m_RunSpeed = 6.0f;
        }
        else
        {
            m_WalkSpeed = 2.0f;
            m_RunSpeed = 3.9f;
        }
    }

    public void SetHide()
	{
		// Hides for m_HideTime seconds; an attack, guard or awaken in that time ends it early
		// through HideOff.
		StartCoroutine (HideRoutine ());
	}

	private IEnumerator HideRoutine()
	{
		HideOn ();
		yield return new WaitForSeconds (m_HideTime);
		HideOff ();		
	}

	private void HideOn()
	{
		// Hiding only applies in MODE_HIDE; in other modes HideOn and HideOff do nothing.
		if(GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_HIDE)
		{
			if (!m_isHideFlag) 
			{
				m_isHideFlag = true;
				GameObject effect = Resources.Load<GameObject> ("Prefabs/hide");
				effect = Object.Instantiate (effect);
				effect.transform.position = this.transform.position;
				effect.transform.SetParent(CustomSceneManager.getInstance().GetCurrentSceneTransform());

				m_CurrentHideMoveIncrease = m_HideMoveIncrease;
				m_Animation.SetHide (true, false);
			}
		}
	}

	private void HideOff()
	{
		if(GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_HIDE)
		{
			if(m_isHideFlag)
			{
				// Spawns the same puff at the current position when the enemy becomes visible
				// again.
				GameObject effect = Resources.Load<GameObject>("Prefabs/hide");
				effect = Object.Instantiate (effect);
				effect.transform.position = this.transform.position;
				m_CurrentHideMoveIncrease = 1.0f;
				m_Animation.SetHide (false, false);
				m_isHideFlag = false;
			}
		}
	}

    private IEnumerator AwakenRoutine()
    {
        AwakenOn();
        yield return new WaitForSeconds(m_AwakeTime);
        AwakenOff();
    }

    private void AwakenOn()
    {
        // The effect is only created in MODE_AWAKEN, so awakenEffect can stay null in other modes.
        if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_AWAKEN)
        {
            awakenEffect = Resources.Load<GameObject>("Prefabs/awaken");
            awakenEffect = Object.Instantiate(awakenEffect);
            awakenEffect.GetComponent<Animator>().CrossFade("awaken", 0);
            awakenEffect.transform.position = this.transform.position;
            awakenEffect.transform.SetParent(CustomSceneManager.getInstance().GetCurrentSceneTransform());
        }
    }

    private void AwakenOff()
    {
        // A dead enemy is not returned to STATE_WAIT, so the death animation is not overwritten.
        if (m_isDeath)
        {
            return;
        }

        if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_AWAKEN)
        {
            m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_WAIT);
            m_isAwakenFlag = 0;
        }
    }

	private void AwakeningOn()
	{
        GameObject awakening = Resources.Load<GameObject>("Prefabs/awakening");
        awakening = Object.Instantiate(awakening);
        awakening.GetComponent<Animator>().CrossFade("awaken_off", 0);
        awakening.transform.position = this.transform.position;
        awakening.transform.SetParent(CustomSceneManager.getInstance().GetCurrentSceneTransform());

		// An orange tint marks the buff, and AwakenDurationOff resets it to white after
		// m_AwakenDurationTime.
		m_Animation.GetComponent<SpriteRenderer> ().color = new Color (1.0f, 0.72f, 0.0f);

		m_isAwakeningFlagBool = true;
		StartCoroutine (AwakenDurationRoutine ());
	}

	private IEnumerator AwakenDurationRoutine()
	{
		yield return new WaitForSeconds (m_AwakenDurationTime);
		AwakenDurationOff ();
	}

	private void AwakenDurationOff()
	{
		m_Animation.GetComponent<SpriteRenderer> ().color = new Color (1.0f, 1.0f, 1.0f);
		m_isAwakeningFlagBool = false;
	}

	private void AwakeningAttackEffect()
	{
		GameObject awakening = Resources.Load<GameObject>("Prefabs/awaken_attack");
		awakening = Object.Instantiate(awakening);
		awakening.GetComponent<Animator>().CrossFade("awaken_attack", 0);
		// Parented to the enemy and offset 0.5 up in local space, so the effect follows its
		// position and rotation.
		awakening.transform.SetParent(this.gameObject.transform);
		awakening.transform.localPosition = new Vector3 (0, 0.5f, 0);
		awakening.transform.localRotation = Quaternion.identity;
	}
}
