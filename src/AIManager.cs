/*
 * Moves one server-driven bot: GetAIPattern sets a heading, speed, animation and duration, Update
 * steps the CharacterController along that heading each frame until the duration runs out, and
 * GetAICompletePos sets the position the server reports. SetOutBlock should run before any move,
 * because m_OutBlockVec starts at zero and CharacterMove would then clamp every step to the
 * origin. Once DeatheBot sets m_isDeath, both server calls are ignored and Update only plays out
 * the die animation.
 */
using UnityEngine;

/// <summary>
/// A bot, built like EnemyManager. The server picks its moves: GetAIPattern starts one (0 stands,
/// 1 walks, 2 runs, along the angle, for the delay), and GetAICompletePos snaps it to where the
/// server says the move ended.
/// </summary>
public class AIManager : MonoBehaviour
{
    private CharacterController m_Controller;

    public string m_BotID;
    public bool m_isDeath = false;
    public float m_WalkSpeed;
    public float m_RunSpeed;
    /// <summary>
    /// Also acts as the moving flag: Update switches to the wait animation only while this is
    /// non-zero, then zeroes it, so the switch happens once per move.
    /// </summary>
    private float m_CurrentMoveSpeed;
    /// <summary>
    /// Seconds left in the current move, counted down by Time.deltaTime.
    /// </summary>
    private float m_MoveTime;

    public CharacterAnimation m_Animation;
    public GameObject m_Body;
    public GameObject m_AttackCollider;

    private Transform m_AITransform;
    private Vector2 m_MoveVec;
    private int m_Angle;
    private Vector2 m_OutBlockVec;
    private Vector2 m_CurrentPosition;

    private void Awake()
    {
        m_Controller = GetComponent<CharacterController>();
        m_AITransform = GetComponent<Transform>();
        m_isDeath = false;
        m_Angle = 0;
        // These overwrite whatever the inspector set on the public speed fields.
        m_WalkSpeed = 2.0f;
        m_RunSpeed = 6.0f;
        m_CurrentMoveSpeed = 0.0f;
        m_MoveVec = Vector2.zero;
    }

    void Update()
    {
        // A dead bot plays the die animation to its last frame, then freezes behind living units.
        if (m_isDeath)
        {
            if (m_Animation.enabled)
            {
                m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_DIE);
                if (m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_DIE
                    && m_Animation.GetAnimationIndex() >= m_Animation.GetAnimationMaxIndex())
                {
                    m_Animation.enabled = false;
                    m_Animation.GetComponent<SpriteRenderer>().sortingLayerName = "deathunit";
                    m_Animation.GetComponent<SpriteRenderer>().sortingOrder = -1;
                }
            }
            return;
        }

        // The last frame of a move can carry the bot up to one frame's step past the delay.
        if (m_MoveTime > 0.0f)
        {
            m_MoveTime -= Time.deltaTime;
            CharacterMove(m_MoveVec * m_CurrentMoveSpeed * Time.deltaTime);
        }
        else if (m_CurrentMoveSpeed != 0.0f)
        {
            m_CurrentMoveSpeed = 0.0f;
            m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_WAIT);
        }
    }

    /// <summary>
    /// Same bounds rule as EnemyManager.SetOutBlock.
    /// </summary>
    public void SetOutBlock(Vector2 _outblock)
    {
        m_OutBlockVec = _outblock;
        // Gives the half-extents for CharacterMove's clamp, with x negated first. If
        // m_StaticPosition were 20, an _outblock of (1, 1) gives x = -1 + 10 - 0.5 = 8.5 and y = 1
        // + 10 - 0.5 = 10.5.
        m_OutBlockVec.x = -m_OutBlockVec.x + (MapTileMaker.m_StaticPosition * 0.5f) - 0.5f;
        m_OutBlockVec.y = m_OutBlockVec.y + (MapTileMaker.m_StaticPosition * 0.5f) - 0.5f;
    }

    public void GetAIPattern(int _pattern, float _delay, int _angle)
    {
        if (m_isDeath)
        {
            return;
        }
        m_Angle = _angle;
        m_MoveVec = Vector2FromAngle(m_Angle);
        m_MoveTime = _delay;
        // Negating the angle turns the body clockwise, which matches Vector2FromAngle's
        // clockwise-from-up direction.
        m_AITransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -m_Angle));

        if (_pattern == 1)
        {
            m_CurrentMoveSpeed = m_WalkSpeed;
            m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_WALK);
        }
        else if (_pattern == 2)
        {
            m_CurrentMoveSpeed = m_RunSpeed;
            m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_RUN);
        }
        else
        {
            // Any pattern other than 1 or 2 lands here. m_MoveTime is still set, so Update keeps
            // calling CharacterMove with a zero step, which only re-applies the clamp.
            m_CurrentMoveSpeed = 0.0f;
            m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_WAIT);
        }
    }

    public void GetAICompletePos(float _x, float _y)
    {
        if (m_isDeath)
        {
            return;
        }
        // Skips the clamp and does not end a running move.
        m_AITransform.localPosition = new Vector3(_x, _y, 0);
    }

    /// <summary>
    /// The death plays like DeathEnemy, without the elimination check: bots are not players.
    /// </summary>
    public void DeatheBot()
    {
        if (m_isDeath)
        {
            return;
        }
        m_isDeath = true;
        m_Controller.enabled = false;
        Destroy(m_Body.gameObject);
    }

    public void OnDestroy()
    {
        Destroy(m_Animation.gameObject);
    }

    private void CharacterMove(Vector2 _move)
    {
        m_Controller.Move(new Vector3(_move.x, _move.y, 0.0f));

        m_CurrentPosition = new Vector2(m_AITransform.localPosition.x, m_AITransform.localPosition.y);
        m_CurrentPosition.x = Mathf.Clamp(m_CurrentPosition.x, -m_OutBlockVec.x, m_OutBlockVec.x);
        m_CurrentPosition.y = Mathf.Clamp(m_CurrentPosition.y, -m_OutBlockVec.y, m_OutBlockVec.y);
        m_AITransform.localPosition = new Vector3(m_CurrentPosition.x, m_CurrentPosition.y, 0.0f);
    }

    private Vector2 Vector2FromAngle(int a)
    {
        float newAngle = a * Mathf.Deg2Rad;
        // Angles are measured clockwise from up: 0 gives (0, 1), 90 gives (1, 0) and 180 gives
        // about (0, -1).
        return new Vector2(Mathf.Sin(newAngle), Mathf.Cos(newAngle)).normalized;
    }
}
