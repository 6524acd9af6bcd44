/*
 * Walks an enemy back and forth over ground, turning at ledges and walls, but only while it is on
 * screen and not paused. While off screen its rigidbody is kinematic and its animation state is
 * reset. When a living player enters its trigger, it freezes, plays animation state 3, asks for a
 * delayed screenshot and tells the player it was hit. After 1.5 seconds it reports the death to
 * the respawn handler.
 */
using UnityEngine;

public class EnemyHandler : MonoBehaviour {

    public LayerMask groundLayer;
    public float velocityX=1, xDiff = 0.2f, rayDist = 0.7f;
    /// <summary>
    /// Always +1 or -1, and flipped only by ChangeDirection together with the sign of the sprite's
    /// x scale.
    /// </summary>
    private int direction = 1;
    private Vector2 currPos, raycastDownDirection, raycastForwardDirection;
    private bool isVisible, paused;

    //Cached vars
    private Rigidbody2D _rigidbody;
    private PlayerHandler plHandle;
    private ScreenshotManager sm;

    //fields to set the animator in relevant state
    private Animator _animator;
    private int _animState = Animator.StringToHash("animState");
    private RespawnHandler respawnHandler;
	// Use this for initialization
	void Start () {
        _rigidbody = GetComponent<Rigidbody2D>();
        plHandle = GameObject.Find("Player").GetComponent<PlayerHandler>();
        sm = GameObject.Find("gameLayer").GetComponent<ScreenshotManager>();
        _animator = GetComponent<Animator>();
        respawnHandler = GameObject.FindGameObjectWithTag("ContinueRunQuestionPan").GetComponent<RespawnHandler>();
    }
	
	// Update is called once per frame
	void Update () {
        if (isVisible && !paused)
        {
            currPos = new Vector2(transform.position.x + xDiff * direction, transform.position.y);
            // The down ray slants forward: with xDiff 0.2 facing right it is (1.2, -1), so it
            // tests the ground just ahead.
            raycastDownDirection = new Vector2((1 + xDiff) * direction, -1);
            raycastForwardDirection = new Vector2(direction, 0);

            // No ground below means a ledge; otherwise a wall ahead also turns the enemy.
            if (Physics2D.Raycast(currPos, raycastDownDirection, rayDist, groundLayer).collider == null)
            {
                ChangeDirection();
            }
            else
            {
                if (Physics2D.Raycast(currPos, raycastForwardDirection, rayDist, groundLayer).collider != null)
                {
                    ChangeDirection();
                }
            }

            transform.position = new Vector3(transform.position.x + velocityX * direction * Time.deltaTime, transform.position.y, transform.position.z);

        }
    }

    #region helper functions
    private void ChangeDirection()
    {
        transform.localScale = new Vector3((transform.localScale.x)*(-1), transform.localScale.y, 1f);
        direction = direction * (-1);
    }

    #endregion

    #region Unity Callbacks
    void OnBecameVisible()
    {
        isVisible = true;
        _rigidbody.isKinematic = false;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.isKinematic = true;
        // Clearing the pause here lets an enemy frozen by an attack patrol again once it
        // reappears.
        paused = false;
        _animator.SetInteger(_animState, 0);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !plHandle.IsDead && !plHandle.isCatotonic) {            
            sm.DelayedScreenshot(0.9f);
            paused = true;
            _animator.SetInteger(_animState, 3);
            plHandle.dieByEnemy();
            // Called by name, so renaming killPlayer stops this call without any error.
            Invoke("killPlayer", 1.5f);
        } 
    }
    #endregion
    private void killPlayer()
    {
        respawnHandler.playerDie();
        PlayGamesActivator.unlockEnemyWins();
    }
}
