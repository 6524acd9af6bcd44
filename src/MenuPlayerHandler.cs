/*
 * Runs the menu cat back and forth: it moves at playerSpeed, and pauseRun, called from menu
 * triggers, stops it, sets animation state 3 and resumes 1 to 3 seconds later, turned around if
 * asked. isRunPaused stays set until one second after the run resumes.
 */
using UnityEngine;

public class MenuPlayerHandler : MonoBehaviour {
	public float playerSpeed = 1;
	
	private GameObject _player;
	private Rigidbody2D _playerRB;
	private Animator _animator;
	
	private bool changeDirection = true;
	
	public bool isRunPaused = false;
	
	private int _animState = Animator.StringToHash("animState");

	void Start () {
		_player = GameObject.Find ("Player");
		_playerRB = _player.GetComponent<Rigidbody2D>();
		reanimator();
		_playerRB.velocity = new Vector2(playerSpeed, 0);
	}
	
	public void reanimator() {
		// The Animator comes from the first child, not from this object.
		_animator = this.transform.GetChild (0).GetComponent<Animator>();
	}

	public void pauseRun(bool isChangeDirection) {
		_animator.SetInteger(_animState, 3);
		changeDirection = isChangeDirection;
		// Kinematic so physics no longer moves the body while it waits.
		_playerRB.isKinematic = true;
		_playerRB.velocity = Vector2.zero;
		isRunPaused = true;
		// The int overload of Random.Range excludes its upper bound, so the wait is 1, 2 or 3
		// seconds.
		Invoke("startRun", Random.Range(1, 4));
	}
	
	private void startRun() {
		_animator.SetInteger(_animState, 0);
		if (changeDirection) {
			// Negating both the speed and the x scale reverses the run and mirrors the sprite
			// together.
			playerSpeed = playerSpeed*-1f;
			_player.transform.localScale = new Vector3(_player.transform.localScale.x*-1, _player.transform.localScale.y, _player.transform.localScale.z);
		}
		_playerRB.isKinematic = false;
		_playerRB.velocity = new Vector2(playerSpeed, 0);
		// The one-second grace lets the player clear the trigger it stopped in before another
		// pause can start.
		Invoke("pauseRunEnded", 1);
	}
	
	private void pauseRunEnded() {
		isRunPaused = false;
	}

}
