/*
 * Drives the runner. FixedUpdate keeps a minimum forward speed on the ground, applies a held jump
 * a little each physics step, picks an animator state and turns distance travelled into points on
 * the ScoreHandler. Input calls jumpStarted and jumpReleased, and kill zones and enemies call die
 * or dieByEnemy; after that, FixedUpdate only keeps the body near the place where it died. spawn
 * and continueRun clear the death flags, and spawn also restores the speed limits saved in Start
 * and restarts the respawn energy sequence.
 */
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
	private const int BASE_RESPAWN_ENERGY = 25;

    public float checkGroundRadius = 0.4f;
    public LayerMask groundLayer;
	private bool grounded;
    /// <summary>
    /// Buffer for the ground check. Only whether the hit count is above zero is used.
    /// </summary>
    private Collider2D[] GroundOverlap;

    float xVelocity = 0f;
    float yVelocity = 0f;

    int _animState = Animator.StringToHash("animState");

    Animator _animator;
    Rigidbody2D _rigidbody;

	public float minXVelocity=1.5f;
	public float xAccelerate = 4;
	public Vector2 maxVelocity=new Vector2 (6f, 5f);

	public Vector2 jumpForce = new Vector2(2f, 10f);
	public float initialJumpPercent=0.2f;
    public Vector2 secondaryJumpForce = new Vector2(1f, 1f);

    bool jumpPress = false;
    float currentVerticalForce;
    float usedVerticalForce = 0f;
    bool secondaryJumpUsed = false;

    private float distanceX;
    private GameObject gameLayer;
    private ScoreHandler scHandle;

    [HideInInspector]
    public bool isCatotonic;

    private bool isDead = false;
    private bool killedByEnemy = false;
    private float deadXPos = 0f;
    public float deadMovingDelta = 0.5f;
    public float deadXVelocity = 1f;

    private float rescMinXVelocity;
    private Vector2 rescMaxVelocity;

    private bool gamePaused = false;



    private int prevRespawnContinueEnergy = BASE_RESPAWN_ENERGY;
    private int nextRespawnContinueEnergy = BASE_RESPAWN_ENERGY;

    /// <summary>
    /// Each read doubles the value and keeps it. Starting from the base of 25, successive reads
    /// return 50, 100, 200 and so on, until spawn resets both fields.
    /// </summary>
    public int RespawnContinueEnergy
    {
        get
        {
            nextRespawnContinueEnergy += prevRespawnContinueEnergy;
            prevRespawnContinueEnergy = nextRespawnContinueEnergy;
            return nextRespawnContinueEnergy;
        }
    }


    public bool GamePaused{
        get 
        { 
            return gamePaused; 
        }
    }

    public bool IsDead 
    {
        get 
        {
            return isDead;
        }
    }

	// Use this for initialization
	void Start () 
    {
        GroundOverlap = new Collider2D[25];

        gameLayer = GameObject.Find("gameLayer");
        scHandle = GetComponent<ScoreHandler>();

		_rigidbody = GetComponent<Rigidbody2D> ();

        rescMinXVelocity = minXVelocity;
        rescMaxVelocity = maxVelocity;

        spawn();

        reanimator();
	}

    public void reanimator()
    { 
        _animator = transform.GetChild(0).GetComponent<Animator>();
    }
	
    void FixedUpdate()
    {
        if (!isDead && !isCatotonic)
        {
            xVelocity = _rigidbody.velocity.x;
            yVelocity = _rigidbody.velocity.y;

            if (jumpPress)
            {
                partialJump(false);
            }

            //check grounded
            if (Physics2D.OverlapCircleNonAlloc(transform.position, checkGroundRadius, GroundOverlap, groundLayer) > 0)
            {
                grounded = true;
            }
            else
            { grounded = false; }

            if (grounded)
            {
                if (xVelocity <= 0f)
                {
                    _animator.SetInteger(_animState, 3);
                }
                else
                {
                    _animator.SetInteger(_animState, 0);
                }

                if(xVelocity<minXVelocity)
                {
                    // Pushes a grounded runner toward minXVelocity a little each step instead of
                    // setting the speed directly. The push stops once the x speed reaches that
                    // floor.
                    _rigidbody.velocity = new Vector2(xVelocity + xAccelerate * Time.deltaTime, yVelocity);
                }

            }
            else
            {
                if (yVelocity>0f)
                {
                    _animator.SetInteger(_animState, 1);
                }
                else
                {
                    _animator.SetInteger(_animState, 2);
                }

            }

            // Score distance is the gameLayer x plus the player x, clamped at zero. For example,
            // 12.4 plus 3.3 gives 15.7, which is stored as 16 points.
            distanceX = gameLayer.transform.position.x + transform.position.x;
            if (distanceX < 0f)
            {
                distanceX = 0;
            }
            scHandle.Points = Mathf.RoundToInt(distanceX);
        }
        else
        {
            // While dead or catatonic, the body is kept within deadMovingDelta of deadXPos.
            // Drifting more than that to one side sets the speed back toward that point, with zero
            // vertical speed.
            if (transform.position.x - deadXPos > deadMovingDelta)
            {
                xVelocity = deadXVelocity * -1f;
                _rigidbody.velocity = new Vector2(xVelocity, 0f);
            }

            if (deadXPos - transform.position.x > deadMovingDelta)
            {
                xVelocity = deadXVelocity;
                _rigidbody.velocity = new Vector2(xVelocity, 0f);
            }
            
        }
    }
	
    public void jumpStarted()
    {
        if(!isDead)
        {
            // grounded comes from the last FixedUpdate. A grounded press starts a held jump and
            // restores the single air jump.
            if (grounded)
            {
                jumpPress = true;

                partialJump(true);
                secondaryJumpUsed = false;
            }
            else 
            {
                if (!secondaryJumpUsed)
                {
                    secondaryJumpUsed = true;

                    Vector2 resultJump;

                    // With the default values, above an x speed of 3 the air jump adds only upward
                    // force (0, 10); otherwise it adds (10, 10).
                    if (xVelocity > maxVelocity.x / 2f)
                    {
                        resultJump = new Vector2(0f, secondaryJumpForce.y * 10f);
                    }
                    else
                    {
                        resultJump = secondaryJumpForce * 10f;
                    }

                    _rigidbody.AddForce(resultJump);
                }
            }
        }
    }


    public void jumpReleased()
    {
        jumpPress = false;
        usedVerticalForce = 0f;
    }

    /// <summary>
    /// The first call adds maxVelocity.y times initialJumpPercent (5 x 0.2 = 1 with the defaults)
    /// plus 2 of forward speed. Each later held step adds jumpForce.y times the step time, 10 x
    /// 0.02 = 0.2 with a 0.02 s step. The running total is capped at maxVelocity.y, so with these
    /// numbers about the twentieth held step adds nothing and releases the jump.
    /// </summary>
    private void partialJump(bool isInitial)
    {
        if (isInitial)
        {
            currentVerticalForce = maxVelocity.y * initialJumpPercent;
            if (xVelocity < maxVelocity.x)
            {
                xVelocity += jumpForce.x;
            }
        }
        else
        {
            currentVerticalForce = jumpForce.y * Time.deltaTime;
        }

        usedVerticalForce += currentVerticalForce;

        if (usedVerticalForce < maxVelocity.y)
        {
            _rigidbody.velocity = new Vector2(xVelocity, yVelocity + currentVerticalForce);
        }
        else
        {
            jumpReleased();
        }
    }

    public void continueRun()
    { 
        isDead = false;
        killedByEnemy = false;
        isCatotonic = false;

        _rigidbody.velocity = new Vector2(0f, 0f);

        secondaryJumpUsed = false;
    }

    public void spawn()
    {
        continueRun(); 
        
        // Undoes any changes made to the speed limits during the run, using the values saved in
        // Start.
        minXVelocity = rescMinXVelocity;
        maxVelocity = rescMaxVelocity;

        prevRespawnContinueEnergy = BASE_RESPAWN_ENERGY;
        nextRespawnContinueEnergy = BASE_RESPAWN_ENERGY;
    }

    public void die()
    {
        if (!isDead)
        {
            if (!killedByEnemy)
            {
                // Without an enemy kill, the body is moved to y -60 and keeps drifting at
                // deadXVelocity. After an enemy kill, the body stops in place.
                transform.position = new Vector2(transform.position.x, -60f);
                dieInternal(deadXVelocity);
            }
            else
            {
                dieInternal();
            }
        }
        
    }

    public void dieByEnemy()
    {
        // Only freezes control and sets animator state 4. die must still be called to mark the
        // player dead.
        isCatotonic = true;
        killedByEnemy = true;

        _animator.SetInteger(_animState, 4);
    }

    private void dieInternal()
    {
        dieInternal(0f);
    }

    private void dieInternal(float xVel)
    {
        isDead = true;

        deadXPos = transform.position.x;

        xVelocity = xVel;
        _rigidbody.velocity = new Vector2(xVelocity, 0f);

        // isDead is already true here, so pauseGame only flips gamePaused and leaves
        // Time.timeScale unchanged.
        pauseGame();
    }

    public void pauseGame()
    {
        // While alive, this toggles the time scale between 0 and 1 along with the flag. While
        // dead, only the flag flips.
        if(!isDead)
        {
            if (gamePaused)
            {
                Time.timeScale = 1f;
                gamePaused = !gamePaused;
                return;
            }
            else
            {
                Time.timeScale = 0f;
            }
        }

        gamePaused = !gamePaused;
    }

    public void increaseSpeed(float value)
    {
        float xVel = value * jumpForce.x;

        // Keeps the resulting speed from going below zero. At an x speed of 3 with a value of -2,
        // xVel is -4, so the change is clamped to -3 and the speed ends at 0.
        if (xVel + _rigidbody.velocity.x < 0f)
        {
            xVel = _rigidbody.velocity.x * (-1f);
        }

        _rigidbody.velocity += new Vector2(xVel, 0f);
    }
}
