/*
 * Drives the locally controlled player each frame and keeps the room server told where it is over
 * the SocketIO singleton. Update runs PlayerBehavoir, which reads input from the
 * CustomCharacterController singleton. That input drives a state machine on CharacterAnimation
 * states: reflect, attack, guard, awaken, movement and death. Position, speed and action events go
 * out as JSON built from the nested emit classes. Timed features (hiding, awakening and its
 * duration) run as coroutines that flip shared flags read by the movement and stamina code.
 * Stamina drains while running and recovers in fixed steps otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Newtonsoft.Json;

public class PlayerManager : MonoBehaviour
{
    //움직임
    private CharacterController m_Controller;
    /// <summary>
    /// Set by DeathPlayer. From then on PlayerBehavoir plays the death animation and then switches
    /// to observer movement.
    /// </summary>
    public bool m_isDeath;
    public float m_WalkSpeed;
    public float m_RunSpeed;
    
    /// <summary>
    /// Lies in the range 0 to m_MaxStamina. StaminaUse clamps it at 0 and StaminaRecovery clamps it
    /// at the maximum.
    /// </summary>
    public float m_CurrentStamina;
    public float m_MaxStamina;
    public float m_StaminaUseCost;
    public float m_StaminaRecoveryCost;
    /// <summary>
    /// Seconds between recovery steps. Each step adds m_StaminaRecoveryCost at once, not
    /// continuously.
    /// </summary>
    public float m_StaminaRecoveryCoolTime;

    public float m_HideTime;
    public float m_AwakeTime;
    public float m_AwakenDurationTime;
    /// <summary>
    /// Speed multiplier copied into m_CurrentHideMoveIncrease while hidden.
    /// </summary>
    public float m_HideMoveIncrease;

    /// <summary>
    /// Either 1 or m_HideMoveIncrease. It multiplies every movement step in PlayerBehavoir.
    /// </summary>
    private float m_CurrentHideMoveIncrease;
    /// <summary>
    /// Accumulates time towards the next recovery step. StaminaUse resets it, so recovery waits a
    /// full cool time after running stops.
    /// </summary>
    private float m_CurrentStaminaRecoveryTime;

    private float m_CurrentMoveSpeed;
    /// <summary>
    /// Together with m_PrevMoveVec, this holds the last speed sent in an "sMsg" emit. Update
    /// compares the two against the current values to decide whether to send again.
    /// </summary>
    private float m_PrevMoveSpeed;

    public CharacterAnimation m_Animation;
    private Transform m_PlayerTransform;
    private Vector2 m_PrevMoveVec;
    private Vector2 m_MoveVec;
    private int m_Angle;
    /// <summary>
    /// Step size in degrees used to snap joystick angles. With 15 there are 24 possible facing
    /// directions.
    /// </summary>
    public int m_AngleDirCount = 15;
    /// <summary>
    /// Half-extents of the allowed area. Positions are clamped to between -x and x and between -y
    /// and y.
    /// </summary>
    private Vector2 m_OutBlockVec;
    private Vector2 m_CurrentPosition;

    private CharacterAnimation.PLAYERSTATE m_PrevAnimationState;

    //Info
    private EmitPos m_EmitPos;
    /// <summary>
    /// Reused for every "sMsg" and "RefitPosChangeAngle" emit. Its fields are overwritten before
    /// each send.
    /// </summary>
    private EmitAllPos m_EmitAllPos;
    /// <summary>
    /// True after any moving frame. The first idle frame after movement uses it to send a single
    /// "RefitPosChangeAngle" and then clears it.
    /// </summary>
    private bool m_isMoveCheck;
    /// <summary>
    /// Counts "sMsg" emits. Every third one is followed by a "RefitPos" and the count restarts.
    /// </summary>
    private int m_MoveEmitCount;

    //공격
    private bool m_isAttackFlag;
    /// <summary>
    /// Enabled only for part of the attack animation. SetTagger and SetAwakeningMode resize its
    /// capsule.
    /// </summary>
    public GameObject m_AttackCollider;

    //방어
    public bool m_isGuardFlag;
    /// <summary>
    /// One-shot request. The next PlayerBehavoir call plays the reflect state and clears it.
    /// </summary>
    public bool m_isReflectFlag;

    //은신
    private bool m_StaminaFlag;
    /// <summary>
    /// Works as a latch. It turns false when stamina hits 0 and only turns true again when recovery
    /// reaches the full maximum, not as soon as any stamina returns.
    /// </summary>
    private bool m_isStaminaEnough;
    /// <summary>
    /// Guards HideOn and HideOff so the effect and darkness toggle only once per hide. While it is
    /// set, StaminaUse drains at twice the rate.
    /// </summary>
    private bool m_isHideFlag;
    public GameObject m_Body;
    public Image m_StaminaImage;

    //각성
    public bool m_isAwakenFlag;
    /// <summary>
    /// Used instead of m_RunSpeed and m_WalkSpeed while m_isAwakenFlag is set.
    /// </summary>
    private float m_AwakenRunSpeed;
    private float m_AwakenWalkSpeed;

    /// <summary>
    /// Kept so DeathPlayer can destroy the awaken effect if the player dies while it exists.
    /// </summary>
    private GameObject awakenEffect;

    /// <summary>
    /// Speeds set here replace any inspector values, since Awake runs after serialized fields are
    /// loaded. Current stamina starts at whatever m_MaxStamina holds at this point.
    /// </summary>
    private void Awake()
    {
        m_isAwakenFlag = false;
        m_isHideFlag = false;
        m_CurrentHideMoveIncrease = 1f;

        m_isStaminaEnough = true;
        m_StaminaFlag = false;
        m_CurrentStaminaRecoveryTime = 0f;
        m_CurrentStamina = m_MaxStamina;

        m_isReflectFlag = false;
        m_isGuardFlag = false;
        m_isAttackFlag = false;
        m_MoveEmitCount = 0;

        m_EmitPos = new EmitPos();
        m_EmitAllPos = new EmitAllPos();

        m_Controller = GetComponent<CharacterController>();

        m_isDeath = false;

        m_isMoveCheck = false;

        m_PlayerTransform = GetComponent<Transform>();
        m_CurrentPosition = new Vector2();

        m_Angle = 0;
        m_WalkSpeed = 2f;
        m_RunSpeed = 6f;

        m_AwakenRunSpeed = 10f;
        m_AwakenWalkSpeed = 6f;

        m_PrevAnimationState = CharacterAnimation.PLAYERSTATE.STATE_WAIT;
        m_PrevMoveVec = Vector2.zero;
        m_MoveVec = Vector2.zero;

        m_CurrentMoveSpeed = 0f;
        m_PrevMoveSpeed = 0f;
    }

    /// <summary>
    /// Sends the starting position once as "RefitPos", tagged with this client's room socket id.
    /// </summary>
    private void Start()
    {
        m_EmitPos.id = PlayerInfo.getInstance().m_RoomSocketID;
        m_EmitPos.x = m_PlayerTransform.localPosition.x;
        m_EmitPos.y = m_PlayerTransform.localPosition.y;
        string jsonstring = JsonConvert.SerializeObject(m_EmitPos);
        JSONObject json = JSONObject.Create(jsonstring);
        SocketIO.Testsingleton.getInstance().Emit("RefitPos", json);
    }

    /// <summary>
    /// Destroys the animation object explicitly. DeathPlayer reparents it to the scene transform.
    /// </summary>
    public void OnDestroy()
    {
        DestroyObject(m_Animation.gameObject);
    }

    /// <summary>
    /// When something sets this to 1, the next Update calls DeathPlayer once. It then moves to 2 so
    /// the death runs only once. The idle branch of PlayerBehavoir sets it back to 0.
    /// </summary>
    public int DeathPlayerInBackground;
    private void Update()
    {
        
        // The death frame skips PlayerBehavoir and the network send entirely.
        if(DeathPlayerInBackground == 1)
        {
            DeathPlayer();
            DeathPlayerInBackground = 2;
            return;
        }
        // Updates m_MoveVec, m_CurrentMoveSpeed and m_Angle, which the block below compares
        // against the last sent values.
        PlayerBehavoir();

        //전송
        if(Vector2Compare(m_PrevMoveVec, m_MoveVec) == false ||
            m_PrevMoveSpeed != m_CurrentMoveSpeed)
        {
            // Stores the values being sent, so an unchanged direction and speed produce no further
            // "sMsg" until one of them changes.
            m_PrevMoveVec = m_MoveVec;
            m_PrevMoveSpeed = m_CurrentMoveSpeed;

            m_EmitAllPos.id = PlayerInfo.getInstance().m_RoomSocketID;
            m_EmitAllPos.angle = m_Angle;
            m_EmitAllPos.speed = m_PrevMoveSpeed;
            m_EmitAllPos.x = m_PlayerTransform.localPosition.x;
            m_EmitAllPos.y = m_PlayerTransform.localPosition.y;
            
            string jsonstring = JsonConvert.SerializeObject(m_EmitAllPos);
            JSONObject json = JSONObject.Create(jsonstring);
            SocketIO.Testsingleton.getInstance().Emit("sMsg", json);

            // For example, three direction changes in a row send three "sMsg" emits, and the third
            // is followed by a "RefitPos" with the current position.
            m_MoveEmitCount++;
            if (m_MoveEmitCount >= 3)
            {
                m_EmitPos.id = PlayerInfo.getInstance().m_RoomSocketID;
                m_EmitPos.x = m_PlayerTransform.localPosition.x;
                m_EmitPos.y = m_PlayerTransform.localPosition.y;

                jsonstring = JsonConvert.SerializeObject(m_EmitPos);
                json = JSONObject.Create(jsonstring);
                SocketIO.Testsingleton.getInstance().Emit("RefitPos", json);
                m_MoveEmitCount = 0;
            }
        }


    }
    /// <summary>
    /// Converts the incoming vector into clamp half-extents based on MapTileMaker.m_StaticPosition.
    /// </summary>
    public void SetOutBlock(Vector2 _outblock)
    {
        m_OutBlockVec = _outblock;
        // Example: with m_StaticPosition 20 and an input of (1, 2), x becomes -1 + 10 - 0.5 = 8.5
        // and y becomes 2 + 10 - 0.5 = 11.5. Note that x is negated while y is not.
        m_OutBlockVec.x =  - m_OutBlockVec.x + MapTileMaker.m_StaticPosition * 0.5f - 0.5f;
        m_OutBlockVec.y = m_OutBlockVec.y + MapTileMaker.m_StaticPosition * 0.5f - 0.5f;
    }
    /// <summary>
    /// Takes the half-extents as given, with no map-based conversion.
    /// </summary>
    public void SetObserverOutBlock(Vector2 _outblock)
    {
        m_OutBlockVec = _outblock;
    }
    /// <summary>
    /// The controller is disabled here, so later observer movement sets the transform directly
    /// instead of calling Move.
    /// </summary>
    public void DeathPlayer()
    {
        m_isDeath = true;
        m_Controller.enabled = false;

        DestroyObject(m_Body.gameObject);
        GameManager.getInstance().EliminateCheck();
        GameManager.getInstance().SetGameResult_Playing(ResultCanvasSetting.WINSTATE.LOSE);
        // Moves the animation object out from under this object into the current scene transform
        // before the body is gone.
        m_Animation.transform.SetParent(CustomSceneManager.getInstance().GetCurrentSceneTransform());
        GameManager.getInstance().PlayerDeathRefreshToScoreBoard(PlayerInfo.getInstance().m_RoomSocketID);
        // Hiding and any awaken effect are removed so nothing stays active on a dead player.
        HideOff();
        if(awakenEffect != null)
        {
            Destroy(awakenEffect);
        }
    }
    /// <summary>
    /// Called once per frame from Update. While alive, the order of checks matters. Reflect goes
    /// first, then one new action (punch before guard before awaken), then attack-collider timing,
    /// guard flag, movement, hiding and stamina. Any early return skips everything after it for
    /// that frame.
    /// </summary>
    public void PlayerBehavoir()
    {
        if (m_isDeath)
        {
            // The death animation plays until its last frame. After that the animation component
            // is disabled, and the else branch below switches to observer movement.
            if (m_Animation.enabled)
            {
                m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_DIE);
                if (m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_DIE &&
                   m_Animation.GetAnimationIndex() >= m_Animation.GetAnimationMaxIndex())
                {
                    // Resets the tint so tagger or awaken colours do not stay on the corpse, and
                    // puts it on the "deathunit" sorting layer behind other sprites.
                    m_Animation.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
                    m_Animation.enabled = false;
                    m_StaminaImage.gameObject.SetActive(false);
                    m_Animation.GetComponent<SpriteRenderer>().sortingLayerName = "deathunit";
                    m_Animation.GetComponent<SpriteRenderer>().sortingOrder = -1;
                }
            }
            else
            {
                ObserverMove();
            }
        }
        else
        {
            // Cleared every frame and set again only by non-awakened running with enough stamina.
            // Every other frame therefore runs StaminaRecovery.
            m_StaminaFlag = false;

            // Overrides any other input this frame. It also clears attack and guard flags and
            // disables all four action buttons until the reflect state ends and the movement block
            // re-enables them.
            if (m_isReflectFlag)
            {
                m_isAttackFlag = false;
                m_isGuardFlag = false;

                m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_REFLECT);
                CustomCharacterController.getInstance().SetPunchAvailable(false);
                CustomCharacterController.getInstance().SetGuardAvailable(false);
                CustomCharacterController.getInstance().SetHideAvailable(false);
                CustomCharacterController.getInstance().SetAwakenAvailable(false);
                m_isReflectFlag = false;
                return;
            }

            // New actions can start only from these idle or movement states, so an attack, guard
            // or reflect already in progress cannot be interrupted here.
            if (m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_WAIT ||
                m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_WALK ||
                m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_RUN ||
                m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_AWAKENRUN ||
                m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_AWAKEN)
            {
                // Punch takes priority over guard, and guard over awaken, if more than one is
                // pressed in the same frame.
                if (CustomCharacterController.getInstance().GetisPunch())
                {
                    //공격
                    Debug.Log("ATTACK");
                    GameManager.getInstance().PunchLimit_HPReduce();
                    m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_ATTACK);

                    //여기서 전송
                    m_EmitPos.id = PlayerInfo.getInstance().m_RoomSocketID;
                    m_EmitPos.x = m_PlayerTransform.localPosition.x;
                    m_EmitPos.y = m_PlayerTransform.localPosition.y;

                    // The same position JSON is sent as "RefitPos" and then as the action event,
                    // so the receiver gets the position with the action.
                    string jsonstring = JsonConvert.SerializeObject(m_EmitPos);
                    JSONObject json = JSONObject.Create(jsonstring);

                    SocketIO.Testsingleton.getInstance().Emit("RefitPos", json);
                    SocketIO.Testsingleton.getInstance().Emit("Attack", json);

                    // The punch button itself is left alone here. The other actions stay disabled
                    // until the movement block runs again in a non-action state.
                    CustomCharacterController.getInstance().SetGuardAvailable(false);
                    CustomCharacterController.getInstance().SetHideAvailable(false);
                    CustomCharacterController.getInstance().SetAwakenAvailable(false);
                    if (m_isAwakenFlag)
                    {
                        AwakeningAttackEffect();
                    }

                    // Any action ends hiding at once, whether or not the hide timer has run out.
                    HideOff();
                    return;
                }
                else if (CustomCharacterController.getInstance().GetisGuard())
                {
                    //방어
                    Debug.Log("GUARD");
                    m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_GUARD);

                    m_EmitPos.id = PlayerInfo.getInstance().m_RoomSocketID;
                    m_EmitPos.x = m_PlayerTransform.localPosition.x;
                    m_EmitPos.y = m_PlayerTransform.localPosition.y;

                    string jsonstring = JsonConvert.SerializeObject(m_EmitPos);
                    JSONObject json = JSONObject.Create(jsonstring);

                    SocketIO.Testsingleton.getInstance().Emit("RefitPos", json);
                    SocketIO.Testsingleton.getInstance().Emit("Defend", json);

                    CustomCharacterController.getInstance().SetPunchAvailable(false);
                    CustomCharacterController.getInstance().SetHideAvailable(false);
                    CustomCharacterController.getInstance().SetAwakenAvailable(false);

                    HideOff();
                    return;
                }
                else if(CustomCharacterController.getInstance().GetisAwaken())
                {
                    //각성
                    Debug.Log("Awaken");
                    // After the state is set, AwakenRoutine decides after m_AwakeTime whether the
                    // player actually becomes awakened.
                    m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_AWAKEN);

                    m_EmitPos.id = PlayerInfo.getInstance().m_RoomSocketID;
                    m_EmitPos.x = m_PlayerTransform.localPosition.x;
                    m_EmitPos.y = m_PlayerTransform.localPosition.y;

                    string jsonstring = JsonConvert.SerializeObject(m_EmitPos);
                    JSONObject json = JSONObject.Create(jsonstring);

                    SocketIO.Testsingleton.getInstance().Emit("RefitPos", json);
                    SocketIO.Testsingleton.getInstance().Emit("Awaken", json);

                    CustomCharacterController.getInstance().SetPunchAvailable(false);
                    CustomCharacterController.getInstance().SetHideAvailable(false);
                    CustomCharacterController.getInstance().SetGuardAvailable(false);

                    HideOff();

                    // The return skips movement, hiding and stamina for this frame.
                    StartCoroutine(AwakenRoutine());
                    return;
                    
                }

            }

            // The hit window opens at animation index 5 and closes at the last index.
            // m_isAttackFlag stops the collider from being switched on twice during the same
            // swing.
            if (m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_ATTACK)
            {
                if (m_Animation.GetAnimationIndex() >= m_Animation.GetAnimationMaxIndex())
                {
                    m_isAttackFlag = false;
                    m_AttackCollider.SetActive(false);
                }
                else if (m_Animation.GetAnimationIndex() >= 5 && m_isAttackFlag == false && m_AttackCollider.activeInHierarchy == false)
                {
                    // The collider stays on from frame 5 until the max index check, or until
                    // movement turns it off.
                    m_AttackCollider.SetActive(true);
                    m_isAttackFlag = true;
                }

            }
            // Keeps m_isGuardFlag equal to whether the current state is STATE_GUARD, for code that
            // reads the public flag.
            if (m_Animation.GetCurrentState() == CharacterAnimation.PLAYERSTATE.STATE_GUARD)
            {
                if(m_isGuardFlag == false)
                {
                    m_isGuardFlag = true;
                }
            }
            else if(m_isGuardFlag)
            {
                m_isGuardFlag = false;
            }

            //움직임
            if (m_Animation.GetCurrentState() != CharacterAnimation.PLAYERSTATE.STATE_ATTACK &&
            m_Animation.GetCurrentState() != CharacterAnimation.PLAYERSTATE.STATE_GUARD &&
            m_Animation.GetCurrentState() != CharacterAnimation.PLAYERSTATE.STATE_REFLECT &&
            m_Animation.GetCurrentState() != CharacterAnimation.PLAYERSTATE.STATE_AWAKEN)
            {
                // Every action is available again once no action state is playing. Awaken stays
                // off while awakening is already active.
                CustomCharacterController.getInstance().SetPunchAvailable(true);
                CustomCharacterController.getInstance().SetGuardAvailable(true);
                CustomCharacterController.getInstance().SetHideAvailable(true);
                if (!m_isAwakenFlag)
                {
                    CustomCharacterController.getInstance().SetAwakenAvailable(true);
                }
                if (CustomCharacterController.getInstance().GetisMove())
                {
                    m_isMoveCheck = true;
                    if (m_AttackCollider.activeInHierarchy)
                    {
                        m_AttackCollider.SetActive(false);
                    }
                    //움직이면
                    m_Angle = (int)CustomCharacterController.getInstance().GetJoystickAngle();
                    // Integer division snaps the angle down to a multiple of m_AngleDirCount. For
                    // example, 37.8 is cast to 37, then 37 / 15 = 2 and 2 * 15 = 30. A negative
                    // angle truncates towards zero, so -37 becomes -30.
                    m_Angle = m_Angle / m_AngleDirCount;
                    m_Angle = m_Angle * m_AngleDirCount;

                    // Z rotation is the negated angle, so the sprite turns clockwise as the angle
                    // grows. This matches Vector2FromAngle, where 0 points up and 90 points right.
                    m_PlayerTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -m_Angle));

                    // Normal run: running costs stamina and falls back to walking once
                    // m_isStaminaEnough is false. Awakened run: it never costs stamina, and
                    // without enough stamina it uses the awakened walk speed.
                    if (CustomCharacterController.getInstance().GetisRun())
                    {
                        if (!m_isAwakenFlag)
                        {
                            if (m_isStaminaEnough)
                            {
                                m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_RUN);
                                m_CurrentMoveSpeed = m_RunSpeed;
                                m_StaminaFlag = true;
                            }
                            else
                            {
                                m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_WALK);
                                m_CurrentMoveSpeed = m_WalkSpeed;
                                m_StaminaFlag = false;
                            }
                        }
                        else
                        {
                            // m_StaminaFlag stays false here, so an awakened player recovers
                            // stamina even while running.
                            if (m_isStaminaEnough)
                            {
                                m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_AWAKENRUN);
                                m_CurrentMoveSpeed = m_AwakenRunSpeed;
                                m_StaminaFlag = false;
                            }
                            else
                            {
                                m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_RUN);
                                m_CurrentMoveSpeed = m_AwakenWalkSpeed;
                                m_StaminaFlag = false;
                            }
                        }
                    }
                    else
                    {
                        // An awakened player who is not running still moves at m_AwakenWalkSpeed
                        // and shows STATE_RUN.
                        if (!m_isAwakenFlag)
                        {
                            m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_WALK);
                            m_CurrentMoveSpeed = m_WalkSpeed;
                        }
                        else
                        {
                            m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_RUN);
                            m_CurrentMoveSpeed = m_AwakenWalkSpeed;
                        }
                    }
                    m_MoveVec = Vector2FromAngle(m_Angle);

                    // The step scales by speed, hide multiplier and frame time. For example, run
                    // speed 6 with a hide multiplier of 1.5 at 0.02 s per frame moves 0.18 units.
                    CharacterMove(m_MoveVec * m_CurrentMoveSpeed * m_CurrentHideMoveIncrease * Time.deltaTime);
                }
                else
                {
                    if (m_AttackCollider.activeInHierarchy)
                    {
                        m_AttackCollider.SetActive(false);
                    }
                    // Stopping resets the emit counter and makes the previous values equal the
                    // current ones, so Update sends nothing this frame.
                    DeathPlayerInBackground = 0;
                    m_MoveEmitCount = 0;
                    m_CurrentMoveSpeed = 0f;

                    // The zero vector is passed to the controller, so no displacement happens on
                    // idle frames.
                    m_MoveVec = Vector2.zero;
                    m_PrevMoveVec = m_MoveVec;
                    m_PrevMoveSpeed = m_CurrentMoveSpeed;

                    //보낼 필요 없으니까

                    m_Controller.Move(m_MoveVec);
                    // Only the first idle frame after movement reaches the emit below, which sends
                    // the final angle with speed 0.
                    m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_WAIT);

                    if (m_isMoveCheck)
                    {


                        m_EmitAllPos.id = PlayerInfo.getInstance().m_RoomSocketID;
                        m_EmitAllPos.angle = m_Angle;
                        m_EmitAllPos.speed = 0f;
                        m_EmitAllPos.x = m_PlayerTransform.localPosition.x;
                        m_EmitAllPos.y = m_PlayerTransform.localPosition.y;

                        string jsonstring = JsonConvert.SerializeObject(m_EmitAllPos);
                        JSONObject json = JSONObject.Create(jsonstring);
                        SocketIO.Testsingleton.getInstance().Emit("RefitPosChangeAngle", json);

                        m_isMoveCheck = false;
                    }
                }
            }

            //은신 버튼을 누르면
            if (CustomCharacterController.getInstance().GetisHide())
            {
                // The "Hide" event and a new HideRoutine go out on every frame this input reports
                // true. HideOn itself acts only if not already hidden.
                HideEmit hide = new HideEmit();
                hide.id = PlayerInfo.getInstance().m_RoomSocketID;
                string jsonstring = JsonConvert.SerializeObject(hide);
                JSONObject json = JSONObject.Create(jsonstring);
                SocketIO.Testsingleton.getInstance().Emit("Hide", json);
                StartCoroutine(HideRoutine());
            }

            // Exactly one of the two runs each living frame that reaches this point. Frames that
            // return early above do neither.
            if (m_StaminaFlag)
            {
                StaminaUse();
            }
            else
            {
                StaminaRecovery();
            }

            //각도에 따라 회전
            m_StaminaImage.rectTransform.localRotation = Quaternion.Euler(0f, 0f, m_Angle);
        }
    }

    /// <summary>
    /// Exact component-wise float equality. Any tiny difference counts as a change and triggers an
    /// "sMsg" emit in Update.
    /// </summary>
    private bool Vector2Compare(Vector2 _v1, Vector2 _v2)
    {
        if(_v1.x == _v2.x && _v1.y == _v2.y)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Free camera-like movement for a dead player, at a fixed 10 units per second with the same
    /// angle snapping. It writes the transform directly because the controller is disabled.
    /// </summary>
    private void ObserverMove()
    {
        if (CustomCharacterController.getInstance().GetisMove())
        {
            m_Angle = (int)CustomCharacterController.getInstance().GetJoystickAngle();
            m_Angle = m_Angle / m_AngleDirCount;
            m_Angle = m_Angle * m_AngleDirCount;

            m_PlayerTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -m_Angle));
            
            m_MoveVec = Vector2FromAngle(m_Angle);
            // Example: at 0.02 s per frame the player moves 0.2 units along the snapped direction.
            m_MoveVec = m_MoveVec * 10f * Time.deltaTime;
            m_CurrentPosition = new Vector2(m_PlayerTransform.localPosition.x + m_MoveVec.x, m_PlayerTransform.localPosition.y + m_MoveVec.y);

            // Clamps the proposed position to the half-extents box.
            if (m_CurrentPosition.x < -m_OutBlockVec.x)
            {
                m_CurrentPosition.x = -m_OutBlockVec.x;
                m_PlayerTransform.localPosition = m_CurrentPosition;
            }
            else if (m_CurrentPosition.x > m_OutBlockVec.x)
            {
                m_CurrentPosition.x = m_OutBlockVec.x;
                m_PlayerTransform.localPosition = m_CurrentPosition;
            }
            if (m_CurrentPosition.y > m_OutBlockVec.y)
            {
                m_CurrentPosition.y = m_OutBlockVec.y;
                m_PlayerTransform.localPosition = m_CurrentPosition;
            }
            else if (m_CurrentPosition.y < -m_OutBlockVec.y)
            {
                m_CurrentPosition.y = -m_OutBlockVec.y;
                m_PlayerTransform.localPosition = m_CurrentPosition;
            }
            // Z is forced to 0 in the final write.
            m_PlayerTransform.localPosition = new Vector3(m_CurrentPosition.x, m_CurrentPosition.y, 0f);
        }

        // Keeps every action button disabled while observing, every frame, whether or not the
        // player moves.
        CustomCharacterController.getInstance().SetPunchAvailable(false);
        CustomCharacterController.getInstance().SetGuardAvailable(false);
        CustomCharacterController.getInstance().SetHideAvailable(false);
        CustomCharacterController.getInstance().SetAwakenAvailable(false);
    }
    /// <summary>
    /// Moves through the CharacterController, then clamps the resulting local position into the box
    /// given by m_OutBlockVec.
    /// </summary>
    private void CharacterMove(Vector2 _move)
    {
        m_Controller.Move(_move);
        // Reads the position after Move, so collision response has already been applied before
        // clamping.
        m_CurrentPosition = new Vector2(m_PlayerTransform.localPosition.x, m_PlayerTransform.localPosition.y);
        if (m_CurrentPosition.x < -m_OutBlockVec.x)
        {
            m_CurrentPosition.x = -m_OutBlockVec.x;
            m_PlayerTransform.localPosition = m_CurrentPosition;
        }
        else if (m_CurrentPosition.x > m_OutBlockVec.x)
        {
            m_CurrentPosition.x = m_OutBlockVec.x;
            m_PlayerTransform.localPosition = m_CurrentPosition;
        }
        if (m_CurrentPosition.y > m_OutBlockVec.y)
        {
            m_CurrentPosition.y = m_OutBlockVec.y;
            m_PlayerTransform.localPosition = m_CurrentPosition;
        }
        else if (m_CurrentPosition.y < -m_OutBlockVec.y)
        {
            m_CurrentPosition.y = -m_OutBlockVec.y;
            m_PlayerTransform.localPosition = m_CurrentPosition;
        }
        // Rewrites the position with z = 0 so the player stays on the 2D plane.
        m_PlayerTransform.localPosition = new Vector3(m_PlayerTransform.localPosition.x, m_PlayerTransform.localPosition.y, 0f);
    }
    
    /// <summary>
    /// Maps an angle in degrees to a unit vector measured clockwise from up. For example, 0 gives
    /// (0, 1), 90 gives (1, 0) and 180 gives (0, -1).
    /// </summary>
    private Vector2 Vector2FromAngle(int a)
    {
        float angle = a * Mathf.Deg2Rad;
        // Sine and cosine already make a unit vector, so normalized only absorbs rounding.
        Vector2 result = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
        return result.normalized;
    }


    /// <summary>
    /// Json.NET serializes the public fields, so id, angle, speed, x and y become the JSON keys of
    /// "sMsg" and "RefitPosChangeAngle".
    /// </summary>
    class EmitAllPos
    {
        public string id;
        public int angle;
        public float speed;
        public float x;
        public float y;
    }
    /// <summary>
    /// Payload for "RefitPos" and the action events that go with it.
    /// </summary>
    class EmitPos
    {
        public string id;
        public float x;
        public float y;
    }

    /// <summary>
    /// Payload for "Hide". It carries only the sender's room socket id.
    /// </summary>
    class HideEmit
    {
        public string id;
    }
    //술래
    public void SetTagger(bool _istagger)
    {
        // The tagger gets a red tint, faster walking, a stamina cap of 15 with 2 recovered per
        // step, and a larger attack capsule.
        if (_istagger == true)
        {
            m_Animation.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f);
            m_WalkSpeed = 3f;
            m_RunSpeed = 6f;
            // m_CurrentStamina keeps the value it got in Awake. It is only clamped to this new
            // maximum the next time a recovery step reaches it.
            m_MaxStamina = 15;
            m_StaminaRecoveryCost = 2;
            m_AttackCollider.GetComponent<CapsuleCollider2D>().size = new Vector2(1.45f, 1.3f);
            m_AttackCollider.GetComponent<CapsuleCollider2D>().offset = new Vector2(0f, 0.01f);
        }
        else
        {
            m_WalkSpeed = 2f;
            m_RunSpeed = 3.9f;
            // With a use cost of 0, running never drains stamina, so a non-tagger never loses the
            // ability to run.
            m_StaminaUseCost = 0;
            m_StaminaImage.sprite = Resources.Load<Sprite>("otherResources/mark");
        }
    }

    /// <summary>
    /// Drains per second of running and twice as fast while hidden. Example: a cost of 3 at 0.02 s
    /// per frame removes 0.06 per frame, or 0.12 while hidden.
    /// </summary>
    public void StaminaUse()
    {
        // Restarts the recovery cool time, so recovery only begins m_StaminaRecoveryCoolTime
        // seconds after running stops.
        m_CurrentStaminaRecoveryTime = 0f;
        if(m_isHideFlag)
        {
            m_CurrentStamina -= m_StaminaUseCost * Time.deltaTime * 2f;
        }
        else
        {
            m_CurrentStamina -= m_StaminaUseCost * Time.deltaTime;
        }
        
        // Hitting 0 clears m_isStaminaEnough, which blocks running until StaminaRecovery refills
        // to the maximum.
        if (m_CurrentStamina <= 0)
        {
            m_isStaminaEnough = false;
            m_CurrentStamina = 0;
        }

        //비율 넣어줌
        m_StaminaImage.fillAmount = m_CurrentStamina / m_MaxStamina;
    }
    /// <summary>
    /// Adds m_StaminaRecoveryCost in whole steps once per cool time. Example: with a cap of 15, 2
    /// per step and starting from 0, eight steps give 16. That is clamped to 15 and only then is
    /// running re-enabled.
    /// </summary>
    public void StaminaRecovery()
    {
        m_CurrentStaminaRecoveryTime += Time.deltaTime;
        if (m_CurrentStaminaRecoveryTime >= m_StaminaRecoveryCoolTime)
        {
            // Subtracting the cool time, rather than zeroing it, carries any extra time over into
            // the next step.
            m_CurrentStaminaRecoveryTime -= m_StaminaRecoveryCoolTime;
            m_CurrentStamina += m_StaminaRecoveryCost;

            if (m_CurrentStamina >= m_MaxStamina)
            {
                m_CurrentStamina = m_MaxStamina;
                m_isStaminaEnough = true;
            }
        }
        //이미지를 업데이트 해준다.
        m_StaminaImage.fillAmount = m_CurrentStamina / m_MaxStamina;

    }

    /// <summary>
    /// Hides for m_HideTime seconds. Attacking, guarding, awakening or dying can end the hide
    /// earlier through HideOff.
    /// </summary>
    IEnumerator HideRoutine()
    {
        HideOn();
        yield return new WaitForSeconds(m_HideTime);
        HideOff();
    }

    /// <summary>
    /// Does nothing outside MODE_HIDE or when already hidden. It spawns the hide effect at the
    /// player, applies the speed multiplier and turns on darkness.
    /// </summary>
    void HideOn()
    {
        if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_HIDE)
        {
            if (!m_isHideFlag)
            {
                m_isHideFlag = true;
                GameObject effect = Resources.Load<GameObject>("Prefabs/hide");
                effect = Instantiate(effect);
                effect.transform.position = transform.position;
                effect.transform.SetParent(CustomSceneManager.getInstance().GetCurrentSceneTransform());
                // Movement in PlayerBehavoir reads this multiplier on every step.
                m_CurrentHideMoveIncrease = m_HideMoveIncrease;
                m_Animation.SetHide(true, true);
                GameManager.getInstance().SetDarkness(true);
            }
        }
    }
    /// <summary>
    /// Reverses HideOn only when a hide is active, so the many callers can call it freely. The exit
    /// effect is not reparented to the scene transform, unlike the one in HideOn.
    /// </summary>
    void HideOff()
    {
        if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_HIDE)
        {
            if (m_isHideFlag)
            {
                GameObject effect = Resources.Load<GameObject>("Prefabs/hide");
                effect = Instantiate(effect);
                effect.transform.position = transform.position;
                // Restores normal movement speed.
                m_CurrentHideMoveIncrease = 1f;
                m_Animation.SetHide(false, true);
                m_isHideFlag = false;
                GameManager.getInstance().SetDarkness(false);
            }
        }

    }

    //각성 버튼을 누르면
    IEnumerator AwakenRoutine()
    {
        // AwakenOn shows the charge-up effect. After m_AwakeTime, AwakenOff checks the gauge and
        // either awakens the player or hands the button back.
        AwakenOn();
        yield return new WaitForSeconds(m_AwakeTime);
        AwakenOff();
    }

    /// <summary>
    /// Only acts in MODE_AWAKEN. It stores the spawned effect in awakenEffect so DeathPlayer can
    /// remove it.
    /// </summary>
    void AwakenOn()
    {
        if(GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_AWAKEN)
        {
            //이펙트를 캐릭터 위치에 생성
            CustomCharacterController.getInstance().SetAwakenAvailable(false);
            // The prefab reference is replaced by the instance on the next line.
            awakenEffect = Resources.Load<GameObject>("Prefabs/awaken");
            awakenEffect = Instantiate(awakenEffect);
            awakenEffect.GetComponent<Animator>().CrossFade("awaken", 0f);
            awakenEffect.transform.position = transform.position;
            awakenEffect.transform.SetParent(CustomSceneManager.getInstance().GetCurrentSceneTransform());
        }
    }
    /// <summary>
    /// Leaves the awaken state whatever happens. It returns early if the player died during the
    /// wait, so a dead player is never awakened.
    /// </summary>
    void AwakenOff()
    {
        if (m_isDeath)
        {
            return;
        }
        if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_AWAKEN)
        {
            m_Animation.SetAnimationState(CharacterAnimation.PLAYERSTATE.STATE_WAIT);
            //1.게이지가 최대치면 깨어난다(각성상태가 된다.), false면 사용 x
            if (GameManager.getInstance().GetAwakenGuage() >= 1f)
            {
                // A full gauge sends "RefitPos" and then "Awakening" with the same position JSON.
                m_EmitPos.id = PlayerInfo.getInstance().m_RoomSocketID;
                m_EmitPos.x = m_PlayerTransform.localPosition.x;
                m_EmitPos.y = m_PlayerTransform.localPosition.y;

                string jsonstring = JsonConvert.SerializeObject(m_EmitPos);
                JSONObject json = JSONObject.Create(jsonstring);
                SocketIO.Testsingleton.getInstance().Emit("RefitPos", json);
                SocketIO.Testsingleton.getInstance().Emit("Awakening", json);

                GameObject effect = Resources.Load<GameObject>("Prefabs/awakening");
                effect = Instantiate(effect);
                effect.GetComponent<Animator>().CrossFade("awaken_off", 0f);
                effect.transform.position = transform.position;
                effect.transform.SetParent(CustomSceneManager.getInstance().GetCurrentSceneTransform());

                // The gauge is reset, the player is tinted orange and the attack collider is
                // enlarged. Awakened speeds then apply through m_isAwakenFlag until
                // AwakenDurationRoutine ends it.
                GameManager.getInstance().ResetAwakenFillGuage();
                CustomCharacterController.getInstance().SetAwakenAvailable(false);
                m_Animation.GetComponent<SpriteRenderer>().color = new Color(1f, 0.72f, 0f);
                m_isAwakenFlag = true;
                SetAwakeningMode();
                GameManager.getInstance().m_AwakenButton.m_isAwakenFlag = true;
                // The awakened state lasts m_AwakenDurationTime seconds from this point.
                StartCoroutine(AwakenDurationRoutine());
            }
            else
            {
                // A gauge below 1 gives no awakening, and the button becomes usable again at once.
                CustomCharacterController.getInstance().SetAwakenAvailable(true);
            }

        }
    }
    /// <summary>
    /// Waits out the awakened period, then reverts it through AwakenDurationOff.
    /// </summary>
    IEnumerator AwakenDurationRoutine()
    {
        yield return new WaitForSeconds(m_AwakenDurationTime);
        AwakenDurationOff();
    }

    /// <summary>
    /// Clears the tint, the flag and the enlarged collider, and re-enables the awaken button.
    /// </summary>
    void AwakenDurationOff()
    {
        CustomCharacterController.getInstance().SetAwakenAvailable(true);
        m_Animation.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
        m_isAwakenFlag = false;
        SetAwakeningMode();
    }

    /// <summary>
    /// Spawned as a child of the player at local (0, 0.5), so it follows and rotates with the
    /// player while it plays.
    /// </summary>
    void AwakeningAttackEffect()
    {
        GameObject effect = Resources.Load<GameObject>("Prefabs/awaken_attack");
        effect = Instantiate(effect);
        effect.GetComponent<Animator>().CrossFade("awaken_attack", 0f);
        effect.transform.SetParent(this.gameObject.transform);
        effect.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        effect.transform.localRotation = Quaternion.identity;
    }
    /// <summary>
    /// Switches the attack capsule between a tall vertical shape while awakened and a smaller
    /// horizontal shape otherwise. Leaving awakening sets the horizontal values below, not the size
    /// and offset applied in SetTagger.
    /// </summary>
    void SetAwakeningMode()
    {
        CapsuleCollider2D collider = m_AttackCollider.GetComponent<CapsuleCollider2D>();
        // The awakened capsule is offset 0.5 forward along the player's local up axis, the same
        // axis the player faces.
        if (m_isAwakenFlag)
        {
            collider.direction = CapsuleDirection2D.Vertical;
            collider.offset = new Vector2(0f, 0.5f);
            collider.size = new Vector2(1.95f, 2.6f);
        }
        else
        {
            collider.direction = CapsuleDirection2D.Horizontal;
            collider.offset = new Vector2(0f, -0.17f);
            collider.size = new Vector2(1.33f, 1.27f);
        }
    }
}
