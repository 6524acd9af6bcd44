/*
 * Handles the player's death in a run by offering a paid continue or ending the run. playerDie
 * pauses the game, shows a question panel and starts a seven-second real-time countdown;
 * positiveAnswer spends the energy, pushes the NLO and enemies back and glides the player to
 * ground found ahead, after which Update resumes the run, while negativeAnswer, Escape or the
 * countdown end it. offerToken ties each countdown to its offer so an answer cancels it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RespawnHandler : MonoBehaviour {
	
	public LevelType levelType;
	private ScoreHandler scHandle;
	private GameObject player;
	private PlayerHandler plHandle;

	private GameObject nlo;
	private NLOHandler nloHandler;
	
	public GameObject questionPanel;
	
	public GameObject gamePanel;
	
	public Text respawnEnergyText;
	
	public Slider progressBar;
	
	public GameObject deathMenu;
	
	private int neededRespawnEnergy;
	
	public LayerMask groundLayer; 
	
	/// <summary>
	/// Time scale in force before the pause, restored by unpause.
	/// </summary>
	private float rescTimeScale;

	private Vector3 playerDiePos;

	private Camera2DFollow _c2f;

	private bool playerLerp;
	private Vector3 curLerpPos;

	/// <summary>
	/// Random value of the current offer, or -1 once answered; a countdown acts only while it still
	/// matches its own token.
	/// </summary>
	private float offerToken;
	
	private void Start() {
		player = GameObject.Find("Player");
		plHandle = player.GetComponent<PlayerHandler>();
		scHandle = player.GetComponent<ScoreHandler>();
		nlo = GameObject.Find("NLO");
		if (nlo!=null) {
			nloHandler = nlo.GetComponent<NLOHandler>();
		}
		questionPanel.SetActive(false);
		_c2f = Camera.main.GetComponent<Camera2DFollow>();
	}
	
	private void Update() {
		// Escape counts as a refusal only while the question is shown.
		if (Input.GetKeyDown(KeyCode.Escape) && questionPanel.activeSelf) {
			negativeAnswer();
		}
		if (playerLerp) {
			// The step is per frame, not per time, so the glide runs while timeScale is still 0.
			player.transform.position = Vector3.MoveTowards(player.transform.position, curLerpPos, 0.15f);
			if (Vector3.Distance(player.transform.position, curLerpPos)<0.15f) {
				playerLerp = false;
				player.transform.position = curLerpPos;
				// Run and time resume only on arrival, so the player is not simulated mid-glide.
				plHandle.continueRun();
				unpause();
			}
		}
	}

	public void playerDie() {
		neededRespawnEnergy = plHandle.RespawnContinueEnergy;
		playerDiePos = player.transform.position;
		// A continue is offered only when the player has the energy, the price is below 10000, and
		// the score beats 100 points or the stored high score.
		if (scHandle.Energy>=neededRespawnEnergy && neededRespawnEnergy<10000) {
			if (scHandle.Points>100 || scHandle.Points>ScoreHandler.getHighScoreFromDB(levelType)) {
				rescTimeScale = Time.timeScale;
				// timeScale 0 freezes the run; the countdown uses unscaled time, so it still
				// advances.
				Time.timeScale = 0;
				respawnEnergyText.text = neededRespawnEnergy.ToString();
				questionPanel.SetActive (true);
				gamePanel.SetActive (false);
				offerToken = Random.Range(0f, 1f);
				// If no answer changes offerToken within 7 seconds, negativeAnswer is called by
				// name.
				InvokeRealTime("negativeAnswer", 7f, offerToken);
			} else {
				playerDeath();
			}
		} else {
			playerDeath();
		}
	}
	
	private void playerDeath () {
		scHandle.sendToHighScore(levelType);
		plHandle.die();
		player.SetActive(true);
		deathMenu.SetActive(true);
	}
	
	public void positiveAnswer() {
		offerToken = -1;
		questionPanel.SetActive (false);
		// Energy is charged only here, by exactly the price shown on the panel.
		scHandle.Energy = scHandle.Energy-neededRespawnEnergy;
		if (nlo!=null) {
			nloHandler.releaseCat ();
			// The NLO is moved 10 units left and reset to its initial speed.
			nlo.transform.position = nlo.transform.position + new Vector3(-10f, 0f, 0f);
			nloHandler.CurrentSpeed = nloHandler.initialSpeed;
		}
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject e in enemies) {
			// Every Enemy-tagged object is pushed 20 units left.
			e.transform.position +=((Vector3.left)*20f);
		}
		playerLerp = true;
		// Starts the glide; Update ends it at this position.
		curLerpPos = foundForwardGround();
	}
	
	public void negativeAnswer() {
		// Clearing the token stops any countdown still waiting on this offer.
		offerToken = -1;
		unpause();
		playerDeath();
	}

	public void InvokeRealTime(string functionName, float delay, float token) {
		StartCoroutine(InvokeRealTimeHelper(functionName, delay, token));
	}

	IEnumerator InvokeRealTimeHelper(string functionName, float delay, float token)
	{
		float timeElapsed = 0f;
		progressBar.maxValue = delay;
		progressBar.value = timeElapsed;
		// The loop quits early when an answer changes offerToken, and then no call is made.
		while(timeElapsed < delay && token == offerToken)
		{
			// adjust with Time.timeScale if you don't want to use real time
			timeElapsed += Time.unscaledDeltaTime;
			progressBar.value = timeElapsed;
			yield return null;
		}
		
		if (token == offerToken) {
			// SendMessage finds the method by name on this GameObject's components, private ones
			// included.
			SendMessage(functionName);
		}
	}
	
	private void unpause() {
		Time.timeScale = rescTimeScale;
		player.SetActive(true);
		questionPanel.SetActive (false);
		gamePanel.SetActive (true);
	}

	/// <summary>
	/// Searches ahead of the death point in up to 21 columns, each half a unit right of the last,
	/// starting 7 units above the death height. In each column it casts a 1-unit ray down on
	/// groundLayer up to 32 times, stepping a third of a unit lower between casts but not below the
	/// camera's lower border. With no hit anywhere it falls back to the player's position. Example:
	/// a death at (5, 0) gives the first column at (5.5, 7), or at (5, 7) when isCatotonic.
	/// </summary>
	private Vector3 foundForwardGround() {
		float camBottomBorder = _c2f.minY - 1.28f;
		bool groundFinded = false;
		bool overloaded = false;
		int tryCounter = 0;
		Vector3 destForwardPos = playerDiePos+(Vector3.up*7);
		float yOffset = destForwardPos.y;
		if (!plHandle.isCatotonic) {
			destForwardPos += Vector3.right/2;
		}
		while (!groundFinded && !overloaded) {
			tryCounter++;
			// The check comes after the increment, so the 21st column is still searched before the
			// loop ends.
			if (tryCounter>20) {
				overloaded = true;
			}
			// Each column restarts from the same height.
			destForwardPos = new Vector3(destForwardPos.x, yOffset, destForwardPos.z);
			for (int i=0; i<=31; i++) {
				if (!groundFinded) {
					RaycastHit2D hit = Physics2D.Raycast(destForwardPos, Vector2.down, 1, groundLayer);
					if (hit.collider!=null) {
						groundFinded=true;
					} else {
						// At the border the point stops moving, so the remaining casts repeat at
						// that spot.
						if (destForwardPos.y>camBottomBorder) {
							destForwardPos += Vector3.down/3;
						}
					}
				}
			}
			if (!groundFinded) {
				destForwardPos += Vector3.right/2;
			}
		}
		if (!groundFinded) {
			Debug.Log("Unable found forward ground!");
			destForwardPos = player.transform.position;
		}
		// Places the player one unit above the point whose ray found ground.
		destForwardPos += Vector3.up;
		return destForwardPos;
	}
}
