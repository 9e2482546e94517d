using UnityEngine;
using UnityEngine.InputSystem;
using GARDAVEL.Helper;

/// <summary>
/// Drives the FixedUpdate state machine; LANDED, HIT_WALL, START_DASH and END_DASH are one-tick
/// states that set up values and move straight on.
/// </summary>
enum PlayerState {
    IDLE,
    LANDED,
    GROUNDED,
    IN_AIR,
    START_DASH,
    DASH,
    END_DASH,
    HIT_WALL,
    ON_WALL,
}

enum FIRETYPE {
    STANDARD,
    ALT,
    RADIATION,
}

enum Direction {
    LEFT,
    RIGHT,
}

/// <summary>
/// Player controller driven by Input System messages; inputs set flags that FixedUpdate consumes,
/// and a gun's own firing is ticked from Update.
/// </summary>
public class Player : MonoBehaviour, IDamageable 
{
    //MM: Internals
    private Rigidbody2D m_Rigidbody;

    private SpriteRenderer m_SpriteRenderer;
    private CapsuleCollider2D m_Collider;
    private Animator m_Animator;

    private Transform m_GunHolder;
    private bool m_bGunFlipped;

    /// <summary>
    /// Raw stick or key axis from OnMove; each component stays within -1 to 1, and thresholds of
    /// 0.01, 0.1 and 0.5 decide movement, flip and wall release.
    /// </summary>
    private Vector2 m_MovementAxis;

    //MM: Button pressed events
    private bool m_FireButtonDown;
    private bool m_JumpButtonDown;
    private bool m_DashButtonDown;

    private PlayerState m_PlayerState;

    #region Attributes
    [Header("Stats")]
    [SerializeField] private float m_PlayerHealth;

    [Header("Layers")]
    private int m_NormalLayer;
    private int m_DashLayer;
    private int m_LevelLayer;

    [Header("Movement")]
    [SerializeField] private float m_MaxSlope;
    [SerializeField] private float m_MovemementSpeed;
    [SerializeField] private float m_AirMovemementSpeed;
    [SerializeField] private float m_MaxXVelocity;
    [SerializeField] private float m_StoppingForce;
    [SerializeField] private float m_MaxYVelocity;
    private Direction m_FacingDirection;
    private Vector2 m_LastPosition;

    [Header("Jumping")]
    [SerializeField] private float m_JumpImpulse;
    [SerializeField] private float m_JumpForce;

    [SerializeField] private float m_JumpTime;
    private float m_JumpTimer;

    /// <summary>
    /// Set only on the first frame of a press, so holding jump never triggers a second jump;
    /// consumed by StandardJump or the wall jump.
    /// </summary>
    private bool m_CanJump;
    private bool m_Jumping;

    [SerializeField] private bool m_IsGrounded;
    [SerializeField] private float m_GroundedOffset;
    private Vector3 m_GroundedCheckLeft;
    private Vector3 m_GroundedCheckRight;

    [SerializeField] private float m_CayoteTime;
    private float m_CayoteTimer;

    [SerializeField] private float m_FallingMultiplier;

    [Header("Dashing")]
    [SerializeField] private float m_DashImpulse;

    private bool m_CanDash;
    [SerializeField] private int m_AmountOfDashes;
    private int m_AmountOfDashesLeft;

    [SerializeField] private float m_DashTime;
    private float m_DashTimer;

    [SerializeField] private float m_DashCoolDownTime;
    private float m_DashCoolDownTimer;

    [SerializeField] private AudioClip m_DashSFX;

    [Header("Wall")]
    [SerializeField] private float m_WallJumpForce;

    [SerializeField] private float m_ManualWallFallSpeed;
    [SerializeField] private float m_AutoWallFallSpeed;
    [SerializeField] private float m_HangTime;
    [SerializeField] private float m_AutoWallFallTime;
    private float m_AutoWallFallTimer;
    [SerializeField] private AnimationCurve m_FallingCurve;

    private bool m_IsOnWall;
    /// <summary>
    /// Declared but never read or written here.
    /// </summary>
    private bool m_JustOnWall;
    private Direction m_WallDirection;
    /// <summary>
    /// X of the last wall grabbed; regrabbing within 0.3 units of it keeps the auto-fall timer
    /// running instead of granting a fresh hang.
    /// </summary>
    private float m_PreviousXWallLocation;
    [SerializeField] private float m_InputReleaseTime;
    private float m_InputReleaseTimer;


    [Header("Weapons")]
    [SerializeField] private GunBase[] m_Weapons;
    private int m_WeaponIndex;
    private bool m_IsFiring;
    #endregion

    #region MonoBehavior Methods
    private void Awake() 
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        m_Collider = GetComponent<CapsuleCollider2D>();
        m_Animator = GetComponent<Animator>();

        m_GunHolder = transform.GetChild(0);

        //MM: Setup the layers to be used for when the player is dashing or not
        m_NormalLayer = LayerMask.NameToLayer(Layers.PlayerNormal);
        m_DashLayer = LayerMask.NameToLayer(Layers.PlayerDash);
        m_LevelLayer = LayerMask.GetMask("Level");

        // Runs in Awake so the player is placed before any Start; needs LevelManager.Instance and
        // its current level to already exist.
        transform.position = LevelManager.Instance.m_CurrentLevel.m_StartPoint.position;
    }

    private void Start() 
    {
        
        //MM: Make the default assumption that the player is not on the wall
        m_IsOnWall = false;

        //MM: Initial setup of cayote time for jumping reasons
        m_CayoteTimer = 0;

        //MM: Initial setup of Dashing allows for free dashes
        m_DashCoolDownTimer = 0;

        //MM: Reset the index when restarting the scene from when we died
        m_WeaponIndex = 0; 

        //MM: Takes into account of the Hang time for the auto fall time
        m_AutoWallFallTime += m_HangTime;

        //MM: Where should we start and how should the player start on the level?
        m_PlayerState = PlayerState.GROUNDED;

        //MM: Used for SATH of calculating what the bounding box position it is so that it can accurately detmine whetehr it is on the ground
        m_GroundedCheckLeft = new Vector3(-m_Collider.bounds.extents.x, -m_Collider.bounds.extents.y, 0);
        m_GroundedCheckRight = new Vector3(m_Collider.bounds.extents.x, -m_Collider.bounds.extents.y, 0);

        //MM: Set the equip to start with from the weapon system
        for(int i = 0; i < 3; i++)
        {
            if(m_Weapons[i].Unlocked()) 
            {
                if(GameUI.Instance != null) 
                {
                    GameUI.Instance.UnlockGun(i, m_Weapons[i].GetSprite());
                }
            }
        }

        // Gun 0 is always equipped at start, even if it reports locked.
        m_WeaponIndex = 0;
        m_Weapons[0].Equip();
        m_Weapons[1].Unequip();
        m_Weapons[2].Unequip();

        // Unlike the loop above, this has no null check, so GameUI must exist when the player
        // starts.
        GameUI.Instance.EquipGun(m_WeaponIndex);
    }

    private void Update() 
    {
        //MM: Is there jump time to apply
        if(m_JumpTimer > 0) 
            m_JumpTimer -= Time.deltaTime;

        //MM: How long until I can do another dash ?
        if(m_DashCoolDownTimer > 0) 
            m_DashCoolDownTimer -= Time.deltaTime;

        //MM: How long can we not be in the air after falling from grounded ?
        if(m_CayoteTimer > 0 && m_IsGrounded == false) 
            m_CayoteTimer-= Time.deltaTime;

        //MM: Used to determine whether to keep firing or not
        Fire();
    }

    private void FixedUpdate() 
    {
        //MM: Given the players state change what needs to be done
        switch(m_PlayerState) 
        {
            case PlayerState.LANDED: 
                {
                    //MM: Make sure that we have the amount of dashes
                    m_AmountOfDashesLeft = m_AmountOfDashes;

                    //MM: Reset
                    m_PreviousXWallLocation = 0.0f;

                    //MM: For jumping after falling from grounded but for not exceeding cayote time
                    m_CayoteTimer = m_CayoteTime;
                        
                    //MM: Immediately will become grounded
                    m_PlayerState = PlayerState.GROUNDED;

                    break;
                }
            case PlayerState.GROUNDED: 
                {
                    CheckForIsOnGround();

                    //MM: Play animation for moving around
                    if(Mathf.Abs(m_MovementAxis.x) > 0.01) 
                    {
                        m_Animator.SetTrigger("Move");
                    }
                    else 
                    {
                        m_Animator.SetTrigger("Idle");
                    }

                    //MM: Move the player on the ground
                    m_Rigidbody.AddForce(new Vector2(m_MovementAxis.x*m_MovemementSpeed, 0), ForceMode2D.Impulse);

                    //MM: Is the player changing direction
                    CheckPlayerFlip();

                    //MM: Apply the Xvelocity cap
                    CapXVelocity(true);

                    //MM: How does one jump - generally 1 way to jump unless it is a special occasion 
                    StandardJump();

                    //MM: Oonly check if when the player is on the ground
                    DashCheck();

                    //MM: If Falls off the handle Falls off
                    if(m_IsGrounded == false) 
                    {
                        m_PlayerState = PlayerState.IN_AIR;
                    }
                    break;
                }
            case PlayerState.IN_AIR: 
                {
                    //MM: Basically the player is just falling with a jump animation for now
                    m_Animator.SetTrigger("Jump");

                    //MM: The player can only do airial movement modifiers
                    m_Rigidbody.AddForce(new Vector2(m_MovementAxis.x*m_AirMovemementSpeed, 0), ForceMode2D.Impulse);

                    //MM: Is the player changing direction
                    CheckPlayerFlip();

                    //MM: Apply the Xvelocity
                    CapXVelocity(false);

                    //MM: We could still be able to jump
                    if(m_CayoteTimer > 0.0f) 
                    {
                        // Coyote jump: still allowed for m_CayoteTime after leaving ground;
                        // StandardJump zeroes the timer so it fires once.
                        StandardJump();
                    }

                    DashCheck();


                    //MM: Figure out if the player is on the ground
                    CheckForIsOnGround();

                    //MM: Is it possible to be on the wall
                    CheckForIsOnWall();

                    //MM: Ran from the jump but if not the gravity factor is changed to the a falling multipler which is greater than 1 if not changed
                    if(m_JumpTimer > 0) 
                    {
                        m_Rigidbody.AddForce(new Vector2(0, m_JumpForce), ForceMode2D.Force);
                    }
                    else 
                    {
                        m_Rigidbody.gravityScale = m_FallingMultiplier;
                    }

                    //MM: If we landed we should then be landed first
                    if(m_IsGrounded) 
                    {
                        m_PlayerState = PlayerState.LANDED;
                    }

                    //MM: If hit the wall hit the wall
                    if(m_IsOnWall)
                    {
                        m_PlayerState = PlayerState.HIT_WALL;
                    }

                    break;
                }
            case PlayerState.START_DASH: 
                {
                    Vector2 vel = m_Rigidbody.velocity;

                    vel.x =  m_FacingDirection == Direction.RIGHT ? m_DashImpulse : -m_DashImpulse;
                    vel.y = 0;

                    //MM: Make sure that new velocity is always set
                    m_Rigidbody.velocity = vel;

                    //MM: Make sure that there is no gravity attempting to take affect
                    m_Rigidbody.gravityScale = 0;
                    // The sprite is hidden during the dash and shown again in END_DASH.
                    m_SpriteRenderer.color = Color.clear;

                    //MM: Play the dash right away
                    SoundManager.Instance.PlayOneShotAtLocation(transform.position, m_DashSFX, AudioGroups.SFX);

                    //MM: Change the damagable layer to Dash
                    gameObject.layer = m_DashLayer;

                    m_DashTimer = m_DashTime;

                    //MM: Move to the dash state next
                    for( int i = 0; i < 3; i++)
                    {
                        m_Weapons[i].Unequip();
                    }

                    m_PlayerState = PlayerState.DASH;

                    break;
                }
            case PlayerState.DASH:
                {
                    // Counted with deltaTime inside FixedUpdate, which Unity reports as the fixed
                    // step here.
                    m_DashTimer -= Time.deltaTime; //MM: Take away the time used to dash

                    if(m_DashTimer < 0.0f) 
                    {
                        m_PlayerState = PlayerState.END_DASH;
                    }
                    break;
                }
            case PlayerState.END_DASH:
                {
                    //MM: Take away all the stuff to dash from the character
                    m_SpriteRenderer.color = Color.white;

                    gameObject.layer = m_NormalLayer;

                    // Gravity is restored to 1, not to the falling multiplier; IN_AIR sets that
                    // again once the jump timer is zero.
                    m_Rigidbody.gravityScale = 1.0f;
                    m_DashCoolDownTimer = m_DashCoolDownTime; //MM: Start the cooldown for the dashing

                    //MM: Go back to the previous gun
                    m_Weapons[m_WeaponIndex].Equip();

                    //MM: Move onto falling 
                    CheckForIsOnGround();
                    CheckForIsOnWall();

                    if(m_IsGrounded) 
                    {
                        m_PlayerState = PlayerState.LANDED;
                    }
                    else if (m_IsOnWall) 
                    {
                        m_PlayerState = PlayerState.HIT_WALL;
                    }
                    else 
                    {
                        m_PlayerState = PlayerState.IN_AIR;
                    }

                    break;
                }
            case PlayerState.HIT_WALL: 
                {
                    // Touching a wall refills dashes like landing does.
                    m_AmountOfDashesLeft = m_AmountOfDashes;

                    // Stops all motion and gravity; while on the wall, velocity is set directly
                    // each tick.
                    m_Rigidbody.velocity = Vector2.zero;
                    m_Rigidbody.gravityScale = 0.0f;

                    m_Animator.SetTrigger("Wall");

                    // A wall grab always starts the release hold from zero.
                    m_InputReleaseTimer = 0;

                    if(Mathf.Abs(transform.position.x - m_PreviousXWallLocation) > 0.3f) 
                    {
                        m_AutoWallFallTimer = m_AutoWallFallTime;
                        m_PreviousXWallLocation = transform.position.x;
                    }

                    m_PlayerState = PlayerState.ON_WALL;
                    break;
                }
            case PlayerState.ON_WALL: 
                {
                    CheckForIsOnGround();

                    //MM: Start the wall falling time
                    m_AutoWallFallTimer -= Time.deltaTime;

                    //MM: Check to see whether the player is hanging on the wall or not

                    float manualFall = 0.0f;
                    float autoFall = 0.0f;

                    //MM: Slow falling if the player is moving down - instead moving in the directions the player wants to
                    if(m_MovementAxis.y < -0.1f) 
                    {
                        manualFall = m_ManualWallFallSpeed*Mathf.Abs(m_MovementAxis.y);
                    }
            
                    //MM: If the timer has ran out then automatically fall -= hang time
                    if(m_AutoWallFallTimer <= (m_AutoWallFallTime - m_HangTime)) 
                    {
                        //MM: Fall passively - acceleration from the curve
                        autoFall = Mathf.Lerp(m_AutoWallFallSpeed, 0, m_FallingCurve.Evaluate(Mathf.Max(m_AutoWallFallTimer / (m_AutoWallFallTime - m_HangTime), 0)));
                    }

                    float finalFall = 0.0f;
                    // The faster of the player's own slide and the auto fall wins.
                    if(manualFall > autoFall)
                    {
                        finalFall = manualFall;
                    }
                    else 
                    {
                        finalFall = autoFall;
                    }

                    // A small sideways push of 3 toward the wall keeps the player pressed against
                    // it.
                    m_Rigidbody.velocity = new Vector2(m_WallDirection == Direction.LEFT ? -3 : 3, -finalFall);

                    //MM: Finally jump from the wal
                    if(m_CanJump) 
                    {
                        // Gravity must return before leaving the wall; it was zeroed in HIT_WALL.
                        m_Rigidbody.gravityScale = 1.0f;

                        // Pushes away from the wall, opposite to m_WallDirection, plus the normal
                        // jump impulse.
                        m_Rigidbody.AddForce(new Vector2(m_WallDirection == Direction.LEFT ? m_WallJumpForce : -m_WallJumpForce, m_JumpImpulse), ForceMode2D.Impulse);
                        m_JumpTimer = m_JumpTime;

                        m_PlayerState = PlayerState.IN_AIR;
                        m_CanJump = false;
                    }

                    //MM: Just falling off the wall because the player is not pushing in the relative direction
                    if((m_MovementAxis.x > 0.5f && m_FacingDirection == Direction.RIGHT)) 
                    {
                        //MM: If One second passes then make sure to reset the timer
                        m_InputReleaseTimer += Time.deltaTime;

                        if(m_InputReleaseTimer > m_InputReleaseTime) {
                            m_Rigidbody.AddForce(new Vector2(1f, 0), ForceMode2D.Impulse);
                            m_PlayerState = PlayerState.IN_AIR;
                        }
                    } 
                    else if(m_MovementAxis.x < -0.5f && m_FacingDirection == Direction.LEFT) 
                    {
                        //MM: If One second passes then make sure to reset the timer
                        m_InputReleaseTimer += Time.deltaTime;

                        if(m_InputReleaseTimer > m_InputReleaseTime) {
                            m_Rigidbody.AddForce(new Vector2(-1f, 0), ForceMode2D.Impulse);
                            m_PlayerState = PlayerState.IN_AIR;
                        }
                    } 
                    else 
                    {
                        m_InputReleaseTimer = 0.0f;
                    }

                    //MM: If the player is moving on the wall from the last recorded vertical state then it should be set to falling
                    if(Mathf.Abs(transform.position.x - m_LastPosition.x) > 0.1f) 
                    {
                        m_PlayerState = PlayerState.IN_AIR;
                    }

                    //MM: Player can never be grounded whilst on the wall
                    if(m_IsGrounded) 
                    {
                        m_PlayerState = PlayerState.LANDED;
                    }

                    //MM: If falls of the wall then should be falling
                    // Cast toward the wall held, as the player faces away from it while on it.
                    m_IsOnWall = Physics2D.Raycast(new Vector2(transform.position.x + (m_WallDirection == Direction.LEFT ? -m_Collider.bounds.extents.x : m_Collider.bounds.extents.x), m_Collider.bounds.center.y), m_WallDirection == Direction.LEFT ? Vector2.left : Vector2.right, 0.1f, m_LevelLayer).collider;
                    if(m_IsOnWall == false)
                    {
                        m_PlayerState = PlayerState.IN_AIR;
                    }
                    break;
                }
        }
        
        //MM: Update last position for the check position check 
        m_LastPosition = transform.position;
    }
    #endregion

    #region Internal Methods
    /// <summary>
    /// Damage is not clamped; the hit that takes health to zero or below reloads the level, and
    /// extra hits before the reload do not reload it again.
    /// </summary>
    public void ApplyDamage(float Damage) 
    {
        m_PlayerHealth -= Damage;

        if(m_PlayerHealth <= 0 && m_PlayerHealth + Damage > 0)
        {
            LevelManager.Instance.Reload(false);
        }
    }

    /// <summary>
    /// Reads the dash flag once; it is cleared even when cooldown or dash count blocks the dash, so
    /// a blocked press is dropped, not queued.
    /// </summary>
    private void DashCheck() 
    {
        //MM: Dash if the dash time is enough - don't need to worry about the state because it will only be ran when the player is on the ground for the first half of the game
        if(m_CanDash) 
        {
            m_CanDash = false;
            if(m_DashCoolDownTimer <= 0 && m_AmountOfDashesLeft > 0) 
            {
                m_AmountOfDashesLeft--;
                m_PlayerState = PlayerState.START_DASH;
            }
        }
    }

    private void CheckPlayerFlip() 
    {
        if(m_MovementAxis.x < -0.1f) 
        {
            //MM: Left
            SetAnimationFlip(Direction.LEFT);
        }
        if(m_MovementAxis.x > 0.1f)
        {
            //MM: Right
            SetAnimationFlip(Direction.RIGHT);
        }
    }

    private void SetAnimationFlip(Direction direction) 
    {
        m_FacingDirection = direction;

        switch(m_FacingDirection) 
        {
            case Direction.LEFT: 
                {
                    m_SpriteRenderer.flipX = true;
                    break;
                }
            case Direction.RIGHT: 
                {
                    m_SpriteRenderer.flipX = false;
                    break;
                }
        }
    }

    private void StandardJump() 
    {
        if(m_CanJump) 
        {
            //MM: Give back the default gravity for the player
            m_Rigidbody.gravityScale = 1.0f;

            m_Rigidbody.AddForce(new Vector2(0, m_JumpImpulse), ForceMode2D.Impulse);
            m_JumpTimer = m_JumpTime;

            //MM: Get rid of cayote time so that it can't jump first-before
            m_CanJump = false;
            m_CayoteTimer = 0;
        }
    }

    private void Fire() 
    {
        if(m_IsFiring) 
        {
            if(m_PlayerState != PlayerState.START_DASH && m_PlayerState != PlayerState.DASH && m_PlayerState != PlayerState.END_DASH) 
            {
                if(m_Weapons[m_WeaponIndex] != null)
                {
                    m_Weapons[m_WeaponIndex].HoldFiring();
                }
            }
        }
    }

    /// <summary>
    /// stopTime applies ground braking. With no input, speed drops by m_StoppingForce each tick,
    /// e.g. 5 with force 2 gives 3, then 1, then 0.
    /// </summary>
    private void CapXVelocity(bool stopTime) 
    {
        Vector2 velocity = m_Rigidbody.velocity;

        //MM: If the player is actively holding down the key
        if(Mathf.Abs(m_MovementAxis.x) > 0.1f) 
        {
            //MM: Obey the cap
            if(Mathf.Abs(velocity.x) > m_MaxXVelocity)
            {
                velocity.x = velocity.x > 0 ? m_MaxXVelocity : -m_MaxXVelocity;
            }
        }
        else 
        {
            //MM: If the player is not holding down the key - left or right - stop the player in thier tracks - only if we are on the ground
            if(stopTime == true) 
            {
                float force = Mathf.Abs(velocity.x);
                force = Mathf.Clamp(force - m_StoppingForce, 0, m_MaxXVelocity); //MM: Rather than how fast the player is - clamp it so that the user does not actually mvoe from one side to another

                //MM: Assign the velocity based on what the sign of the velocity is
                velocity.x = velocity.x > 0 ? force : -force;
            }
        }


        m_Rigidbody.velocity = velocity;
    }

    private void CheckForIsOnGround() 
    {
        //MM: Draw Rays on the left and on the right of the player to check for ground so that the player can not jump off of the edges 
        RaycastHit2D rightHit = Physics2D.Raycast(transform.position+m_GroundedCheckRight, -Vector2.up, m_GroundedOffset, m_LevelLayer);
        if(rightHit.collider) 
        {
            m_IsGrounded = true;
            return;
        }

        RaycastHit2D leftHit = Physics2D.Raycast(transform.position+m_GroundedCheckLeft, -Vector2.up, m_GroundedOffset, m_LevelLayer);
        if(leftHit.collider) 
        {
             m_IsGrounded = true;
            return;
        }

 
        m_IsGrounded = false;


    }

    private void CheckForIsOnWall() 
    {
        RaycastHit2D hit;
        // Casts 0.1 units sideways from the collider edge at mid height, toward the facing side
        // only.
        hit = Physics2D.Raycast(new Vector2(transform.position.x + (m_FacingDirection == Direction.LEFT ? -m_Collider.bounds.extents.x : m_Collider.bounds.extents.x), m_Collider.bounds.center.y), m_FacingDirection == Direction.LEFT ? Vector2.left : Vector2.right, 0.1f, m_LevelLayer);

        if(hit.collider) 
        {
             m_IsOnWall = true;
             m_WallDirection = m_FacingDirection;
             // On a hit the sprite turns to face away from the wall.
             SetAnimationFlip(m_FacingDirection == Direction.LEFT ? Direction.RIGHT : Direction.LEFT);
            return;
        }

       m_IsOnWall = false;
    }

    private void OnTriggerEnter2D(Collider2D collision) 
    {
        if(collision.gameObject.tag == "Bullet") 
        {
            IBulletSetable bullet = collision.GetComponent<IBulletSetable>();

            // Only spent bullets are picked up; each refunds one round to the first gun whose type
            // matches.
            if(bullet.IsActive() == false) {

            //MM: Increment ammo back on whichever gun it was equiped by
            foreach(IFireable gun in m_Weapons){
                if(gun.GetGunType() == bullet.GetBulletType()) {
                    //MM: Reload ammo   - determine whether to ride along the player depending on dash
                    bullet.Recycle(transform);

                    gun.Reload(1);
                    return;
                }
            }

            }
        }
    }
    #endregion

    #region OnInputEvent Methods
    private void OnMove(InputValue value) 
    {
        m_MovementAxis = value.Get<Vector2>();
    }

    /// <summary>
    /// Firing starts only on a new press and never while dashing; releasing always stops HoldFiring
    /// in Update.
    /// </summary>
    private void OnFire(InputValue value) 
    {
        if(m_PlayerState != PlayerState.START_DASH && m_PlayerState != PlayerState.DASH && m_PlayerState != PlayerState.END_DASH) 
        {
            if(m_Weapons[m_WeaponIndex] != null)
            {
                if(m_FireButtonDown == false && value.isPressed) 
                {
                    m_Weapons[m_WeaponIndex].StartFiring();
                    m_IsFiring = true;
                }
            }
        }

        if(!value.isPressed) {
            m_IsFiring = false;
        }

        m_FireButtonDown = value.isPressed;
    }

    private void OnJump(InputValue value) 
    {
        // A new press sets the flag; releasing also cuts short the variable jump height.
        m_CanJump = false;

        if(m_JumpButtonDown == false && value.isPressed) 
        {
            m_CanJump = true;
        }

        if(!value.isPressed) 
        {
            m_JumpTimer = 0;
        }

        m_JumpButtonDown = value.isPressed;
    }

    private void OnDash(InputValue value) 
    {
        m_CanDash = false;

        //MM: Only Allow the key to be pressed once per dash
        if(m_DashButtonDown == false && value.isPressed) 
        {
            m_CanDash = true;
        }

        m_DashButtonDown = value.isPressed;
    }

    //MM: This singles out the current variable
    private void OnEquipGun1(InputValue value) 
    {
        if(m_Weapons[0].Unlocked()) {
            m_WeaponIndex = 0;
            m_Weapons[0].Equip();
            m_Weapons[1].Unequip();
            m_Weapons[2].Unequip();

            GameUI.Instance.EquipGun(m_WeaponIndex);
        }
    }

    private void OnEquipGun2(InputValue value) 
    {
        if(m_Weapons[1].Unlocked()) {
            m_WeaponIndex = 1;
            m_Weapons[0].Unequip();
            m_Weapons[1].Equip();
            m_Weapons[2].Unequip();

            GameUI.Instance.EquipGun(m_WeaponIndex);
        }
    }

    private void OnEquipGun3(InputValue value) 
    {
        if(m_Weapons[2].Unlocked())
        { 
            m_WeaponIndex = 2;
            m_Weapons[0].Unequip();
            m_Weapons[1].Unequip();
            m_Weapons[2].Equip();

            GameUI.Instance.EquipGun(m_WeaponIndex);
        }
    }

    private void OnEquipGun4(InputValue value) 
    {
    }

    /// <summary>
    /// Inputs below 0.2 are ignored, so a centered stick keeps the last aim.
    /// </summary>
    private void OnAimController(InputValue value) 
    {
        Vector2 direction = value.Get<Vector2>();

        if(direction.magnitude > 0.2f)
        {
            // Atan2 gives the angle in radians; Rad2Deg turns it into the z rotation.
            m_GunHolder.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);

            if(direction.x < 0 && !m_bGunFlipped) 
            {
                // The flip only follows the current gun; switching guns does not carry the flip
                // over.
                m_Weapons[m_WeaponIndex].SetSpriteFlip(true);
                m_bGunFlipped = true;
            } 
            else if (direction.x > 0 && m_bGunFlipped) 
            {
                m_Weapons[m_WeaponIndex].SetSpriteFlip(false);
                m_bGunFlipped = false;
            }
        }
    }

    private void OnAimMouse(InputValue value) 
    {
        Vector2 worldPosition =  value.Get<Vector2>();
        // Aims from the screen center, which assumes the camera keeps the player centered.
        worldPosition = worldPosition - new Vector2(Screen.width / 2f, Screen.height / 2f);

        m_GunHolder.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(worldPosition.y, worldPosition.x) * Mathf.Rad2Deg);

        if(worldPosition.x < 0 && !m_bGunFlipped) 
        {
            m_Weapons[m_WeaponIndex].SetSpriteFlip(true);
            m_bGunFlipped = true;
        } 
        else if (worldPosition.x > 0 && m_bGunFlipped) 
        {
                m_Weapons[m_WeaponIndex].SetSpriteFlip(false);
                m_bGunFlipped = false;
        }
    }
    #endregion
}
