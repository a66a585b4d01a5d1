/*
 * Runs a two-part player (a mount and a rider) that moves right at a fixed speed, either joined,
 * with the rider parented to a node on the mount so only the mount moves, or split, with each part
 * moved by its own CharacterController. Start builds a Character record for each part, subscribes
 * to input and collision events, joins them and starts the endless movePlayer coroutine, which
 * calls moveJoint or moveSplit once per frame after Update has refreshed the grounded and ceiling
 * flags. Input handlers act only while the LevelManager reports Playing and the camera is
 * following. Splitting launches the rider upward, and WaitforEndOfJump arms canJoin once the
 * rider's Jump animation ends. The rider touching a MountCollision trigger then starts
 * prepareToJoin, which lowers it onto the mount and calls join. Contacts with objects tagged
 * levelElementTag are forwarded to their LevelElement component, which can call back into
 * CollidedWithJumper, CollidedWithDeath or CatchMana.
 */
using System;
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{

    /// <summary>
    /// Parameter names passed to the mount's Animator; each must match a parameter defined in that
    /// Animator controller.
    /// </summary>
    public string mGroundedNameInAnimator = "grounded";
    public string mJumpNameInAnimator = "jump";
    public string mCrashNameInAnimator = "crash";
    public string mBreakNameInAnimator = "break";
    public string mWaitNameInAnimator = "isWaiting";


    /// <summary>
    /// Parameter names for the rider's Animator. rGroundedNameInAnimator is also used for the
    /// mount's grounded bool in moveJoint and moveSplit. rMountedNameInAnimator is a trigger fired
    /// by join, and rIsMountedNameInAnimator is set true by join and false by split.
    /// </summary>
    public string rGroundedNameInAnimator = "grounded";
    public string rJumpNameInAnimator = "jump";
    public string rCrashNameInAnimator = "crash";
    public string rMountedNameInAnimator = "mounted";
    public string rBreakNameInAnimator = "break";
    public string rIsMountedNameInAnimator = "isMounted";
    public string rWaitNameInAnimator = "isWaiting";

    /// <summary>
    /// Bool set true on the attacking character's Animator when FalconPunch starts and false when
    /// the Attack state has been left.
    /// </summary>
    public string isAttackingNameInAnimator = "isAttacking";

    //The tag that we will use to identify the walls.
    public string wallTag = "walls";
    /// <summary>
    /// onCollision only forwards contacts with objects carrying this tag, and such objects must
    /// have a LevelElement component for the forwarded call to succeed.
    /// </summary>
    public string levelElementTag = "LevelElement";

    /// <summary>
    /// Running lets movePlayer step the characters. Pause also makes moveCharacter do nothing.
    /// EndLevel and Pause both freeze the animators through ChangeState.
    /// </summary>
    protected States logicState = States.Running;

    public enum States
    {
        Running,
        EndLevel,
        Pause
    };


    //Every character has a sort of weight. This is storaged on this variable
    public float riderWeight = 1.0f;
    /// <summary>
    /// Both records are rebuilt in Start from the mount and rider transforms, so any value assigned
    /// in the Inspector is replaced.
    /// </summary>
    public Character mountChar;
    public Character riderChar;

    //The delay that the rider has to wait to be able to join the mount after it had jump.
    public float riderDelayOnJumpOrEnterMount = 1.0f;

    //The maximum speed of the player. If we need to accelerate we do that until this point
    protected float animationNormalSpeed = 8.0f;
    /// <summary>
    /// Horizontal speed written to movement.x on every step while a character is not colliding;
    /// there is no ramp toward it.
    /// </summary>
    protected float maxSpeed = 12.0f;
    /// <summary>
    /// Bound on vertical speed in both directions, applied in moveCharacter while nothing is above
    /// the character.
    /// </summary>
    protected float maxVerticalSpeed = 100.0f;
    protected float acceleration = 0.2f;

    //The maximum amount of time that the rider can stay on the air in order to come back to the mount(When is at his head)
    public float maxTimeToQuickReturn = 0.5f;

    //The force that puts the player on the floor.
    protected float gravity = 42.0f;

    //The speed that the player will use when it jumps.
    protected float jumpSpeed = 30.0f;

    /// <summary>
    /// Upward speed cap used when jump or split is released early. For example, releasing while
    /// rising at 25 makes the speed 12, which gives a shorter jump; releasing below 12 changes
    /// nothing.
    /// </summary>
    protected float jumpCutout = 12.0f;

    //THis is not gravity, is a value for aceleration dividing the movement of the character
    public float mountWeight = 2.0f;


    //This is the acceleration that we apply to the rider when we want it to come back to the mount
    protected float accelerationIncrementOnComingBackToMount = 16.0f;


    /// <summary>
    /// Start reads the Animator, CharacterController, Projector and CharacterMessageSender
    /// components from these two objects, so all of them must be present.
    /// </summary>
    public Transform mount;
    public Transform rider;
    public AudioClip mountJumpSound;
    public AudioClip mountAttackSound;
    public AudioClip mountDieSound;
    public AudioClip mountSoundOnRiderDeath;

    public AudioClip riderJumpSound;
    public AudioClip riderAttackSound;
    public AudioClip riderDieSound;
    public AudioClip riderSoundOnMountDeath;

    public LayerMask FloorLayers;

    /// <summary>
    /// World positions captured in Start and restored by RepositionAll and OnLevelEnd.
    /// </summary>
    protected Vector3 mountInitialPos;
    protected Vector3 riderInitialPos;

    /// <summary>
    /// Written by setRotationForMount and read only by OnDrawGizmos.
    /// </summary>
    protected Vector3 floorNormal;

    /// <summary>
    /// Parent of the rider while joined. prepareToJoin also uses its height as the landing target.
    /// </summary>
    public Transform riderNodeOnMount;

    /// <summary>
    /// False from join, and from the start of WaitforEndOfJump, until the rider's Jump animation
    /// has finished. onRiderTrigger starts a landing only while it is true, and clears it at once
    /// so a second touch cannot start a second landing.
    /// </summary>
    protected bool canJoin = false;

    public enum PlayerMountStates
    {
        joined,
        splitted
    }
    /// <summary>
    /// Starts as joined, and Start still calls join so that parenting and the animator flags match
    /// this state.
    /// </summary>
    protected PlayerMountStates currentState = PlayerMountStates.joined;
    /// <summary>
    /// Recomputed at the start of every Update and only set while joined; split refuses to run
    /// while it is true.
    /// </summary>
    protected bool touchingCeil = false;
    public PlayerMountStates CurrentState
    {
        get
        {
            return currentState;
        }
    }

    /// <summary>
    /// When set, Start drops Time.timeScale to 0.25, so every deltaTime-scaled motion and timer
    /// below runs at a quarter of its speed.
    /// </summary>
    public bool bulletTime = false;

    /// <summary>
    /// Copied into both Character records in Start. The mount gets the longer crush and ceiling ray
    /// lengths.
    /// </summary>
    public LayerMask crushMask;
    public LayerMask ceilMask;

    public float crushRaySizeMount = 3.0f;
    public float crushRaySizeRider = 1.5f;

    public float ceilRaySizeMount = 3.0f;
    public float ceilRaySizeRider = 2.0f;

    /// <summary>
    /// Found once in Start; its CurrentState gates all non-pause input.
    /// </summary>
    protected LevelManager levelManager;

    /// <summary>
    /// Input other than pause is ignored until OnCameraStartsFollowing passes true, and
    /// RepositionAll sets this back to false.
    /// </summary>
    protected bool cameraFollowing = false;

    /// <summary>
    /// True from split until WaitforEndOfJump finishes; makeCharacterJump ignores the rider while
    /// it is set.
    /// </summary>
    protected bool splitting = false;

    //These tells how many times a player can use a Falcon Punch per jump:
    public int riderFalconPunchUsagesPerJump = 1;
    /// <summary>
    /// Copied into the Character records at the end of Start. The counters they limit are reset
    /// when a character is grounded, when the parts join, and on jumper contacts.
    /// </summary>
    public int mountFalconPunchUsagesPerJump = 1;

    /// <summary>
    /// Raised by CollidedWithDeath and CatchMana. Both are null-checked, so having no subscriber is
    /// allowed.
    /// </summary>
    public event Action OnPlayerCollidedWithDeath;
    public event Action<Mana> OnPlayerCatchedMana;

    void Start()
    {
        if (bulletTime)
        {
            Time.timeScale = 0.25f;
        }


        // The Character records must be complete before join runs below, because join uses the
        // rider's animator, controller and projector.
        mountChar = new Character();
        mountChar.animator = mount.gameObject.GetComponent<Animator>();
        mountChar.acceleration = Vector3.zero;
        mountChar.movement = Vector3.zero;
        mountChar.transform = mount;
        mountChar.controller = mount.gameObject.GetComponent<CharacterController>();
        mountChar.weight = mountWeight;
        mountChar.jumpSound = mountJumpSound;
        mountChar.dieSound = mountDieSound;
        mountChar.partnerDeathSound = mountSoundOnRiderDeath;
        mountChar.attackSound = mountAttackSound;
        mountChar.jumpNameInAnimator = mJumpNameInAnimator;

        mountChar.crushMask = crushMask;
        mountChar.crushRaySize = crushRaySizeMount;
        mountChar.ceilMask = ceilMask;
        mountChar.ceilRaySize = ceilRaySizeMount;
        mountChar.shadowProjector = mount.GetComponentInChildren<Projector>();
        mountChar.initialLocalPos = mount.localPosition;

        riderChar = new Character();
        riderChar.animator = rider.gameObject.GetComponent<Animator>();
        riderChar.acceleration = Vector3.zero;
        riderChar.movement = Vector3.zero;
        riderChar.transform = rider;
        riderChar.controller = rider.gameObject.GetComponent<CharacterController>();
        riderChar.weight = riderWeight;
        riderChar.attackSound = riderAttackSound;
        riderChar.dieSound = riderDieSound;
        riderChar.partnerDeathSound = riderSoundOnMountDeath;
        riderChar.jumpSound = riderJumpSound;
        riderChar.jumpNameInAnimator = rJumpNameInAnimator;
        riderChar.shadowProjector = rider.GetComponentInChildren<Projector>();

        riderChar.crushMask = crushMask;
        riderChar.crushRaySize = crushRaySizeRider;
        riderChar.ceilMask = ceilMask;
        riderChar.ceilRaySize = ceilRaySizeRider;
        riderChar.initialLocalPos = rider.localPosition;

        // Every GenericControl on this object feeds the same handler, so several input sources can
        // drive the player at once.
        GenericControl[] input = gameObject.GetComponents<GenericControl>();

        foreach (GenericControl c in input)
        {
            c.MovementRequested += InputRequestedMovement;
        }

        mountInitialPos = mount.position;
        riderInitialPos = rider.position;

        // The mount subscribes only the first CharacterMessageSender found in its hierarchy, while
        // the rider subscribes every one found in its children.
        CharacterMessageSender mountCharSender =
            mount.gameObject.GetComponentInChildren<CharacterMessageSender>();

        mountCharSender.OnCharacterHit += this.onMountHit;
        mountCharSender.OnCharacterCollision += this.onMountCollision;
        mountCharSender.OnCharacterTrigger += this.onMountTrigger;

        CharacterMessageSender[] rids =
            rider.gameObject.GetComponentsInChildren<CharacterMessageSender>();

        foreach (CharacterMessageSender rid in rids)
        {
            rid.OnCharacterHit += this.onRiderHit;
            rid.OnCharacterCollision += this.onRiderCollision;
            rid.OnCharacterTrigger += this.onRiderTrigger;
        }

        levelManager = GameObject.FindObjectOfType<LevelManager>();

        join();

               
        // movePlayer runs until the object is destroyed; its pace is one step per frame.
        StartCoroutine(movePlayer()); 

        riderChar.falconPunchLimit = riderFalconPunchUsagesPerJump;
        mountChar.falconPunchLimit = mountFalconPunchUsagesPerJump;
    }


    /// <summary>
    /// Refreshes the ceiling and grounded flags. Unity resumes frame-yielding coroutines after
    /// Update, so movePlayer always sees this frame's values.
    /// </summary>
    public void Update()
    {
        touchingCeil = false;
        // The ceiling probe runs only while joined: a ray straight up from the rider's center,
        // ceilRaySizeMount long. Trigger colliders do not count as a ceiling.
        if(currentState == PlayerMountStates.joined)
        {
            RaycastHit hit;
            if (Physics.Raycast(riderChar.CurrentPositionCenter, Vector3.up, out hit, ceilRaySizeMount, ceilMask.value))
            {
                touchingCeil = !hit.collider.isTrigger;
            }
        }

        mountChar.grounded = mountChar.controller.isGrounded;
        // If the controller did not report ground, a ray down from the mount's center of length
        // MountHeight (2.5 for a controller height of 2) decides instead, again ignoring triggers.
        if (!mountChar.grounded)
        {
            RaycastHit hit;
            if (Physics.Raycast(CurrentMountPositionCenter, -Vector3.up, out hit, MountHeight, FloorLayers.value))
            {
                mountChar.grounded = !hit.collider.isTrigger;
            }
        }

        // While joined, the rider's controller is disabled, so the rider copies the mount's
        // grounded flag.
        riderChar.grounded = CurrentState == PlayerMountStates.joined ? mountChar.grounded : riderChar.controller.isGrounded;

    }


    //From here we unify all the joining events
    protected void join()
    {
        // Makes the rider a child of riderNodeOnMount with zero local offset and rotation. Its
        // controller and shadow are then disabled, so only the mount's motion carries it.
        rider.transform.parent = riderNodeOnMount;
        rider.transform.localPosition = Vector3.zero;
        rider.transform.localRotation = Quaternion.identity;
        currentState = PlayerMountStates.joined;
        riderChar.animator.SetTrigger(rMountedNameInAnimator);
        riderChar.animator.SetBool(rIsMountedNameInAnimator, true);
        // Resets the rider's punch counter, so each split starts with the full rider punch budget.
        riderChar.numberOfFalconPunchsDone = 0;
        riderChar.movement = Vector3.zero;
        riderChar.acceleration = Vector3.zero;
        riderChar.controller.enabled = false;
        riderChar.shadowProjector.enabled = false;
        mountChar.animator.SetBool(mWaitNameInAnimator, false);
        canJoin = false;

        // Each join starts a new SyncAnimations, which ends on its own once the state is no longer
        // joined.
        StartCoroutine(SyncAnimations());
    }


    /// <summary>
    /// While joined, whenever the rider is settled (not in transition) in Riding or CrashWithMount,
    /// forces that clip to the fractional part of the mount's normalized time; for example, a mount
    /// at 3.4 puts the rider at 0.4. After a resync the loop yields twice, so resyncs happen at
    /// most every other frame. Otherwise it waits one frame and checks again.
    /// </summary>
    IEnumerator SyncAnimations()
    {
        yield return null; // wait for animator states to be refreshed, crucial for synching...

        while (currentState == PlayerMountStates.joined)
        {
            // Target the mounted clips of the rider, and sync them up with the mount
            if (riderChar.animator.GetCurrentAnimatorStateInfo(0).IsName("Riding") &&
                !riderChar.animator.IsInTransition(0))
            {
                float mountTime = mountChar.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                riderChar.animator.Play("Riding", 0, mountTime % 1);

                yield return null;
            }
            else
            if (riderChar.animator.GetCurrentAnimatorStateInfo(0).IsName("CrashWithMount") &&
                !riderChar.animator.IsInTransition(0))
            {
                float mountTime = mountChar.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                riderChar.animator.Play("CrashWithMount", 0, mountTime % 1);

                yield return null;
            }


            yield return null;
        }
    }

    //Unify all the repositioning from here
    public virtual void RepositionAll()
    {

        // Running re-enables both animators and lets movePlayer move the characters again.
        ChangeState(States.Running);

        // Turns every collider in both hierarchies back on before the positions are restored.
        foreach (Collider c in mount.GetComponentsInChildren<Collider>())
        {
            c.enabled = true;
        }

        foreach (Collider c in rider.GetComponentsInChildren<Collider>())
        {
            c.enabled = true;
        }

        mount.position = mountInitialPos;
        rider.position = riderInitialPos;

        mountChar.colliding = false;
        riderChar.colliding = false;

        riderChar.movement = riderChar.acceleration = Vector3.zero;
        mountChar.movement = mountChar.acceleration = Vector3.zero;

        cameraFollowing = false;

        // A split player is rejoined, which reparents and zeroes the rider. A joined rider is
        // already parented, so only its local offset is cleared.
        if (currentState != PlayerMountStates.joined)
        {
            join();
        }
        else
        {
            rider.localPosition = Vector3.zero;
        }
    }

    //Informs the character, It doesn't move until it sees the camera appearing
    public void OnCameraStartsFollowing(bool state)
    {
        cameraFollowing = state;
    }

    /// <summary>
    /// Dispatches gameplay movements only while the level is Playing and the camera follows. Pause
    /// is checked outside that gate, so a pause toggle still reaches TogglePause when the level is
    /// not in the Playing state.
    /// </summary>
    public virtual void InputRequestedMovement(object sender, MovementArgs move)
    {

        if (levelManager.CurrentState == LevelManager.States.Playing)
        {
            if (cameraFollowing)
            {
                switch (move.Movement)
                {
                    case GenericControl.movements.jumpJoined:
                        jointJumpRequested(move);
                        break;
                    case GenericControl.movements.split:
                        splitRequested(move);
                        break;
                    case GenericControl.movements.jumpMount:
                        jumpMountRequested(move);
                        break;
                    case GenericControl.movements.jumpRider:
                        jumpRiderRequested(move);
                        break;
                    case GenericControl.movements.quickReturnToMount:
                        quickReturnToMountRequested(move);
                        break;
                    case GenericControl.movements.attackMount:
                        attackMountRequested(move);
                        break;
                    case GenericControl.movements.attackRider:
                        attackRiderRequested(move);
                        break;
                }
            }
        }

        CheckForPauseMovement(move);

    }

    /// <summary>
    /// All three pause movements pass ControlType.Mobile to pauseRequested.
    /// </summary>
    protected void CheckForPauseMovement(MovementArgs move)
    {
        switch (move.Movement)
        {
            case GenericControl.movements.pause:
            case GenericControl.movements.pausePad:
            case GenericControl.movements.pauseMobile:
                pauseRequested(move, GenericControl.ControlType.Mobile);
                break;
        }
    }

    /// <summary>
    /// Acts only on a press while split. Each press starts its own returnToMount, and overlapping
    /// runs add their pushes together.
    /// </summary>
    protected void quickReturnToMountRequested(MovementArgs move)
    {

        if (currentState == PlayerMountStates.splitted && move.Activated)
        {
            StartCoroutine(returnToMount());
        }
    }

    protected void attackRiderRequested(MovementArgs move)
    {

        // The rider can punch only while split, on a press, and under its limit. The counter is
        // raised first, so with a limit of 1 a second press before the next reset is ignored.
        if (riderChar.numberOfFalconPunchsDone < riderChar.falconPunchLimit && move.Activated && currentState == PlayerMountStates.splitted)
        {
            riderChar.numberOfFalconPunchsDone++;

            riderChar.animator.SetTrigger(rBreakNameInAnimator);
            StartCoroutine(FalconPunch(riderChar));

        }
    }

    /// <summary>
    /// Only the press (Activated true) toggles the pause; the release is ignored.
    /// </summary>
    protected void pauseRequested(MovementArgs move, GenericControl.ControlType type)
    {
        if (move.Activated)
        {
            levelManager.TogglePause(type);
        }
    }

    protected void attackMountRequested(MovementArgs move)
    {
        // Unlike the rider, the mount can punch while joined or split.
        if (mountChar.numberOfFalconPunchsDone < mountChar.falconPunchLimit && move.Activated)
        {
            mountChar.numberOfFalconPunchsDone++;
            mountChar.animator.SetTrigger(mBreakNameInAnimator);
            StartCoroutine(FalconPunch(mountChar));
        }
    }

    /// <summary>
    /// For at most maxTimeToQuickReturn seconds, or until the parts join, adds a downward push of
    /// accelerationIncrementOnComingBackToMount per second to the rider while airborne. With 16 and
    /// 0.5 s, that is about 8 units/s of extra downward speed in total, on top of gravity from
    /// moveCharacter.
    /// </summary>
    protected IEnumerator returnToMount()
    {
        float t = 0.0f;
        while (currentState == PlayerMountStates.splitted && t < maxTimeToQuickReturn)
        {
            t += Time.deltaTime;

            if (!riderChar.controller.isGrounded)
            {
                riderChar.movement += new Vector3(0.0f, -accelerationIncrementOnComingBackToMount * Time.deltaTime, 0.0f);
            }

            yield return null;
        }
    }

    /// <summary>
    /// A press while grounded starts a jump at jumpSpeed (30). A release while airborne and still
    /// rising faster than jumpCutout cuts the speed down to it. A press while airborne does
    /// nothing.
    /// </summary>
    protected void makeCharacterJump(Character c, MovementArgs move, string jumpTriggerNameInAnimator)
    {
        //if the simbiont rider is in the middle of a jump movement (he jumped and didn't land
        //already, he can't vote for jumps or attacks.
        if (c == riderChar && splitting)
        {
            return;
        }

        // c.grounded was set by Update and moveCharacter, so it reflects the most recent frame.
        if (c.grounded)
        {
            #region jumping

            Debug.Log("Jumping");
            if (move.Activated)
            {
                c.animator.SetTrigger(jumpTriggerNameInAnimator);
                c.movement.y = jumpSpeed;
                Singleton<GameManager>.Instance.SoundSystem.PlayFX(audio, c.jumpSound, true);
            }
            #endregion

        }//only make a short jump if that action is requested
        else if (!move.Activated && c.movement.y > jumpCutout)
        {
            c.movement.y = jumpCutout;
        }
    }

    protected void jumpMountRequested(MovementArgs move)
    {

        // Separate mount and rider jumps exist only while split.
        if (currentState == PlayerMountStates.splitted)
        {
            makeCharacterJump(mountChar, move, mJumpNameInAnimator);
        }
    }

    protected void jumpRiderRequested(MovementArgs move)
    {
        if (currentState == PlayerMountStates.splitted)
        {
            makeCharacterJump(riderChar, move, rJumpNameInAnimator);
        }
    }

    protected void jointJumpRequested(MovementArgs move)
    {

        // While joined, only the mount jumps, and the rider rides along through its parenting.
        if (currentState == PlayerMountStates.joined)
        {
            makeCharacterJump(mountChar, move, mJumpNameInAnimator);
        }

    }

    /// <summary>
    /// A press while joined splits. A release while split caps the rider's upward speed at
    /// jumpCutout, so the split launch gets the same short-jump behaviour as makeCharacterJump.
    /// </summary>
    protected void splitRequested(MovementArgs move)
    {
        if (currentState == PlayerMountStates.joined && move.Activated)
        {
            Debug.Log("Split requested");
            split();
        }
        else
            if (currentState == PlayerMountStates.splitted && !move.Activated)
        {
            if (riderChar.movement.y > jumpCutout)
            {
                riderChar.movement.y = jumpCutout;
            }
        }

    }

    /// <summary>
    /// Launches the rider off the mount. It is refused if the mount's last Move reported a hit
    /// above or Update found a ceiling over the rider.
    /// </summary>
    protected void split()
    {
        //Check if there is something above
        if ((mountChar.controller.collisionFlags & CollisionFlags.Above) != 0 || touchingCeil)
        {
            Debug.Log("Splitting cancelled");
            return;
        }


        Singleton<GameManager>.Instance.SoundSystem.PlayFX(audio, riderJumpSound, true);
        // The state changes before the rider gets its controller back; from the next movePlayer
        // step, moveSplit drives both parts.
        currentState = PlayerMountStates.splitted;

        riderChar.animator.SetBool(rIsMountedNameInAnimator, false);
        riderChar.animator.SetTrigger(mJumpNameInAnimator);
        riderChar.controller.enabled = true;
        riderChar.movement = mountChar.movement;
        // Reparents the rider under this Player's transform so it stops following the mount node.
        riderChar.transform.parent = transform;
        riderChar.shadowProjector.enabled = true;

        //We have it before because it's the only way that the CharacterControllers works properly
        Vector3 p = riderChar.transform.position;
        // Aligns the rider with the mount's x so both start in the same column.
        p.x = mountChar.transform.position.x;
        riderChar.controller.transform.position = p;
        riderChar.movement = mountChar.movement;
        // The rider keeps the mount's speed but replaces its vertical part with a full jump.
        riderChar.movement.y = jumpSpeed;


        rider.transform.localRotation = Quaternion.identity;
        // Rider jumps stay blocked until WaitforEndOfJump sees the Jump animation finish, which
        // also arms canJoin.
        splitting = true;
        StartCoroutine(WaitforEndOfJump());
    }

    /// <summary>
    /// Lowers the rider toward riderNodeOnMount by moving its transform directly, with x locked to
    /// the mount and rotation eased 10% per frame toward the node. The step size is |fallSpeed|,
    /// where fallSpeed starts at the rider's vertical speed and loses gravity times dt each frame;
    /// a rider still rising at 10 first descends more slowly, then faster once fallSpeed turns
    /// negative. join then snaps it into place.
    /// </summary>
    protected IEnumerator prepareToJoin()
    {
        float fallSpeed = riderChar.movement.y;


        // The loop ends once the rider is at or below the node's height, so a rider already below
        // it joins at once.
        while (!Mathf.Approximately(rider.position.y, (riderNodeOnMount.position.y)) && rider.position.y > riderNodeOnMount.position.y)
        {

            Vector3 pos = rider.position;
            pos.x = mount.position.x;
            pos.y += (-Mathf.Abs(fallSpeed)) * Time.deltaTime;
            rider.position = pos;
            rider.rotation = Quaternion.Lerp(rider.rotation, riderNodeOnMount.rotation, 0.1f);
            fallSpeed -= gravity * Time.deltaTime;
            yield return null;
        }

        join();
    }


    /// <summary>
    /// One physics step for a character. x is maxSpeed unless it is colliding, in which case x is
    /// 0. Vertically: colliding on the ground clears downward speed; airborne adds gravity times
    /// weight (84 units/s² for the mount's weight of 2); otherwise the ground branch applies.
    /// Upward speed is then bounded by the ceiling check, and the result is applied through the
    /// controller.
    /// </summary>
    protected void moveCharacter(Character c)
    {
        if (logicState != States.Pause)
        {
            c.movement.x = c.colliding ? 0.0f : maxSpeed;

            if (c.colliding && c.grounded)
            {
                // Touching ground while blocked resets the punch counter, like the plain ground
                // branch.
                c.numberOfFalconPunchsDone = 0;
                
                if (c.movement.y < 0.0f)
                {
                    c.movement.y = 0.0f;
                }


            }
            else if (!c.controller.isGrounded)
            {
                c.movement.y -= gravity * c.weight * Time.deltaTime;
            }
            else
            {
                //We can only make a falcon punch when we touch the floor.
                c.numberOfFalconPunchsDone = 0;
                // On the ground, y is raised by 0.001 and then floored at -10, so a grounded
                // character never accumulates a fall faster than 10.
                c.movement.y -= (-0.001f);
                c.movement.y = Mathf.Max(-10.0f, c.movement.y);
            }

            // With nothing above, acceleration.y divided by weight is added and the result is
            // clamped to ±maxVerticalSpeed. After a hit above, upward speed is dropped so the
            // character starts falling.
            if ((c.controller.collisionFlags & CollisionFlags.Above) == 0)
            {
                c.movement.y = Mathf.Clamp(c.movement.y + ((c.acceleration.y * Time.deltaTime) / c.weight), -maxVerticalSpeed, maxVerticalSpeed);
            } 
            else {
                c.movement.y = Mathf.Min(c.movement.y, 0.0f);
            }

            //Only calls controller if there is enough movement
            if (c.movement.sqrMagnitude > 0.0f)
            {
                CollisionFlags f = c.controller.Move(c.movement * Time.deltaTime);
                // Uses |= so a grounded result found in Update is kept; this line can only turn it
                // on.
                c.grounded |= (f & CollisionFlags.Below) != 0;
                Vector3 currenPos = c.transform.localPosition;
                // Puts the local x back to its starting value, so the Move call's horizontal
                // displacement never builds up as drift against the parent.
                currenPos.x = c.initialLocalPos.x;
                c.transform.localPosition = currenPos;

            }
        }

    }

    /// <summary>
    /// Steps both parts while split, then keeps them together: if either is crashing, both are
    /// marked colliding and stop horizontally, and the one not crashing gets its waiting flag.
    /// Positions are then reconciled and the mount's tilt updated.
    /// </summary>
    protected void moveSplit()
    {
        moveCharacter(mountChar);
        moveCharacter(riderChar);

        riderChar.animator.SetBool(rGroundedNameInAnimator, riderChar.grounded);
        mountChar.animator.SetBool(rGroundedNameInAnimator, mountChar.grounded);


        bool mCrashing = mountChar.crashing;
        bool rCrashing = riderChar.crashing;

        mountChar.colliding = mCrashing || rCrashing;
        riderChar.colliding = mCrashing || rCrashing;

        riderChar.animator.SetBool(rWaitNameInAnimator, !riderChar.crashing && mountChar.crashing);
        mountChar.animator.SetBool(mWaitNameInAnimator, riderChar.crashing && !mountChar.crashing);
        mountChar.animator.SetBool(mCrashNameInAnimator, mCrashing);
        riderChar.animator.SetBool(rCrashNameInAnimator, rCrashing);




        // Pulls whichever part is ahead back to the other's x; for example, mount at 10.2 and
        // rider at 10.0 puts the mount at 10.0.
        if (mountChar.transform.position.x > riderChar.transform.position.x)
        {
            Vector3 mountPos = mountChar.transform.position;
            mountPos.x = riderChar.transform.position.x;
            mountChar.transform.position = mountPos;
        }
        else if (mountChar.transform.position.x < riderChar.transform.position.x)
        {
            Vector3 riderPos = riderChar.transform.position;
            riderPos.x = mountChar.transform.position.x;
            riderChar.transform.position = riderPos;
        }

        // Only the rider being lower is corrected, by lowering the mount to the rider's height; a
        // rider above the mount is left alone.
        if (riderChar.transform.position.y < mountChar.transform.position.y)
        {
            Vector3 mountPos = mount.transform.position;
            mountPos.y = rider.transform.position.y;
            mount.transform.position = mountPos;
        }

        setRotationForMount();

    }

    /// <summary>
    /// Casts down from the mount's pivot for one controller height. On a floor hit it aims forward
    /// along the floor, perpendicular to the mount's right axis, with the floor normal as up; with
    /// no hit it uses world right and up. The rotation eases by 3 times dt per frame, about 6% of
    /// the gap at dt 0.02.
    /// </summary>
    protected void setRotationForMount()
    {
        //If the mount touches the floor, the rotation has to match with floor
        Vector3 fwd;
        Vector3 up;
        RaycastHit mountFloorHit;
        if (Physics.Raycast(mountChar.transform.position, -Vector3.up, out mountFloorHit, mountChar.controller.height, FloorLayers.value))
        {
            fwd = Vector3.Cross(mountChar.transform.right, mountFloorHit.normal);
            up = mountFloorHit.normal;
            floorNormal = mountFloorHit.normal; //DEBUG
        }
        else
        {
            fwd = Vector3.right;
            up = Vector3.up;
            floorNormal = Vector3.up; //DEBUG
        }

        mountChar.transform.rotation = Quaternion.Lerp(mountChar.transform.rotation, Quaternion.LookRotation(fwd, up), Time.deltaTime * 3.0f);
    }

    /// <summary>
    /// While joined, grounded bools are written before the move from Update's values, and only the
    /// mount is stepped.
    /// </summary>
    protected void moveJoint()
    {

        mountChar.animator.SetBool(rGroundedNameInAnimator, mountChar.grounded);
        riderChar.animator.SetBool(rGroundedNameInAnimator, mountChar.grounded);

        moveCharacter(mountChar);
        setRotationForMount();

        bool mCrashing = mountChar.crashing;

        // Crash animations show only on the ground, but colliding follows crashing even in the
        // air, which stops horizontal motion.
        mountChar.animator.SetBool(mCrashNameInAnimator, mCrashing && mountChar.grounded);
        riderChar.animator.SetBool(rCrashNameInAnimator, mCrashing && mountChar.grounded);
        mountChar.colliding = mCrashing;



    }

    /// <summary>
    /// Never exits. Pause and EndLevel just skip the step while the loop keeps yielding each frame.
    /// </summary>
    IEnumerator movePlayer()
    {
        while (true)
        {
            if (logicState == States.Running)
            {
                switch (currentState)
                {
                    case PlayerMountStates.joined:
                        moveJoint();
                        break;
                    case PlayerMountStates.splitted:
                        moveSplit();
                        break;
                }
            }
            yield return null;
        }
    }




    //EVENTS FROM CONTROLLER OR COLLIDERS
    protected void onRiderHit(ControllerColliderHit hit, CharacterMessageSender.InteractionState state)
    {
        // Rider contacts are ignored while joined, so only the mount's contacts reach level
        // elements then.
        if (currentState == PlayerMountStates.splitted)
        {
            onCollision(hit.gameObject, riderChar, state);
        }
    }


    protected void onRiderCollision(Collision hit, CharacterMessageSender.InteractionState state)
    {
        if (currentState == PlayerMountStates.splitted)
        {
            onCollision(hit.gameObject, riderChar, state);
        }
    }

    protected void onRiderTrigger(Collider col, CharacterMessageSender.InteractionState state)
    {
        // Touching the mount's MountCollision trigger while split starts the landing, once canJoin
        // allows it; canJoin is cleared so further touches before the join start nothing.
        if (currentState == PlayerMountStates.splitted && col.gameObject.tag == "MountCollision")
        {
            Debug.Log("Should join? " + canJoin);
            if (canJoin)
            {
                canJoin = false;
                StartCoroutine(prepareToJoin());
            }
        }
        else
        if (currentState == PlayerMountStates.splitted)
        {
            onCollision(col.gameObject, riderChar, state);
        }


    }

    /// <summary>
    /// Stops movement and freezes the animators, then restores start positions and clears speeds.
    /// It leaves the joined or split state and the colliders as they are; RepositionAll handles
    /// those when the level restarts.
    /// </summary>
    public virtual void OnLevelEnd()
    {

        ChangeState(States.EndLevel);

        mount.position = mountInitialPos;
        rider.position = riderInitialPos;

        mountChar.colliding = false;
        riderChar.colliding = false;

        riderChar.movement = riderChar.acceleration = Vector3.zero;
        mountChar.movement = mountChar.acceleration = Vector3.zero;

    }

    /// <summary>
    /// Plays the attack sound, marks the character as punching and requests the Attack state. It
    /// waits until that state is entered, then holds vertical speed at zero on each settled frame
    /// until the state is left, so the character hangs in the air for the punch.
    /// </summary>
    protected IEnumerator FalconPunch(Character c)
    {
        Singleton<GameManager>.Instance.SoundSystem.PlayFX(audio, c.attackSound, true);
        c.FalconPunching = true;



        c.animator.SetBool(isAttackingNameInAnimator, true);
        //Then we wait until punch animation starts
        while (!c.animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            yield return null;
        }


        while (c.animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            if (!c.animator.IsInTransition(0))
            {
                c.movement.y = 0.0f;
            }

            yield return null;
        }

        c.FalconPunching = false;
        c.animator.SetBool(isAttackingNameInAnimator, false);
    }

    /// <summary>
    /// Marks when the split jump is over. It needs the rider's Jump state to begin and then end,
    /// and only after that may the rider jump or rejoin.
    /// </summary>
    protected IEnumerator WaitforEndOfJump()
    {
        canJoin = false;

        //We wait until the jumping animation starts
        while (!riderChar.animator.GetCurrentAnimatorStateInfo(0).IsName("Jump"))
        {
            yield return null;
        }
        //Now we wait until it finish
        while (riderChar.animator.GetCurrentAnimatorStateInfo(0).IsName("Jump"))
        {
            yield return null;
        }

        canJoin = true;
        splitting = false;


    }


    /// <summary>
    /// Mount contacts are forwarded in both joined and split states.
    /// </summary>
    protected void onMountHit(ControllerColliderHit hit, CharacterMessageSender.InteractionState state)
    {
        onCollision(hit.gameObject, mountChar, state);
    }


    protected void onMountCollision(Collision hit, CharacterMessageSender.InteractionState state)
    {
        onCollision(hit.gameObject, mountChar, state);
    }


    protected void onMountTrigger(Collider col, CharacterMessageSender.InteractionState state)
    {
        onCollision(col.gameObject, mountChar, state);
    }

    /// <summary>
    /// Objects without levelElementTag are ignored. The others get the call for the matching phase
    /// along with the Character involved, so a level element can tell the mount from the rider.
    /// </summary>
    protected void onCollision(GameObject hitGO, Character elementCollided, CharacterMessageSender.InteractionState state)
    {
        if (hitGO.tag == levelElementTag)
        {
            if (state == CharacterMessageSender.InteractionState.enter)
            {
                hitGO.GetComponent<LevelElement>().OnPlayerInteractionStarted(this, elementCollided);
            }
            else if (state == CharacterMessageSender.InteractionState.exit)
            {
                hitGO.GetComponent<LevelElement>().OnPlayerInteractionEnded(this, elementCollided);
            }
            else if (state == CharacterMessageSender.InteractionState.stay)
            {
                hitGO.GetComponent<LevelElement>().OnPlayerInteractionStay(this, elementCollided);
            }
        }
    }

    /// <summary>
    /// Launches at jumpSpeed times relativeJumpForce (1.5 gives 45), whether or not the character
    /// is grounded, and resets its punch counter. While joined, only the mount's contact counts;
    /// while split, either part's does.
    /// </summary>
    public void CollidedWithJumper(Character character, float relativeJumpForce)
    {
        switch (currentState)
        {

            case PlayerMountStates.joined:
                //Only the mount can fire jumps them
                if (character == mountChar)
                {
                    character.animator.SetTrigger(character.jumpNameInAnimator);
                    character.movement.y = jumpSpeed * relativeJumpForce;
                    Singleton<GameManager>.Instance.SoundSystem.PlayFX(audio, character.jumpSound, true);
                    character.numberOfFalconPunchsDone = 0;
                }

                break;

            case PlayerMountStates.splitted:

                character.animator.SetTrigger(character.jumpNameInAnimator);
                character.movement.y = jumpSpeed * relativeJumpForce;
                Singleton<GameManager>.Instance.SoundSystem.PlayFX(audio, character.jumpSound, true);
                character.numberOfFalconPunchsDone = 0;
                break;

        }

    }

    public void CollidedWithDeath(Character character)
    {

        // Death is ignored only for the rider while joined; the mount's contact always counts, as
        // does the rider's while split.
        if (currentState != PlayerMountStates.joined || character != riderChar)
        {
            if (OnPlayerCollidedWithDeath != null)
            {
                OnPlayerCollidedWithDeath();
            }
        }

    }

    public void CatchMana(Mana mana)
    {
        if (OnPlayerCatchedMana != null)
        {
            OnPlayerCatchedMana(mana);
        }

    }

    /// <summary>
    /// logicState is read by movePlayer and moveCharacter each frame. Disabling the animators
    /// freezes them, and coroutines that wait on animator states keep waiting until Running enables
    /// them again.
    /// </summary>
    public void ChangeState(States s)
    {

        logicState = s;

        switch (s)
        {
            case States.EndLevel:
            case States.Pause:
                mountChar.animator.enabled = false;
                riderChar.animator.enabled = false;
                break;

            case States.Running:
                mountChar.animator.enabled = true;
                riderChar.animator.enabled = true;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Adds the controller's center offset to the transform position as is, and returns
    /// Vector3.zero before Start has built mountChar.
    /// </summary>
    public Vector3 CurrentMountPositionCenter
    {
        get
        {
            if (mountChar != null && mountChar.controller != null)
            {
                return mountChar.controller.center + mountChar.controller.transform.position;
            }
            else
                return Vector3.zero;
        }
    }



    /// <summary>
    /// Length of Update's downward ground ray: 1.25 times the controller height, so a height of 2
    /// gives 2.5.
    /// </summary>
    public float MountHeight
    {
        get
        {
            return mountChar.controller.height * 1.25f;
        }
    }

    /// <summary>
    /// moveCharacter reads maxSpeed on every step, so a new value takes effect on the next frame.
    /// </summary>
    public float MaxSpeed
    {
        get
        {
            return maxSpeed;
        }

        set
        {
            maxSpeed = value;
        }
    }

    /// <summary>
    /// Draws the probes as lines: red for the ground rays, green for the last floor normal, and
    /// yellow for the crush and ceiling rays of each part.
    /// </summary>
    void OnDrawGizmos()
    {
        if (mountChar != null)
        {
            if (mountChar.controller != null)
            {
                Debug.DrawRay(CurrentMountPositionCenter, -Vector3.up * MountHeight, Color.red);
                Debug.DrawRay(CurrentMountPositionCenter, floorNormal * 10.0f, Color.green);
            }

            Debug.DrawRay(mountChar.CurrentPositionCenter, Vector3.right * mountChar.crushRaySize, Color.yellow);
            Debug.DrawRay(mountChar.CurrentPositionCenter, Vector3.up * mountChar.ceilRaySize, Color.yellow);
        }

        if (riderChar != null)
        {

            if (riderChar.controller != null)
            {
                Debug.DrawRay(riderChar.controller.transform.position, -Vector3.up * riderChar.controller.height, Color.red);
                Debug.DrawRay(riderChar.controller.transform.position, floorNormal * 10.0f, Color.green);
            }

            Debug.DrawRay(riderChar.CurrentPositionCenter, Vector3.right * riderChar.crushRaySize, Color.yellow);
            Debug.DrawRay(riderChar.CurrentPositionCenter, Vector3.up * riderChar.ceilRaySize, Color.yellow);
        }

    }
}
