/*
 * Drives a 2D platformer character as a state machine over the ActionState values, where each
 * state has its own Enter, Update and Exit methods. Update methods read input, set the
 * acceleration and call InterpolatePos, which integrates velocity and moves the transform. Input
 * arrives either by polling UnityEngine.Input in CheckInput or through KeyDown/KeyUp callbacks
 * from InputMgr. Callbacks from child PlayerCollisionChecker objects set hasLand and the
 * wall-contact fields, which the states read to decide when to land, fall or stop. Wind volumes
 * pushed onto bloweeStack force passiveAirWithWind, and airborne attacks near an Attackable
 * schedule a delayed velocity impulse. Death and respawn pause the state machine, tween the player
 * to respawnPoint and then call Reset; a fresh guid cancels any impulse still pending.
 */
using CIS;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements the level-item, physics-event, input-event, player and wind interfaces, so managers,
/// collision checkers and wind volumes can call into it directly; the state machine base class runs
/// the ActionState methods below.
/// </summary>
public class PlayerControllerDemo : MonsterLove.StateMachine.StateMachineBehaviour, ILevelItem, IPhysicsEventHandler, IPlayerController, IInputEventHandler, IBlowable
{
    /// <summary>
    /// State set registered in Awake. Each value's name matches the prefix of its handler methods,
    /// for example slideTurn_Enter and slideTurn_Update.
    /// </summary>
    public enum ActionState
    {
        invalid,
        stand,
        run,
        slide,
        slideTurn,
        accRun,
        preJump,
        jump,
        attack,
        roll,
        land,
        boost,
        passiveAir,
        passiveAirWithWind,
    }
    /// <summary>
    /// When true, InterpolatePos returns at once, so no state moves the transform or clamps
    /// velocity.
    /// </summary>
    public bool testing = false;
    /// <summary>
    /// With oldMethod, CheckInput polls UnityEngine.Input every frame. With newMethod, Start
    /// registers with InputMgr, input arrives through KeyDown and KeyUp, and the polling part of
    /// CheckInput is skipped.
    /// </summary>
    public enum InputMethod
    {
        oldMethod,
        newMethod
    }


    private static PlayerControllerDemo _instance;
    /// <summary>
    /// Looks the component up with FindObjectOfType on first access and caches it. While none
    /// exists it returns null and searches again on every access.
    /// </summary>
    public static PlayerControllerDemo Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<PlayerControllerDemo>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Filled in Start from the controller clip named "atk1". CheckAttack uses half of it as the
    /// hit window, so the window is zero if no such clip exists.
    /// </summary>
    float atkAnimationLength = 0;

	/// <summary>
	/// True from the start of a death or checkpoint reset until Reset runs. Trigger, collision and
	/// wind callbacks return early while it is set, so contacts made during the respawn move change
	/// nothing.
	/// </summary>
	bool resetting = false;
    /// <summary>
    /// When set, OnReset and the Gear trigger return immediately, so the player cannot die.
    /// </summary>
    public bool invisible = false;
	/// <summary>
	/// Normalized animation time saved by OnPause(true) and replayed by OnPause(false).
	/// </summary>
	float freezeTime = 0;
    float _speedInWind = 0;

    int deathCount = 0;

    /// <summary>
    /// Only the y component is read; jump_Enter assigns it to vel.y.
    /// </summary>
    public Vector2 initJumpSpeed;
    public Vector2 JumpAccel;
    public bool drawDebugInfo = false;

    bool hasNPC = false;
    public InputMethod inputMethod;

    bool leftButtonPressed = false;
    bool rightButtonPressed = false;
    bool actionButtonPressed = false;

    IInputEventHandler myInputEventHandler;

    PlayerCollisionChecker checkerForLand;
    PlayerCollisionChecker checkerForWall;

    /// <summary>
    /// Reports stand until Start sets inited, so callers that query the state before then never
    /// reach the state machine.
    /// </summary>
    public PlayerControllerDemo.ActionState currState
    {
        get
        {
            if (inited)
            {
                return (PlayerControllerDemo.ActionState)GetState();
            }
            return PlayerControllerDemo.ActionState.stand;
        }
    }
    public float intoWindAccelFactor = 1f;
    public float closingToWindDumpTime = 1f;

    /// <summary>
    /// Wind volumes the player is inside, in order of entry. Only the last entry drives
    /// passiveAirWithWind, and a non-empty stack also sends land_Enter back into wind.
    /// </summary>
    List<IBlowee> bloweeStack = new List<IBlowee>();
    bool accelWind = false;
    float windWidth = 0;
    Vector2 windOffset;
    Vector2 closingWindVel = Vector2.zero;
    Vector2 closingWindAccel = Vector2.zero;
    bool turnDirection = false;
    bool closingToWind = false;

    Vector2 vel;
    Vector2 accel;
    string guid;

    Quaternion perpQuat = Quaternion.Euler(0f, 0f, 90f);
    Vector2 worldRight = new Vector2(1f, 0f);

    public Vector2 Vel { get { return vel; } }
    public Vector2 Accel { get { return accel; } }

    /// <summary>
    /// Entering any wind volume zeroes accel and forces passiveAirWithWind from every state. Add
    /// does not check for duplicates, so a volume entered twice is listed twice, and each
    /// _OnWindExit call removes one occurrence.
    /// </summary>
    public void _OnWindEnter(IBlowee localWind)
    {
        if(resetting)
        {
            return;
        }
        bloweeStack.Add(localWind);
        
        accel = Vector2.zero;
        ChangeState(PlayerControllerDemo.ActionState.passiveAirWithWind);
    }

    /// <summary>
    /// Does not change state; once the stack is empty, passiveAirWithWind_Update switches to
    /// passiveAir on its next frame.
    /// </summary>
    public void _OnWindExit(IBlowee localWind)
    {
        if (resetting)
        {
            return;
        }
        if (bloweeStack.Contains(localWind))
        {
            bloweeStack.Remove(localWind);
        }
    }

    /// <summary>
    /// Bounds come from the CircleCollider2D on the same GameObject.
    /// </summary>
    public Bounds GetBounds()
    {
        return base.GetComponent<CircleCollider2D>().bounds;
    }

    /// <summary>
    /// Entry point for newMethod input. Presses are dropped while the game is paused, and KeyUp
    /// drops releases too, so a key released during a pause leaves inputDir and the button flags as
    /// they were.
    /// </summary>
    public void KeyDown(KeyCode key)
    {
        if (GameLogicMgr.instance.IsPause())
        {
            return;
        }
        CheckInputDown(key);
    }

    public void KeyUp(KeyCode key)
    {
        if (GameLogicMgr.instance.IsPause())
        {
            return;
        }
        CheckInputUp(key);
    }

    /// <summary>
    /// This initial value is replaced by atkAnimationLength / 2 every time CheckAttack starts an
    /// attack.
    /// </summary>
    float attackWindowTime = 0.13333334f;
    /// <summary>
    /// Run acceleration. Its x is also the air-steering and wind-steering strength and the rate the
    /// lantern prediction uses for speeding up.
    /// </summary>
    public Vector2 stand2RunAccel;
    /// <summary>
    /// Slide and slide-turn deceleration. Its x is applied with a sign chosen from the direction of
    /// motion, and it is scaled by jumpDampingFactor for braking in the air.
    /// </summary>
    public Vector2 Run2StandAccel;
    /// <summary>
    /// ApplyGravity uses only y; passiveAirWithWind adds the whole vector to its acceleration.
    /// </summary>
    public Vector2 gravity;
    public float jumpDampingFactor;
    public float maxRunSpeed;
    /// <summary>
    /// maxYVel and minYVel bound vel.y in InterpolatePos, except in wind, where the top LocalWind's
    /// limits apply.
    /// </summary>
    public float maxYVel;
    public float minYVel;
    /// <summary>
    /// Once vel.y falls below this value while a Fly-tagged animation plays, jump_Update and
    /// passiveAir_Update switch to the roll animation.
    /// </summary>
    public float rollYAxisLimit;
    public float attackFireDelay;
    
    /// <summary>
    /// Moved by CalculateAttackLantern and Impulse to the predicted positions on an attack
    /// trajectory.
    /// </summary>
    public Transform controlPointTrans;
    public Animator atkAnimator;
    public Transform rotateRootTrans;

    Transform myTrans;
    Animator animator;

    // Use this for initialization
    private void Awake()
    {
        // Initialize runs in Awake so the ActionState states exist before Start's ChangeState and
        // before any early callback.
        myTrans = transform;
        animator = GetComponent<Animator>();

        this.Initialize<PlayerControllerDemo.ActionState>();
    }
    // Use this for initialization
    void Start()
    {
        // inputDir is still zero here, so stand_Enter stays in stand instead of redirecting to
        // run.
        ChangeState(PlayerControllerDemo.ActionState.stand);
        direction = 1;

        // Only newMethod receives KeyDown/KeyUp; oldMethod relies on the polling in CheckInput.
        if (inputMethod == InputMethod.newMethod)
        {
            InputMgr.instance.RegisterInputEventHandler(this);
        }
        
        // Token that Impulse captures. Death and checkpoint resets replace it, so a tween
        // scheduled before that does nothing when it completes.
        guid = System.Guid.NewGuid().ToString();

        // Child checkers are matched by GameObject name: one containing "wall" becomes
        // checkerForWall, otherwise one containing "land" becomes checkerForLand, and the last
        // match wins. Every checker registers this handler, matched or not.
        PlayerCollisionChecker[] checkers = myTrans.GetComponentsInChildren<PlayerCollisionChecker>();

        foreach(PlayerCollisionChecker checker in checkers)
        {
            if(checker.gameObject.name.Contains("wall"))
            {
                checkerForWall = checker;
            }
            else if(checker.gameObject.name.Contains("land"))
            {
                checkerForLand = checker;
            }
            

            checker.RegisterHandler(this);
        }

        // From here on currState asks the state machine instead of returning stand.
        inited = true;

        RuntimeAnimatorController con = animator.runtimeAnimatorController;
        // Reads the length of the clip named "atk1"; if several clips share that name, the last
        // one wins.
        for(int i=0; i<con.animationClips.Length; ++i)
        {
            if(con.animationClips[i].name == "atk1")
            {
                atkAnimationLength = con.animationClips[i].length;
            }
            
        }
    }

    float attackWindowTimer = 0f;
    bool isAttack = false;
    bool realAttack = false;
    string currAtkAnimeName;
    bool currIsLanternKey = false;
    ContactPoint2D currWallContactPoint;

    /// <summary>
    /// Appends a new line holding str to the static pDocument string.
    /// </summary>
    static void log(string str)
    {
        pDocument += "\n" + str;
    }
    

    /// <summary>
    /// Puts the sign of localScale.x back in line with direction. Example: direction -1 and scale.x
    /// 1 give a product of -1, so the scale becomes (-1, 1).
    /// </summary>
    public void FixSide()
    {
        if (direction * myTrans.localScale.x < 0)
        {
            myTrans.localScale = new Vector2(direction, 1f);
        }
    }

    /// <summary>
    /// Only x is used: -1 for left, 1 for right, 0 for none. The most recent press wins.
    /// </summary>
    Vector2 inputDir = Vector2.zero;
    
    public float speedInWind;

    /// <summary>
    /// Set during death and checkpoint resets; both callback handlers and the polled path in
    /// CheckInput ignore keys until Reset clears it.
    /// </summary>
    bool blockInput = false;

    /// <summary>
    /// R and T are checked on their own and never interfere with the A/D/J chain below. In
    /// newMethod, J only sets actionButtonPressed, which the jump, land and attack code later read
    /// and clear.
    /// </summary>
    void CheckInputDown(KeyCode key)
    {
        if (blockInput)
        {
            return;
        }

        bool turn = false;
        if (key == KeyCode.R)
        {
            GameLogicMgr.instance.Reset();
        }
        if (key == KeyCode.T)
        {
            deathCount = 0;
            GameLogicMgr.instance.ClearLevelTimeText();
        }

        if (key == KeyCode.A)
        {
            leftButtonPressed = true;

            inputDir.x = -1;

            // OnDirectionChanged runs only on a real reversal and receives the new sign, so the
            // sprite flip and accel.x already point the new way before direction is stored.
            if (direction > 0)
            {
                OnDirectionChanged(-1);
                turn = true;
            }
            direction = -1;
            // Reversing while running or in accRun goes to slideTurn with "directPlay"; because
            // that userData is not null, slideTurn_Enter plays SlideTurn at once instead of
            // setting a trigger.
            if(currState == ActionState.run || currState == ActionState.accRun)
            {
                if(turn)
                {
                    ChangeState(PlayerControllerDemo.ActionState.slideTurn, "directPlay");
                }
                
            }
            // A slide turns into a slide turn only if the player is still fast. Example: with
            // maxRunSpeed 600, vel.x 400 exceeds 300 and turns, while 200 keeps sliding. After the
            // run branch above the state is slideTurn, so this check cannot fire in the same call.
            if (turn && currState == ActionState.slide && Mathf.Abs(vel.x) > maxRunSpeed * 0.5f)
            {
                ChangeState(PlayerControllerDemo.ActionState.slideTurn);
            }

        }
        else if (key == KeyCode.D)
        {
            rightButtonPressed = true;

            inputDir.x = 1;

            if (direction < 0)
            {
                OnDirectionChanged(1);
                turn = true;
            }
            direction = 1;

            if (currState == ActionState.run || currState == ActionState.accRun)
            {
                if (turn)
                {
                    ChangeState(PlayerControllerDemo.ActionState.slideTurn, "directPlay");
                }
            }
            if (turn && currState == ActionState.slide && Mathf.Abs(vel.x) > maxRunSpeed * 0.5f)
            {
                ChangeState(PlayerControllerDemo.ActionState.slideTurn);
            }


        }
        else if (key == KeyCode.J)
        {
            actionButtonPressed = true;
        }
    }

    /// <summary>
    /// A release clears inputDir only if inputDir still points that way. Example: press A, press D
    /// (inputDir = 1), release A, and inputDir stays 1.
    /// </summary>
    void CheckInputUp(KeyCode key)
    {
        if (blockInput)
        {
            return;
        }

        if (key == KeyCode.A)
        {
            leftButtonPressed = false;
        }
        else if (key == KeyCode.D)
        {
            rightButtonPressed = false;
        }

        if (key == KeyCode.A && inputDir.x == -1)
        {
            inputDir.x = 0;

        }
        else if (key == KeyCode.D && inputDir.x == 1)
        {
            inputDir.x = 0;

        }
        if (key == KeyCode.J)
        {
            actionButtonPressed = false;
        }
        
    }

    /// <summary>
    /// T is polled whatever the input method is, so it works in both modes. Everything after the
    /// method check runs only for oldMethod.
    /// </summary>
    void CheckInput()
    {
        
        if(Input.GetKeyDown(KeyCode.T))
        {
            deathCount = 0;
            GameLogicMgr.instance.ClearLevelTimeText();
        }

        if (inputMethod == InputMethod.newMethod)
        {
            return;
        }

        if (blockInput)
        {
            return;
        }

        bool turn = false;
        if (Input.GetKeyDown(KeyCode.A))
        {
            
            
            inputDir.x = -1;

            if(direction>0)
            {
                OnDirectionChanged(-1);
                turn = true;
            }

            direction = -1;

            // In the polled path only run, and not accRun or slide, turns into slideTurn on
            // reversal. Whole Run2StandAccel is assigned first, and then slideTurn_Update sets
            // accel.x from the sign of vel.x.
            switch(currState)
            {
                case ActionState.run:
                    {
                        if(turn)
                        {
                            accel = Run2StandAccel;

                            Debug.Log("a vel: " + vel);
                            Debug.Log("accel: " + accel);

                            ChangeState(PlayerControllerDemo.ActionState.slideTurn);
                        }
                        
                    }
                    break;
            }
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            
            
            inputDir.x = 1;

            if (direction < 0)
            {
                OnDirectionChanged(1);
                turn = true;
            }
            direction = 1;

            if (currState == ActionState.run)
            {
                if(turn)
                {
                    accel = Run2StandAccel;
                    Debug.Log("d vel: " + vel);
                    Debug.Log("accel: " + accel);
                    ChangeState(PlayerControllerDemo.ActionState.slideTurn);
                }
            }
        }

        // At most one release is handled per frame: the D release is checked only if the A
        // condition failed.
        if (Input.GetKeyUp(KeyCode.A) && inputDir.x == -1)
        {
            inputDir.x = 0;

        }
        else if (Input.GetKeyUp(KeyCode.D) && inputDir.x == 1)
        {
            inputDir.x = 0;

        }
    }

    /// <summary>
    /// With no attackable in range, plain gravity applies. Otherwise the nearest attackable may
    /// scale it; for example gravity.y -2000, gravityFactor 0.5 and dt 0.02 change vel.y by -20 in
    /// one frame.
    /// </summary>
    void ApplyGravity(float dt)
    {
        if (currAttackableList.Count == 0)
        {
            vel.y += gravity.y * dt;
        }
        else
        {
            Attackable futureAttackable = GetNearestAttackable();
            if (futureAttackable.AffectGravity())
            {
                vel.y += gravity.y * futureAttackable.gravityFactor * dt;
            }
            else
            {
                vel.y += gravity.y * dt;
            }
        }
    }

    Vector2 tempVec2;

    
    float tempT1 = 0;
    float tempT2 = 0;
    /// <summary>
    /// Shared integration step called by most Update methods. It clamps vel, adds accel * dt,
    /// clamps the vertical speed, removes velocity into walls and floors, and writes the new
    /// position.
    /// </summary>
    void InterpolatePos(float dt)
    {
        if(testing)
        {
            return;
        }
        tempVec2 = myTrans.position;
        // The horizontal clamp runs before accel is added, so vel.x can pass maxRunSpeed by accel
        // * dt for one frame. Example: 600 + 1200 * 0.02 = 624, clamped back to 600 on the next
        // call. Reaching the limit also moves accRun on to run.
        if (vel.x > maxRunSpeed)
        {
            if(currState == ActionState.accRun)
            {
                ChangeState(PlayerControllerDemo.ActionState.run);
            }
            vel.x = maxRunSpeed;
        }
        else if (vel.x < -maxRunSpeed)
        {
            if (currState == ActionState.accRun)
            {
                ChangeState(PlayerControllerDemo.ActionState.run);
            }
            vel.x = -maxRunSpeed;
        }

        vel += accel * dt;

        // In wind, only a top entry that is a LocalWind bounds vel.y; with any other blowee on
        // top, vel.y is left unclamped.
        if (currState == ActionState.passiveAirWithWind)
        {
            if(bloweeStack.Count>0)
            {
                IBlowee blowee = bloweeStack[bloweeStack.Count - 1];
                LocalWind wind = blowee as LocalWind;
                if(wind != null)
                {
                    vel.y = Mathf.Clamp(vel.y, wind.minHeroYSpeed, wind.maxHeroYSpeed);
                }
            }
           
        }
        else
        {
            vel.y = Mathf.Clamp(vel.y, minYVel, maxYVel);
        }
        // Velocity is removed only if it points into the contact (dot < 0); a zero vel normalizes
        // to zero, so the dot is 0 and nothing happens.
        if(isCollideWithWall)
        {
            Vector2 normal = currContactNormal;
            float dot = Vector2.Dot(vel.normalized, normal);
            if (dot < 0)
            {
                // A normal within 35 degrees of horizontal stops x, and one pointing mostly down
                // stops y. Examples: normal (-1, 0) gives 180 degrees, so vel.x becomes 0; normal
                // (0, -1) gives -90 degrees, so vel.y becomes 0.
                float zAngle = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;

                if ((zAngle > -35f && zAngle < 35f) || (zAngle > 145f && zAngle < 215f) || (zAngle < -145f && zAngle > -215f))
                {
                    vel.x = 0;
                }
                if (zAngle < -55f && zAngle > -125f)
                {
                    vel.y = 0;
                }
            }
        }
        // On the ground, downward speed is discarded, and the position below only moves in y when
        // the player is airborne or rising.
        if (hasLand)
        {
            if (vel.y < 0)
            {
               
                vel.y = 0;
            }
        }

        

        animator.SetFloat("speedX", Mathf.Abs(vel.x));

        tempVec2.x += vel.x * dt;
        if (!hasLand || vel.y >= 0)
        {
            tempVec2.y += vel.y * dt;
        }
		
		myTrans.position = tempVec2;

        // turnDirection, set by OnDirectionChanged, lasts until the next integration step.
        if (turnDirection)
        {
            turnDirection = false;
        }
    }

    Vector2 GetInputDir()
    {
        return inputDir;
    }

    /// <summary>
    /// +1 means facing right and -1 facing left. It is set by key presses, SetDirection and
    /// TurnRight, and read when choosing acceleration signs and smoke facing.
    /// </summary>
    int direction = 1;

    void Stand_KeyDown(KeyCode key)
    {

    }

    void Stand_KeyUp(KeyCode key)
    {

    }

    /// <summary>
    /// If a direction is already held, the state goes straight on to run and passes userData along.
    /// Otherwise motion is zeroed; "directPlay" plays StandRun at once, null sets the standRun
    /// trigger, and any other value does neither.
    /// </summary>
    void stand_Enter(object userData = null)
    {
        if (inputDir.x != 0)
        {
            ChangeState(ActionState.run, userData);
            return;
        }
        vel = Vector2.zero;
        accel = Vector2.zero;

        if (userData != null)
        {
            if(userData is string)
            {
                string userText = userData as string;
                if(userText == "directPlay")
                {
                    animator.Play("StandRun");
                }
            }
        }
        else
        {
            animator.SetTrigger("standRun");
        }

    }

    void stand_Exit(object userData = null)
    {
        animator.ResetTrigger("standRun");
    }

    /// <summary>
    /// Checks are ordered: input leads to run first, losing the ground leads to passiveAir next,
    /// and a jump only starts once the animator is actually in StandRun.
    /// </summary>
    void stand_Update()
    {
        float dt = TimeMgr.instance.deltaTime;
        CheckInput();
        if (inputDir.x > 0 || inputDir.x < 0)
        {
            ChangeState(ActionState.run);
            return;
        }

        AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);


        if(!hasLand)
        {
            ChangeState(PlayerControllerDemo.ActionState.passiveAir);
            return;
        }

        // A press made while the StandRun transition is still playing keeps actionButtonPressed
        // set, so the jump starts on a later frame once StandRun is current.
        if (actionButtonPressed && currentState.IsName("StandRun"))
        {
            ChangeState(ActionState.jump, "preJump");
            return;
        }
        

        InterpolatePos(dt);
    }

    void slide_Enter(object userData = null)
    {
        animator.SetTrigger("slide");
    }

    void slide_Exit(object userData = null)
    {
        animator.ResetTrigger("slide");
    }

    /// <summary>
    /// A pending jump press wins over everything else and is consumed here, so one press cannot
    /// trigger a second jump.
    /// </summary>
    void slide_Update()
    {
        CheckInput();
        if (actionButtonPressed)
        {
            accel.x = 0;
            actionButtonPressed = false;
            ChangeState(ActionState.jump);
            return;
        }

        bool transition = animator.IsInTransition(0);
        // Deceleration opposes the motion, and slideSign records which way it pushes: -1 when
        // moving right, +1 when moving left.
        if (vel.x > 0)
        {
            accel.x = Run2StandAccel.x;
            slideSign = -1;
        }
        else
        {
            accel.x = -Run2StandAccel.x;
            slideSign = 1;
        }

        if (vel.x == 0)
        {
            ChangeState(ActionState.stand);
            return;
        }

        InterpolatePos(TimeMgr.instance.deltaTime);
        // Outside an animator transition, the slide ends once vel.x reaches or crosses zero.
        // Example: with Run2StandAccel.x set to -1500, vel.x 30 and dt 0.02, vel.x becomes 0;
        // slideSign is -1, so the test vel.x <= 0 passes and the state becomes stand or run.
        if (!transition)
        {
            if (slideSign > 0)
            {

                if (vel.x >= 0)
                {
                    if (inputDir.x != 0)
                    {
                        ChangeState(ActionState.run);
                    }
                    else
                    {
                        ChangeState(ActionState.stand);
                    }
                    return;
                }
            }
            else
            {
                if (vel.x <= 0)
                {
                    if (inputDir.x != 0)
                    {
                        ChangeState(ActionState.run);
                    }
                    else
                    {
                        ChangeState(ActionState.stand);
                    }
                    return;
                }
            }
        }
        if (!hasLand)
        {
            ChangeState(ActionState.passiveAir);
        }
    }

    /// <summary>
    /// The whole stand2RunAccel vector is used, y included, with x mirrored when facing left.
    /// </summary>
    void accRun_Enter(object userData = null)
    {
        animator.Play("accRun");
        if(direction > 0)
        {
            accel = stand2RunAccel;
        }
        else
        {
            accel = stand2RunAccel;
            accel.x *= -1;
        }
        
    }

    /// <summary>
    /// When the accRun clip ends, control passes to run if a direction is still held, otherwise to
    /// stand.
    /// </summary>
    void AnimeEnd_accRun()
    {
        if(inputDir.x != 0)
        {
            ChangeState(ActionState.run);
        }
        else
        {
            ChangeState(ActionState.stand);
        }
    }

    /// <summary>
    /// No CheckInput call here; the state acts on inputDir and actionButtonPressed as they were
    /// last set. Releasing the direction goes to slide instead of stand.
    /// </summary>
    void accRun_Update()
    {
        if(!hasLand)
        {
            ChangeState(ActionState.passiveAir);
            return;
        }
        if (actionButtonPressed)
        {
            ChangeState(ActionState.jump, "preJump");
            return;
        }
        

        if (inputDir.x == 0)
        {
            ChangeState(ActionState.slide);
            return;
        }

        float dt = TimeMgr.instance.deltaTime;
        InterpolatePos(dt);

        PlayFootstepSound();
    }

#region slideTurn
    /// <summary>
    /// Any non-null userData plays SlideTurn directly; null fires the slideTurn trigger.
    /// </summary>
    void slideTurn_Enter(object userData = null)
    {
        if (userData != null)
        {
            animator.Play("SlideTurn");
        }
        else
        {
            animator.SetTrigger("slideTurn");
        }

        PlayTurnSmokeAnimation(1);
    }

    void slideTurn_Exit(object userData= null)
    {
        animator.ResetTrigger("slideTurn");
    }

    // anime callback
    void AnimeEnd_slideTurn()
    {
        if (inputDir.x != 0)
        {
            ChangeState(ActionState.accRun);
        }
        else
        {
            ChangeState(ActionState.stand);
        }
    }

    /// <summary>
    /// Uses the same deceleration rule as slide_Update, but exits only when vel.x is exactly zero
    /// or when the turn animation ends.
    /// </summary>
    void slideTurn_Update()
    {
        if(!hasLand)
        {
            ChangeState(ActionState.passiveAir);
            return;
        }


        CheckInput();

        if (vel.x > 0)
        {
            accel.x = Run2StandAccel.x;
            slideSign = -1;
        }
        else
        {
            accel.x = -Run2StandAccel.x;
            slideSign = 1;
        }

        if (vel.x == 0)
        {
            ChangeState(ActionState.stand);
            return;
        }

        float dt = TimeMgr.instance.deltaTime;
        InterpolatePos(dt);
    }
#endregion

    public GameObject GameObject { get { return gameObject; } }

    

    /// <summary>
    /// Direction of the slide deceleration, written by slide_Update and slideTurn_Update.
    /// </summary>
    int slideSign = 1;
    public Animator smokeAnimator;
    public Animator smokeTurnAnimator;
    public Transform smokeTargetTrans;
    public Transform smokeTurnTargetTrans;

    public Animator deathAnimator;
    public AnimationClip death2GhostClip;
    public Xft.XffectCache effectPool;
    Xft.XffectComponent currentEffect;

    /// <summary>
    /// Flips the sprite and points accel.x toward the new direction at run strength. A current
    /// slash effect is rescaled to match, and turnDirection is raised for one integration step.
    /// </summary>
    void OnDirectionChanged(int dir)
    {
        if (dir > 0)
        {
            myTrans.localScale = new Vector3(1, 1, 1);
            
            accel.x = stand2RunAccel.x;
        }
        else
        {
            myTrans.localScale = new Vector3(-1, 1, 1);
            
            accel.x = -stand2RunAccel.x;
        }
        

        if(currentEffect != null)
        {
            currentEffect.transform.localScale = currentEffect.transform.lossyScale.x > 0 ? new Vector2(1,1) : new Vector2(-1,1);
            currentEffect.SetScale(myTrans.localScale, "slash_distortion");
        }

        turnDirection = true;
    }
    /// <summary>
    /// Footstep timer, accumulated by PlayFootstepSound and zeroed on entering and leaving run.
    /// </summary>
    float audioTimer = 0;
    void ResetFootstepSound()
    {
        audioTimer = 0;
    }
    /// <summary>
    /// Plays one footstep after more than 0.27 s has accumulated and then restarts from 0, dropping
    /// any remainder. Example: with dt 0.1 the timer reads 0.1, 0.2, 0.3, so the sound plays on the
    /// third frame.
    /// </summary>
    void PlayFootstepSound()
    {
        audioTimer += TimeMgr.instance.deltaTime;
        if (audioTimer > 0.27f)
        {
            audioTimer = 0;
            SoundMgr.Instance.PlaySfx("FootStep", 1.0f);
        }
    }

    public void SetRespawnPoint(Vector2 point)
    {
        respawnPoint = point;
    }

    /// <summary>
    /// A value of Vector2.zero means unset: both reset paths log an error instead of moving the
    /// player.
    /// </summary>
    Vector2 respawnPoint;

    /// <summary>
    /// Sets run acceleration from direction the same way accRun_Enter does, and starts StandRun in
    /// the same way as stand_Enter.
    /// </summary>
    void run_Enter(object userData = null)
    {
        if(direction > 0)
        {
            accel = stand2RunAccel;
        }
        else
        {
            accel = stand2RunAccel;
            accel.x *= -1;
        }
        
        
        if(userData != null)
        {
            if(userData is string)
            {
                string userText = userData as string;
                if(userText == "directPlay")
                {
                    animator.Play("StandRun");
                }
            }
        }
        else
        {
            animator.SetTrigger("standRun");
        }

        ResetFootstepSound();
    }

    void run_Exit(object userData = null)
    {
        ResetFootstepSound();
        animator.ResetTrigger("standRun");
        
    }

    /// <summary>
    /// Runs the checks in order: input, overspeed, release, jump, then falling. A jump press
    /// therefore wins over walking off an edge in the same frame.
    /// </summary>
    void run_Update()
    {
        float dt = TimeMgr.instance.deltaTime;

        CheckInput();

        // Above maxRunSpeed the player stops accelerating and coasts; InterpolatePos clamps the
        // excess.
        if (Mathf.Abs(vel.x) > maxRunSpeed)
        {
            accel.x = 0;
        }

        // Releasing the direction while still moving starts a slide with whole Run2StandAccel;
        // when already still, the player goes to stand.
        if (inputDir.x == 0)
        {
            if (vel.x != 0)
            {
                accel = Run2StandAccel;
                ChangeState(ActionState.slide);
            }
            else
            {
                ChangeState(ActionState.stand);
            }
            return;
        }
        else
        {

            bool downJump;
            // newMethod reads the stored button flag, while oldMethod only sees a J press that
            // lands in this exact frame.
            if(inputMethod == InputMethod.newMethod)
            {
                downJump = actionButtonPressed;
            }
            else
            {
                downJump = Input.GetKeyDown(KeyCode.J);
            }

            if (downJump)
            {
                ChangeState(ActionState.jump, "preJump");
                return;
            }
        }

        if (!hasLand)
        {
            ChangeState(ActionState.passiveAir);
            return;
        }

        InterpolatePos(dt);
        PlayFootstepSound();
    }

    /// <summary>
    /// Reparents the smoke to the player's parent so it stays where it spawned while the player
    /// moves on.
    /// </summary>
    void PlayLandSmokeAnimation(float speed)
    {
        smokeAnimator.transform.parent = myTrans.parent;
        smokeAnimator.transform.position = smokeTargetTrans.position;
        smokeAnimator.speed = speed;
        smokeAnimator.Play("smoke");
    }

    /// <summary>
    /// Each call alternates between the "smoke" and "smoke1" states, starting with "smoke" when
    /// neither is current. The smoke faces opposite to direction.
    /// </summary>
    void PlayTurnSmokeAnimation(float speed)
    {
        smokeTurnAnimator.transform.parent = myTrans.parent;
        smokeTurnAnimator.transform.position = smokeTurnTargetTrans.position;
        smokeTurnAnimator.transform.localScale = new Vector2(-direction, 1);
        smokeTurnAnimator.speed = speed;
        if(smokeTurnAnimator.GetCurrentAnimatorStateInfo(0).IsName("smoke"))
        {
            smokeTurnAnimator.Play("smoke1");
        }
        else if(smokeTurnAnimator.GetCurrentAnimatorStateInfo(0).IsName("smoke1"))
        {
            smokeTurnAnimator.Play("smoke");
        }
        else
        {
            smokeTurnAnimator.Play("smoke");
        }
    }

    /// <summary>
    /// Consumes the jump press and plays the jump sound and smoke.
    /// </summary>
    void preJump_Enter(object userData = null)
    {
        animator.SetTrigger("jump");
        PlayLandSmokeAnimation(2);
        actionButtonPressed = false;
        SoundMgr.Instance.PlaySfx("PawnJump", 0.7f);
    }

    /// <summary>
    /// Keeps moving with the current velocity until the preJump clip ends and AnimeEnd_preJump
    /// switches to jump.
    /// </summary>
    void preJump_Update()
    {
        CheckInput();
        InterpolatePos(TimeMgr.instance.deltaTime);

    }
    void AnimeEnd_preJump()
    {
        ChangeState(ActionState.jump);
    }

    /// <summary>
    /// "preJump" plays the preJump clip directly, any other string leaves the animator alone, and
    /// non-string data, null included, fires the jump trigger. The launch itself is the same
    /// whether or not wind is present.
    /// </summary>
    void jump_Enter(object userData)
    {
        
        if (userData is string)
        {
            string userText = userData as string;
            if (userText == "preJump")
            {
                animator.Play("preJump");
            }
        }
        else
        {
            animator.SetTrigger("jump");
        }
        
        PlayLandSmokeAnimation(2);
        actionButtonPressed = false;
        SoundMgr.Instance.PlaySfx("PawnJump", 0.7f);

        if (bloweeStack.Count > 0)
        {
            vel.y = initJumpSpeed.y;
            
            accel = JumpAccel;
        }
        else
        {
            vel.y = initJumpSpeed.y;
            accel = JumpAccel;
        }
        jumpAccelTimer = 0;
        isFall = false;
    }

    void jump_Exit(object userData = null)
    {
        animator.ResetTrigger("jump");
    }



    /// <summary>
    /// Returns a DOTween sequence that waits _t seconds and then sets vel.y and accel, in wind
    /// replacing accel with (0.001, 0.001). It acts only if guid is unchanged, so a death or reset
    /// in the meantime turns the callback into a no-op. Playing "AfterHit" also clears any pending
    /// attack trigger.
    /// </summary>
    DG.Tweening.Tween Impulse(Vector2 _accel, Vector2 _vel, float _t, string animationName = null)
    {
        string oldGUID = guid;
        Tween tween = DOTween.Sequence().AppendInterval(_t).OnComplete(
                () =>
                {
                    if (guid == oldGUID)
                    {
                        vel.y = _vel.y;
                        accel = _accel;
                        if (bloweeStack.Count > 0)
                        {
                            accel = Vector2.one * 0.001f;
                        }

                        controlPointTrans.position = myTrans.position;
                        tempT1 = Time.time;

                        if (animationName != null)
                        {
                            animator.Play(animationName);
                            if (animationName == "AfterHit")
                            {
                                animator.ResetTrigger("attack");
                            }
                        }
                    }


                });

        return tween;

    }

    /// <summary>
    /// Displacement under constant acceleration, v0·t + ½·a·t². Example: v0 100, a -2000 and t 0.1
    /// give 10 - 10 = 0.
    /// </summary>
    float _length(float v0, float a, float t)
    {
        return v0 * t + 0.5f * a * Mathf.Pow(t, 2);
    }

    /// <summary>
    /// For each next target of the attackable being hit, predicts where the player will be once the
    /// hit lands, computes a vertical launch speed that reaches the target and schedules that
    /// launch with Impulse. Returns false if the attackable is unavailable or refuses the action;
    /// otherwise returns true once at least one target has been processed.
    /// </summary>
    bool CalculateAttackLantern(Attackable currAttackable)
    {
        Attackable[] futureAttackableArray = currAttackable.Next();


        if (!currAttackable.Available()) return false;

        bool attack = false;
        foreach (Attackable futureAttackable in futureAttackableArray)
        {
            if (futureAttackable != null)
            {
                Vector2 futurePos = futureAttackable.transform.position;
                Vector2 currPos = myTrans.position;
                Vector2 controlPoint = Vector2.zero;

                

                var duration = currAttackable.GetFutureTime(futureAttackable);  // 三段运动的总的时间
                var g = gravity.y * currAttackable.gravityFactor;

                float futureTime = 0;



                var t1 = 0f;
                var t2 = 0f;
                var t3 = 0f;
                // t1 is the time needed to reach max run speed, capped at duration. Example:
                // maxRunSpeed 600, vel.x 200 and stand2RunAccel.x 2000 give t1 = 0.2.
                if (Mathf.Abs(vel.x) < Mathf.Abs(maxRunSpeed))
                {
                    t1 = (Mathf.Abs(maxRunSpeed) - Mathf.Abs(vel.x)) / stand2RunAccel.x;
                    if (t1 > duration)
                    {
                        t1 = duration;
                    }
                }
                else
                {
                    t1 = duration;
                }




                float timeFactor = 0;


                // x1 covers only the first t1 seconds at the current accel.x. In both branches
                // futureTime ends up equal to duration: t1 + (duration - t1), or duration + 0.
                float x1;
                if (t1 < duration)
                {
                    x1 = _length(vel.x, accel.x, t1);

                    timeFactor = duration - t1;
                }
                else
                {
                    x1 = _length(vel.x, accel.x, duration);
                }

                futureTime = t1 + timeFactor;

                controlPoint.x = currPos.x + x1 + t3;


                controlPoint.y = 0;
                // When rising, t4 is the time to the apex (g is negative). If the apex comes after
                // futureTime, only the rise counts; otherwise rise and fall are added. Example:
                // vel.y 400, g -2000, futureTime 0.5 give t4 0.2, y1 = 40 and y2 = -90, for a net
                // of -50.
                if (vel.y > 0)
                {
                    var t4 = -vel.y / g;
                    if (t4 > futureTime)
                    {
                        t4 = futureTime;
                        var y1 = _length(vel.y, g, t4);
                        controlPoint.y = currPos.y + y1;
                    }
                    else
                    {
                        var y1 = _length(vel.y, g, t4);
                        var y2 = _length(0, g, futureTime - t4);

                        controlPoint.y = currPos.y + y1 + y2;
                    }
                }
                else
                {
                    controlPoint.y = currPos.y + _length(vel.y, g, futureTime);
                }

                controlPointTrans.position = controlPoint;

                Vector2 differenceVec2 = futurePos - controlPoint;

                // If the target lies behind the facing direction as seen from the control point,
                // it is mirrored about the current attackable. Example: attackable x 100 and
                // target x 40 give an offset of -60, so the target moves to 160.
                if (direction * differenceVec2.x < 0)
                {
                    Vector2 attackablePos = currAttackable.transform.position;
                    Vector2 offsetVec2 = futurePos - attackablePos;
                    futurePos.x = attackablePos.x - offsetVec2.x;

                    differenceVec2 = futurePos - controlPoint;
                }


                // Horizontal time to reach the target: time spent speeding up to max (at least 0),
                // plus the rest of the distance covered at max speed, also at least 0.
                var tAccA = (maxRunSpeed - Mathf.Abs(vel.x)) / stand2RunAccel.x;
                if (tAccA < 0)
                {
                    tAccA = 0;
                }
                var xAccA = _length(vel.x, stand2RunAccel.x, tAccA);


                var xConstSpeed = Mathf.Abs(differenceVec2.x) - xAccA;
                var tConstSpeed = xConstSpeed / maxRunSpeed;
                if (tConstSpeed < 0)
                {
                    tConstSpeed = 0;
                }

                var tXAxis = tAccA + tConstSpeed;

                // tBerthPoint = sqrt(2|dy| / (3·-g)). Example: dy 300 and g -2000 give sqrt(0.1) ≈
                // 0.316 s, and riseSpeed = sqrt(2·2000·300) ≈ 1095.
                var absYDifferenceVec = Mathf.Abs(differenceVec2.y);
                var tBerthPoint = Mathf.Abs(Mathf.Sqrt(absYDifferenceVec * 2f / (3f * -g)));
                var tYAxis = Mathf.Max(tXAxis, tBerthPoint);
                var riseSpeed = Mathf.Sqrt(Mathf.Abs(2 * g * differenceVec2.y));
                var initYSpeed = 0f;
                // If the horizontal leg is shorter, the launch uses riseSpeed. Otherwise v solves
                // |dy| = v·t + ½·g·t². Example: t 0.5 gives 300/0.5 + 2000·0.5·0.5 = 1100. Because
                // |dy| is used, the launch always aims upward.
                if (tBerthPoint > tXAxis)
                {
                    initYSpeed = riseSpeed;
                }
                else
                {
                    initYSpeed = Mathf.Abs(differenceVec2.y) / tYAxis - g * tYAxis * 0.5f;
                }

                var yEnd = _length(initYSpeed, g, tYAxis);

                // Moves the marker to the predicted end of the trajectory.
                controlPointTrans.position = new Vector2(controlPoint.x + xAccA + xConstSpeed, controlPoint.y + yEnd);

                Vector2 endAccel = stand2RunAccel;

                if (differenceVec2.x < 0)
                {
                    endAccel.x *= -1;
                }



                // Impulse receives zero acceleration, so after the hit the state's own steering
                // and gravity take over again.
                endAccel = Vector2.zero;
                attack = true;

                // Once the target accepts, the hit animation, reaction and sound are all delayed
                // by duration so they line up with the scheduled impulse. Fixed-speed targets
                // launch at overrideVelY with no animation change; the others use the computed
                // speed and play AfterHit.
                if (!currAttackable.Action(futureAttackable)) return false;
                currAttackable.PlayAnimationAfterTime("lanternHit", duration);
                currAttackable.React(vel, duration);
                SoundMgr.Instance.PlaySfx("HitPaperLantern", 0.8f, false, duration);
                if (currAttackable.IsFixYSpeed(futureAttackable))
                {
                    Tween tween = Impulse(endAccel, new Vector2(0, currAttackable.overrideVelY), duration);
                    currAttackable.SetJumpTween(tween);
                }
                else
                {
                    Tween tween = Impulse(endAccel, new Vector2(0, initYSpeed), duration, "AfterHit");
                    currAttackable.SetJumpTween(tween);
                }

                
            }
        }

        return attack;

    }

    float intoWindTime = 0;
    float intoWindTimer = 0;

    /// <summary>
    /// Linear scan by distance to the player. On a tie the earlier entry wins, and an empty list
    /// gives null.
    /// </summary>
    Attackable GetNearestAttackable()
    {
        if (currAttackableList.Count==0)
        {
            return null;
        }
        float minDist = float.MaxValue;
        int idx = 0;
        for (int i = 0; i < currAttackableList.Count; i++)
        {
            float futureDist = Vector2.Distance(currAttackableList[i].transform.position, myTrans.position);

            if (futureDist < minDist)
            {
                minDist = futureDist;
                idx = i;
            }
        }
        return currAttackableList[idx];

    }

    /// <summary>
    /// Hits are possible only while airborne and inside at least one attackable trigger.
    /// </summary>
    bool checkAttackLantern()
    {
        if(isInLantern && !hasLand)
        {
            Attackable nearestAttackable = GetNearestAttackable();

            bool attackable = CalculateAttackLantern(nearestAttackable);

            
            return attackable;
        }


        return false;
    }

    void PlayAttackAnime()
    {
        
    }

    /// <summary>
    /// Depends only on the animator state name or tag; currAttackable is not consulted.
    /// </summary>
    bool CanPlayAttackAnime(AnimatorStateInfo currState, Attackable currAttackable)
    {
        return currState.IsName("Fly2fall") || currState.IsName("Fall") || currState.IsTag("Fly") || currState.IsTag("InWind");
    }

    /// <summary>
    /// An airborne press starts the swing, alternates the fire animation between atkFire1 and
    /// atkFire2, and opens a hit window of half the atk1 length. Example: a clip of 0.5 s gives
    /// 0.25 s, or 12 frames at dt 0.02.
    /// </summary>
    void CheckAttack()
    {
        if(hasLand)
        {
            return;
        }

        

        bool attackButtonPressed;
        if(inputMethod == InputMethod.newMethod)
        {
            attackButtonPressed = actionButtonPressed;
        }
        else
        {
            attackButtonPressed = Input.GetKeyDown(KeyCode.J);
        }

        AnimatorStateInfo currState = animator.GetCurrentAnimatorStateInfo(0);
        Attackable currAttackable = GetNearestAttackable();

        bool canPlayAnime = CanPlayAttackAnime(currState, currAttackable);

        if (attackButtonPressed && canPlayAnime)
        {
            int random = UnityEngine.Random.Range(1,2);
            animator.SetTrigger("attack");
            animator.SetInteger("atkIdx", random);
            if(atkAnimator.GetCurrentAnimatorStateInfo(0).IsName("atkFire1"))
            {
                atkAnimator.Play("atkFire2");
            }
            else
            {
                atkAnimator.Play("atkFire1");
            }
            
            Invoke("PlayAttackAnime", attackFireDelay);
            attackWindowTime = atkAnimationLength / 2;

            attackWindowTimer = 0;
            isAttack = true;
            isFall = false;
            realAttack = false;
            actionButtonPressed = false;
        }

        // Each frame inside the window tries a hit. The first success closes the window and marks
        // realAttack; the state changes to attack only if it is not already passiveAir.
        // _OnTriggerEnter also tries a hit while the window is open.
        if (isAttack)
        {

            attackWindowTimer += TimeMgr.instance.deltaTime;

            if (attackWindowTimer < attackWindowTime)
            {
                bool attackable = checkAttackLantern();

                if (attackable)
                {
                    isAttack = false;
                    attackWindowTimer = 0;

                    realAttack = true;
                    if ((ActionState)GetState() != ActionState.passiveAir)
                    {
                        ChangeState(ActionState.attack);
                    }

                }
            }
            else
            {
                isAttack = false;
                attackWindowTimer = 0;

                
            }
        }
    }

    /// <summary>
    /// Closes the hit window, restores normal animator speed, and fades out the current slash
    /// effect before parenting it back to the pool.
    /// </summary>
    public void EndCheckAttack()
    {
        isAttack = false;
        attackWindowTimer = 0;
        animator.speed = 1;
        if(currentEffect != null)
        {
            currentEffect.StopSmoothly(0.5f);
            currentEffect.transform.parent = effectPool.transform;
        }
    }

    /// <summary>
    /// Only when falling and airborne. The ray starts at tempVec2, and the first Land-tagged hit in
    /// the returned array is used. If newPos would sink below that collider's top, vel.y is set so
    /// one step from oldPos lands on the top, then 1 is subtracted. Example: top 100, oldPos.y 110,
    /// dt 0.02 give -500, then -501.
    /// </summary>
    bool TestCollideWithLand(Vector2 oldPos, Vector2 newPos)
    {
        if(!hasLand && vel.y < 0)
        {
            RaycastHit2D[] hitAlls = Physics2D.RaycastAll(tempVec2, -Vector2.up);
            Bounds bounds = new Bounds();
            bool haveLand = false;
            for(int i=0; i<hitAlls.Length; ++i)
            {
                if(hitAlls[i].collider.CompareTag("Land"))
                {
                    haveLand = true;
                    bounds = hitAlls[i].collider.bounds;
                    break;
                }
            }
            if(haveLand)
            {
                if(newPos.y < bounds.center.y + bounds.extents.y)
                {
                    vel.y = (bounds.center.y + bounds.extents.y - oldPos.y) / TimeMgr.instance.deltaTime;
                    vel.y -= 1;
                    accel.y = 0;
                    return true;
                }
            }
        }

        return false;
    }

    float jumpAccelTimer = 0;

    /// <summary>
    /// With a direction held, the player accelerates toward it. With none, the player stops dead if
    /// the next step would reach or cross zero; otherwise x is braked with Run2StandAccel.x scaled
    /// by jumpDampingFactor. Example: vel.x 10, accel.x -600 and dt 0.02 give 10 · (10 - 12) &lt;
    /// 0, so the player stops.
    /// </summary>
    void DampingVel(float dt)
    {
        if (inputDir.x != 0)
        {
            accel.x = inputDir.x * stand2RunAccel.x;
        }
        else
        {
            if (vel.x * (vel.x + accel.x * dt) <= 0)
            {
                accel.x = 0;
                vel.x = 0;
            }
            else
            {
                accel.x = ((vel.x > 0 ? 1 : -1) * Run2StandAccel.x * jumpDampingFactor);
            }
        }
    }

    /// <summary>
    /// Order matters: attack and damping set accel, gravity changes vel, and then the position
    /// moves. The roll check runs after the move, so it sees this frame's vel.y.
    /// </summary>
    void jump_Update()
    {
        float dt = TimeMgr.instance.deltaTime;

        CheckInput();
        CheckAttack();

        DampingVel(dt);

        ApplyGravity(dt);


        InterpolatePos(dt);

        if (vel.y < rollYAxisLimit)
        {
            // 从上飞转下飞的结算
            if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Fly"))
            {
                isFall = true;
                ChangeState(ActionState.passiveAir, "roll");
                return;
            }
        }
    }

    #region attack

    /// <summary>
    /// Hands off to passiveAir at once with "keepAnime", so the attack animation keeps playing
    /// instead of being replaced by a fall or jump trigger.
    /// </summary>
    void attack_Enter(object userData = null)
    {
        ChangeState(ActionState.passiveAir, "keepAnime");
    }

    /// <summary>
    /// Air steering with no damping: accel.x follows the input alone.
    /// </summary>
    void attack_Update()
    {
        CheckInput();
        accel.x = inputDir.x * stand2RunAccel.x;

        float dt = TimeMgr.instance.deltaTime;

        ApplyGravity(dt);
        InterpolatePos(dt);
        
    }

    void attack_Exit(object userData = null)
    {
        
    }
    #endregion

    /// <summary>
    /// Falls with gravity, steers by input and can still start an attack.
    /// </summary>
    void roll_Enter(object userData = null)
    {
        animator.SetTrigger("roll");
    }

    void roll_Update()
    {
        
        CheckInput();
        CheckAttack();

        accel.x = inputDir.x * stand2RunAccel.x;

        float dt = TimeMgr.instance.deltaTime;

        ApplyGravity(dt);
        InterpolatePos(dt);
    }

    void roll_Exit(object userData = null)
    {
        animator.ResetTrigger("roll");
    }

    bool isFall = false;
    /// <summary>
    /// String userData other than "keepAnime" is used as a trigger name, for example "roll" from
    /// jump_Update. Without userData, the trigger is fall or jump according to the sign of vel.y.
    /// </summary>
    void passiveAir_Enter(object userData = null)
    {
        isFall = false;
        if (userData != null && userData.GetType() == typeof(string))
        {
            string key = (string)userData;
            if (key != "keepAnime")
            {
                animator.SetTrigger(key);
            }
            
            
        }
        else
        {
            if (vel.y <= 0)
            {
                animator.SetTrigger("fall");
            }
            else
            {
                animator.SetTrigger("jump");
            }
        }
    }

    void passiveAir_Exit(object userData = null)
    {
        animator.ResetTrigger("fall");
    }

    /// <summary>
    /// With an attackable in range and nonzero accel.x, the steering keeps its sign and is rescaled
    /// by the attackable's horizenalAccelFactor. Example: accel.x -800, stand2RunAccel.x 2000 and
    /// factor 0.3 give -600.
    /// </summary>
    void passiveAir_Update()
    {
        float dt = TimeMgr.instance.deltaTime;
        CheckInput();
        CheckAttack();

        DampingVel(dt);

        ApplyGravity(dt);

        if (accel.x != 0)
        {
            Attackable futureAttackable = GetNearestAttackable();
            if(futureAttackable != null)
            {
                accel.x = accel.x / Mathf.Abs(accel.x) * stand2RunAccel.x * futureAttackable.horizenalAccelFactor;
            }
            
        }
        

        InterpolatePos(dt);

        // 从上飞转下飞的结算
        if ( animator.GetCurrentAnimatorStateInfo(0).IsTag("Fly") && vel.y < rollYAxisLimit)
        {
            animator.SetTrigger("roll");
        }

        if (hasLand)
        {
            ChangeState(ActionState.land);
        }
    }

    

    /// <summary>
    /// Cleared when the wind stack empties and passiveAirWithWind hands back to passiveAir.
    /// </summary>
    float windTimer = 0;

    Vector2 initWindAccel;
    Vector2 initWindOffset;
    /// <summary>
    /// The exact-type check means only LocalDirectionalWind itself starts with gravity as its base
    /// acceleration, not types derived from it.
    /// </summary>
    void passiveAirWithWind_Enter(object userData = null)
    {
        isFall = false;
        animator.SetTrigger("inWind");

        hasLand = false;                // 如果从走变到风里那么还是在计量土地，因此需要关闭

        if (bloweeStack.Count > 0)
        {
            IBlowee blowee = bloweeStack[bloweeStack.Count - 1];
            Type t = blowee.GetType();
            if (t == typeof(LocalDirectionalWind))
            {
                initWindAccel = gravity;
            }
        }
    }

    /// <summary>
    /// With the stack empty the player drops to passiveAir with zero acceleration. Only a
    /// LocalDirectionalWind on top moves the player; with any other blowee type on top the position
    /// does not change in this state.
    /// </summary>
    void passiveAirWithWind_Update()
    {

        if (bloweeStack.Count == 0)
        {
            accel = Vector2.zero;
            windTimer = 0;
            ChangeState(ActionState.passiveAir);
            return;
        }


        CheckInput();
        CheckAttack();
        animator.SetFloat("speedY", vel.y);
        float dt = TimeMgr.instance.deltaTime;

        if (bloweeStack.Count > 0)
        {
            IBlowee blowee = bloweeStack[bloweeStack.Count - 1];
            Type t = blowee.GetType();
            if(t == typeof(LocalDirectionalWind))
            {
                
                
                Vector2 myPos = myTrans.position;
                if(inputDir.x < 0)
                {
                    initWindAccel = gravity + -stand2RunAccel;
                }
                else if(inputDir.x > 0)
                {
                    initWindAccel = gravity + stand2RunAccel;
                }
                else
                {
                    initWindAccel = gravity;
                }
                // Acceleration is gravity, plus the whole stand2RunAccel vector toward the held
                // direction, plus the wind direction scaled by power. Example: gravity (0, -2000),
                // right input (2000, 0) and dir (0, 1) at power 3000 give (2000, 1000).
                accel = initWindAccel + blowee.GetDir(this, myPos) * blowee.GetPower(this, myPos);

                InterpolatePos(dt);
            }

        }
        
        

        if (hasLand)
        {
            ChangeState(ActionState.land);
        }
    }

    void passiveAirWithWind_Exit( object userData = null)
    {
        animator.ResetTrigger("inWind");
    }

    /// <summary>
    /// Called by name through Invoke at the end of both respawn paths. It resumes the state machine
    /// and clears the contact, input-block and attackable state left by the death or reset; the
    /// state stays passiveAir as set earlier. Unity also calls a method named Reset when the
    /// component is reset in the editor.
    /// </summary>
    void Reset()
    {
        PauseStateMachine(false);
        deathAnimator.Play("ghost2Man");
        isCollideWithWall = false;
        resetting = false;
        hasLand = false;
        blockInput = false;
        isInLantern = false;
        currAttackableList.Clear();
        GetComponent<BoxCollider2D>().enabled = true;
    }

    /// <summary>
    /// Only newMethod keeps button flags; callers clear inputDir themselves.
    /// </summary>
    void ResetInput()
    {
        if(inputMethod == InputMethod.newMethod)
        {
            leftButtonPressed = false;
            rightButtonPressed = false;
            actionButtonPressed = false;
        }
    }

    /// <summary>
    /// Freezes control, forces passiveAir with zero motion, and replaces guid so pending impulses
    /// are dropped, then tweens to the respawn point over time and calls Reset afterward. Without a
    /// respawn point only an error is logged and Reset is never scheduled, so resetting and
    /// blockInput stay set.
    /// </summary>
    public void ResetToCheckLastCheckPoint(float time)
    {
        resetting = true;
        blockInput = true;
        ResetInput();
        currAttackableList.Clear();
        PauseStateMachine(true);
        animator.Play("Fall");
        ChangeState(PlayerControllerDemo.ActionState.passiveAir);
        accel = Vector2.zero;
        vel = Vector2.zero;
        inputDir = Vector2.zero;

        guid = System.Guid.NewGuid().ToString();

        

        if (respawnPoint != Vector2.zero)
        {
            myTrans.DOMove(new Vector3(respawnPoint.x, respawnPoint.y, myTrans.position.z), time);
            Invoke("Reset", time);
        }
        else
        {
            Log.Error("haven't set respawnPoint before use");
        }
    }

    /// <summary>
    /// Death sequence. It disables the box collider, counts the death, ends any attack, freezes
    /// control, fades the skeleton alpha to 0 over half the ghost clip, and plays the ghost 75
    /// units above the player. The wind stack is also cleared here.
    /// </summary>
    public void OnReset()
    {
        if (invisible) return;
        resetting = true;
        GetComponent<BoxCollider2D>().enabled = false;

        deathCount++;

        EndCheckAttack();

        blockInput = true;
        ResetInput();

        PauseStateMachine(true);
        
        animator.Play("Fall");
        ChangeState(PlayerControllerDemo.ActionState.passiveAir);
        accel = Vector2.zero;
        vel = Vector2.zero;
        inputDir = Vector2.zero;
        guid = Guid.NewGuid().ToString();
        Spine.Skeleton skeleton = GetComponent<SkeletonAnimator>().skeleton;
        DOTween.To(x => skeleton.a = x, skeleton.a, 0, death2GhostClip.length * 0.5f);

        deathAnimator.transform.position = new Vector2(myTrans.position.x, myTrans.position.y + 75);
        deathAnimator.Play("death2GhostPure");

        bloweeStack.Clear();
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(death2GhostClip.length);
        // After the ghost clip ends, the ghost is turned toward the respawn point and both it and
        // the player move there over 0.3 s. Reset follows at 0.32 s, after the move has finished.
        // Example: player at (100, 100) and respawn at (0, 0) give an angle of -135 degrees.
        sequence.AppendCallback(() =>
             {
                 deathAnimator.Play("death2Ghost");
                 Vector2 startPos = myTrans.position;
                 Vector2 endPos = respawnPoint - startPos;
                 float angle = Mathf.Atan2(endPos.y, endPos.x) * Mathf.Rad2Deg;

                 deathAnimator.transform.rotation = Quaternion.Euler(0, 0, angle);

                 deathAnimator.transform.position = new Vector2(myTrans.position.x, myTrans.position.y + 75);

                 if (respawnPoint != Vector2.zero)
                 {
                     myTrans.DOMove(new Vector3(respawnPoint.x, respawnPoint.y, myTrans.position.z), 0.3f);
                     deathAnimator.transform.DOMove(new Vector3(respawnPoint.x, respawnPoint.y + 75, myTrans.position.z), 0.3f);
                     Invoke("Reset", 0.32f);
                 }
                 else
                 {
                     Log.Error("haven't set respawnPoint before use");
                 }
                 
             });
    }

    /// <summary>
    /// On resume the animator replays the same state from the normalized time saved at pause, so
    /// the animation continues from where it stopped.
    /// </summary>
    public void OnPause(bool isPause)
    {
        if (isPause)
        {
            animator.enabled = false;
            freezeTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
        else
        {
            animator.enabled = true;
            
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            animator.Play(info.fullPathHash, 0, freezeTime);
        }
    }

    public void OnEntertBlock(ILevelBlock block)
    {

    }

    public void OnLeaveBlock(ILevelBlock block)
    {
        
    }

    public void OnPickingTime(float time)
    {

    }

    /// <summary>
    /// Attackables whose triggers currently overlap the player. Entries are added without a
    /// duplicate check, and each trigger exit removes one.
    /// </summary>
    List<Attackable> currAttackableList = new List<Attackable>();

    /// <summary>
    /// Set when a Land collider is touched from the side. It stops _OnCollisionStay from grounding
    /// the player against it, and makes leaving that Land clear the wall contact.
    /// </summary>
    bool landBeWall = false;

    /// <summary>
    /// A Land trigger grounds the player and lands from jump or passiveAir. Lantern or Attackable
    /// triggers join the list and, during an open hit window, try a hit at once. A Gear kills
    /// through GameLogicMgr, saves section data and pulls its particles toward a point 100 units
    /// above the player.
    /// </summary>
    public void _OnTriggerEnter(Collider2D other)
    {
        if(resetting)
        {
            return;
        }

        if (other.CompareTag("Land"))
        {
            hasLand = true;
            if(currState == ActionState.jump || currState == ActionState.passiveAir)
            {
                ChangeState(PlayerControllerDemo.ActionState.land);
            }
            
        }
        else if (other.CompareTag("Lantern") || other.CompareTag("Attackable"))
        {
            isInLantern = true;
            
            currAttackableList.Add(other.gameObject.GetComponent<Attackable>());

            if (isAttack)
            {
                if (checkAttackLantern())
                {
                    isAttack = false;
                    attackWindowTimer = 0;

                    realAttack = true;
                    if(currState != ActionState.passiveAir)
                    {
                        ChangeState(PlayerControllerDemo.ActionState.attack);
                    }
                    
                }
            }
        }
        else if(other.CompareTag("Gear"))
        {
            if(invisible)
            {
                return;
            }
            GameLogicMgr.instance.Reset();
            PlayerDataMgr.Instance.PersistSectionData();
            HurtableDotsGetter gear = other.GetComponent<HurtableDotsGetter>();
            if (gear != null)
            {
                ParticleSystemAttractor at = GetComponent<ParticleSystemAttractor>();
                if (at != null)
                {
                    at.Attract(gear.dotsParticleSystem, myTrans, new Vector3(0, 100, 0), 2.2f);
                }
            }
        }
    }

    public void _OnTriggerStay(Collider2D collider)
    {

    }

    /// <summary>
    /// Re-grounds the player only in passiveAir and only when the last Land contact was not a side
    /// contact.
    /// </summary>
    public void _OnCollisionStay(Collider2D collider)
    {
        if(collider.CompareTag("Land") && currState == ActionState.passiveAir && !landBeWall)
        {
            hasLand = true;
        }
    }

    bool isCollideWithWall = false;
    Vector2 currContactNormal = Vector2.zero;

    /// <summary>
    /// Returns false only while resetting or for a Land contact with a purely vertical normal
    /// pointing down; every other case returns true.
    /// </summary>
    public bool _OnCollisionEnter(Collider2D coll, Vector2 normal)
    {
        if(resetting)
        {
            return false;
        }
        if(coll.CompareTag("Land"))
        {
            SoundMgr.Instance.PlaySfx("PawnDown");

            // Any Land normal with a nonzero x component is treated as a wall, even a shallow one
            // such as (0.1, 0.99).
            if (normal.x > 0)
            {
                isCollideWithWall = true;
                landBeWall = true;
                currContactNormal = normal;
                return true;
            }
            else if (normal.x < 0)
            {
                isCollideWithWall = true;
                landBeWall = true;

                currContactNormal = normal;
                return true;
            }
            else
            {
                if (normal.y <= 0)
                {
                    accel.y = 0;
                    vel.y = 0;
                    return false;
                }

                hasLand = true;

                // 纠正位置
                if (myTrans.position.y + checkerForLand.offset.y - checkerForLand.size.y / 2 < coll.bounds.center.y + coll.bounds.extents.y)
                {
                    myTrans.position = new Vector2(myTrans.position.x, coll.bounds.center.y + coll.bounds.extents.y + checkerForLand.size.y / 2 - checkerForLand.offset.y - 1);
                }

                // Only airborne states switch to land on a top contact; ground states simply stay
                // grounded.
                if (currState == ActionState.roll || currState == ActionState.jump
                || currState == ActionState.passiveAir || currState == ActionState.attack
                || currState == ActionState.passiveAirWithWind
                )
                {


                    ChangeState(PlayerControllerDemo.ActionState.land);
                }

            }
            
        }
        else if(coll.CompareTag("Wall"))
        {
            // Pushes the player out of the wall separately on each axis, using ±0.1 as the
            // threshold on the normal and half-size (box) or radius (circle) as the extent.
            isCollideWithWall = true;

            currContactNormal = normal;

            float sizeModifyX = 0;
            float sizeModifyY = 0;
            if (checkerForWall.shape == PlayerCollisionChecker.Shape.box)
            {
                sizeModifyX = checkerForWall.size.x / 2;
                sizeModifyY = checkerForWall.size.y / 2;
            }
            else if (checkerForWall.shape == PlayerCollisionChecker.Shape.circle)
            {
                sizeModifyX = sizeModifyY = checkerForWall.radius;
            }

            // Horizontal push-outs leave 0.5 unit of overlap. For example, the player's right edge
            // ends at the wall's left edge + 0.5, so contact continues. Vertical push-outs leave
            // none.
            if (normal.x < -0.1f)
            {
                if (myTrans.position.x
                    + checkerForWall.offset.x
                    + sizeModifyX
                    > coll.bounds.center.x - coll.bounds.extents.x)
                {
                    myTrans.position = new Vector2(coll.bounds.center.x - coll.bounds.extents.x
                        - checkerForWall.offset.x - sizeModifyX + 0.5f
                        , myTrans.position.y
                        );
                }
            }
            else if (normal.x > 0.1f)
            {
                if (myTrans.position.x
                    + checkerForWall.offset.x
                    - sizeModifyX
                    < coll.bounds.center.x + coll.bounds.extents.x)
                {

                    myTrans.position = new Vector2(coll.bounds.center.x + coll.bounds.extents.x
                        - checkerForWall.offset.x + sizeModifyX - 0.5f
                        , myTrans.position.y
                        );
                }
            }

            if (normal.y < -0.1f)
            {
                if (myTrans.position.y
                    + checkerForWall.offset.y
                    + sizeModifyY
                    > coll.bounds.center.y - coll.bounds.extents.y)
                {
                    myTrans.position = new Vector2(
                        myTrans.position.x,
                        coll.bounds.center.y - coll.bounds.extents.y
                        - checkerForWall.offset.y - sizeModifyY);
                }
            }
            else if (normal.y > 0.1f)
            {
                if (myTrans.position.y
                    + checkerForWall.offset.y
                    - sizeModifyY
                    < coll.bounds.center.y + coll.bounds.extents.y)
                {
                    myTrans.position = new Vector2(
                        myTrans.position.x,
                        coll.bounds.center.y + coll.bounds.extents.y
                        - checkerForWall.offset.y + sizeModifyY);
                }
            }
        }

        return true;
    }
    /// <summary>
    /// Leaving Land always ungrounds the player; the wall flag is cleared only if that Land contact
    /// was a side contact.
    /// </summary>
    public void _OnCollisionExit(Collider2D coll)
    {
        if (resetting)
        {
            return;
        }
        if (coll.CompareTag("Land"))
        {
            hasLand = false;
            if (landBeWall)
            {
                landBeWall = false;
                isCollideWithWall = false;
            }

        }
        else if (coll.CompareTag("Wall"))
        {

            isCollideWithWall = false;
            
        }
    }


    /// <summary>
    /// Removes the first matching entry, and isInLantern stays true until the list is empty.
    /// Leaving a Land trigger while in jump or passiveAir switches to stand.
    /// </summary>
    public void _OnTriggerExit(Collider2D other)
    {
        if (resetting)
        {
            return;
        }
        if (other.CompareTag("Lantern") || other.CompareTag("Attackable"))
        {
            Attackable currAttackable = other.gameObject.GetComponent<Attackable>();

            for (int i = 0; i < currAttackableList.Count; i++)
            {
                if(currAttackable == currAttackableList[i])
                {
                    currAttackableList.RemoveAt(i);
                    break;
                }
            }

            if (currAttackableList.Count == 0)
            {
                isInLantern = false;
            }

        }
        else if (other.CompareTag("Land"))
        {
            hasLand = false;
            if(currState == ActionState.jump || currState == ActionState.passiveAir)
            {
                ChangeState(PlayerControllerDemo.ActionState.stand);
            }
        }
    }

    private static string pDocument = "this is test information";
    public Transform Transform { get { return transform; } }


    bool inited = false;

    /// <summary>
    /// Reports zero while in stand, whatever vel holds.
    /// </summary>
    public Vector2 Velocity
    {
        get
        {
            if (currState == ActionState.stand)
            {
                return Vector2.zero;
            }
            return Vel;
        }
    }

    public void PlayAnimation(string animeName)
    {
        animator.Play(animeName);
    }

    /// <summary>
    /// With inputDir cleared, stand_Enter does not redirect to run and also zeroes vel and accel.
    /// </summary>
    public void Stop()
    {
        inputDir = Vector2.zero;

        ChangeState(ActionState.stand);
    }

    /// <summary>
    /// Unlike OnDirectionChanged, this leaves accel unchanged. Any dir that is not positive flips
    /// the sprite left, but direction stores the value exactly as given.
    /// </summary>
    public void SetDirection(int dir)
    {
        if (dir > 0)
        {
            myTrans.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            myTrans.localScale = new Vector3(-1, 1, 1);
        }

        direction = dir;
    }

    public void ResetInputStatus()
    {
        inputDir = Vector2.zero;
    }

    /// <summary>
    /// Clears a roll trigger that passiveAir_Update may have set on several frames.
    /// </summary>
    void AnimeEnd_roll()
    {
        animator.ResetTrigger("roll");
    }

    /// <summary>
    /// With wind still acting, landing hands straight back to passiveAirWithWind. Otherwise the
    /// landing smoke plays, and a held direction goes on to accRun at once.
    /// </summary>
    void land_Enter(object userData = null)
    {
        if(bloweeStack.Count>0)
        {
            ChangeState(ActionState.passiveAirWithWind);
            return;
        }
        
        PlayLandSmokeAnimation(1);
        animator.SetTrigger("land");

        if (inputDir.x != 0)
        {
            ChangeState(ActionState.accRun);
        }

    }

    void land_Exit(object userData = null)
    {
        animator.ResetTrigger("land");
    }

    /// <summary>
    /// Keeps setting the land trigger until the animator is in Land; a jump is only accepted after
    /// that.
    /// </summary>
    void land_Update()
    {
        CheckInput();


        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);


        if (!info.IsName("Land"))
        {


            animator.SetTrigger("land");
        }

        bool downAttack;
        if (inputMethod == InputMethod.newMethod)
        {
            downAttack = actionButtonPressed;
        }
        else
        {
            downAttack = Input.GetKeyDown(KeyCode.J);
        }
        if (downAttack && info.IsName("Land"))
        {
            Debug.Log("Land to jump");
            ChangeState(ActionState.jump);
            return;
        }
    }

    /// <summary>
    /// On the ground, returns to land or re-fires its trigger. In the air outside wind, a miss
    /// plays NoHit and keeps that animation, while a hit goes to passiveAir with its default
    /// trigger. In wind, a miss re-fires inWind.
    /// </summary>
    public void AnimeEnd_atk()
    {
        animator.ResetTrigger("attack");
        EndCheckAttack();
        if (hasLand)
        {


            if (currState != ActionState.land)
            {
                ChangeState(ActionState.land);
            }
            else
            {
                animator.SetTrigger("land");
            }


        }
        else
        {
            if(currState != ActionState.passiveAirWithWind)
            {
                if (realAttack == false)
                {
                    animator.Play("NoHit");
                    ChangeState(ActionState.passiveAir, "keepAnime");
                }
                else
                {
                    ChangeState(ActionState.passiveAir);
                }
            }
            else
            {
                if(realAttack == false)
                {
                    animator.SetTrigger("inWind");
                }
            }

            
        }
    }

    /// <summary>
    /// If the ground is gone, the player falls. Otherwise a held direction leads to accRun, zero
    /// speed to stand, and remaining speed to slide, with the Slide animation played directly.
    /// </summary>
    void AnimeEnd_land()
    {
        if (!hasLand)
        {
            ChangeState(PlayerControllerDemo.ActionState.passiveAir);
            return;
        }

        if (currState == ActionState.land)
        {
            if (inputDir.x != 0)
            {
                ChangeState(PlayerControllerDemo.ActionState.accRun);
            }
            else
            {
                if (vel.x == 0)
                {
                    ChangeState(PlayerControllerDemo.ActionState.stand);
                }
                else
                {
                    animator.Play("Slide");
                    ChangeState(PlayerControllerDemo.ActionState.slide);
                }

            }

        }

    }

    #region Blow

    /// <summary>
    /// Grounded flag. Land collisions and triggers set it; exits, Reset and entering wind clear it.
    /// It is read by every state to choose between falling and landing.
    /// </summary>
    bool hasLand = false;
    bool isInLantern = false;

    #endregion


    public void OnShowRemainTime(float time)
    {
    }

    #region machine

    /// <summary>
    /// Faces right without changing accel, like SetDirection(1).
    /// </summary>
    public void TurnRight()
    {
        direction = 1;
        myTrans.localScale = new Vector3(1, 1, 1);
    }

    #endregion
}
