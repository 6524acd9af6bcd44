/*
 * A menu trigger that pauses the menu player when it enters, asking it to turn around if
 * isChangeDirection is set.
 */
using UnityEngine;

public class MainMenuColliderHandler : MonoBehaviour {
	
	public bool isChangeDirection = true;
	
	private GameObject _player;
	private MenuPlayerHandler _playerHandler;

	void Start () {
		_player = GameObject.Find("Player");
		_playerHandler = _player.GetComponent<MenuPlayerHandler>();
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag=="Player") {
			// isRunPaused stays true for one second after the run resumes, so the player can leave
			// this trigger without being stopped again.
			if (!_playerHandler.isRunPaused) { 
				_playerHandler.pauseRun(isChangeDirection);
			}
		}
	}
}
