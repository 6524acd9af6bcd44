/*
 * Animates the main menu backdrop and serves its buttons. FixedUpdate drifts the moon and a moving
 * star, Update cross-fades two star layers, and OnGUI rechecks every 30 seconds whether the gift
 * button should show. Start finds the scene objects by name, calls
 * PlayGamesActivator.unlockAllStaff when every costume is open, and shows a bottom banner when a
 * BannerHandler instance exists.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class MainMenuHandler : MonoBehaviour {
	public Vector2 moonBorderPoint;
	
	public float moonSpeed = 0.1f;
	
	private int moonYSign = 1;
	
	private Transform moon;
	
	private Vector3 moonStartPos;
	
	public float starsAppearing = 0.1f;
	
	private int sign = 1;
	
	private SpriteRenderer stars1;
	private SpriteRenderer stars2;
	
	private float starsAlphaLevel = 0;
	
	private Transform starVoyadger;
	
	public float voyadgerSpeed = -1f;
	public float outOfBounceVoyd = -10f;

	public GameObject giftButton;

	/// <summary>
	/// Time of the last gift check, read by the 30-second timer in OnGUI.
	/// </summary>
	private float m_prevTime;
	
	public void LoadCreditsLevel() {
		LevelManager.Load ("CreditsScene");
	}
	
	public void doExit(){
		Application.Quit();
	}
	
	public void doExit2MainMenu() {
		LevelManager.Load("MainMenuScene");
	}

	void refreshGiftButton() {
		if (giftButton!=null) {
			if (GiftHandler.isGiftReady()) {
				giftButton.SetActive(true);
			} else {
				giftButton.SetActive(false);
			}
		}
	}
	
	void Start () {
		moon = GameObject.Find("menu_moon").transform;
		moonStartPos = moon.position;
		stars1 = GameObject.Find("menu_stars_1").GetComponent<SpriteRenderer>();
		stars2 = GameObject.Find("menu_stars_2").GetComponent<SpriteRenderer>();
		// stars2 starts fully transparent to match starsAlphaLevel 0; stars1 keeps its own colour
		// until the first Update.
		stars2.color = new Color(1, 1, 1, starsAlphaLevel);
		starVoyadger = GameObject.Find ("menu_star_voyadger").transform;
		if (CostumeSelector.isAllOpened()) {
			PlayGamesActivator.unlockAllStaff();
		}
		refreshGiftButton();
		m_prevTime = Time.time;
        if (BannerHandler.instance!=null) {
            BannerHandler.instance.RequestBanner(AdPosition.Bottom);
            BannerHandler.instance.Show();
        }
    }

    void OnGUI() {
		// OnGUI can fire several times a frame, but the timer limits the gift check to once per 30
		// seconds.
		if (Time.time-m_prevTime>30f) {
			m_prevTime=Time.time;
			refreshGiftButton();
		}
	}
	
	void FixedUpdate () {
		// The moon rises or falls at one fifth of its horizontal speed; inside FixedUpdate
		// Time.deltaTime is the fixed step.
		moon.position = new Vector3(moon.position.x+moonSpeed*Time.deltaTime, moon.position.y+moonYSign*moonSpeed/5*Time.deltaTime, moon.position.z);
		// Above the border the vertical sign flips, sending the moon back down.
		if (moon.position.y > moonBorderPoint.y) {
			moonYSign = -1*moonYSign;
		}

		// Past the right border the moon returns to its start position, heading upward again.
		if (moon.position.x > moonBorderPoint.x) {
			moonYSign = 1;
			moon.position = moonStartPos;
		}
		
		starVoyadger.position = new Vector3(starVoyadger.position.x+voyadgerSpeed*Time.deltaTime, starVoyadger.position.y, starVoyadger.position.z);
		if (starVoyadger.position.x<outOfBounceVoyd) {
			// Once past the left bound, the star respawns at a random x between 20 and 50 and y
			// between -0.5 and 2.
			starVoyadger.position = new Vector3(Random.Range(20f, 50f), Random.Range(-0.5f, 2f), starVoyadger.position.z);
		}
	}
	
	void Update() {
		// Stars fade between two layers; the sign turns down at 1 and up at 0.
		if (starsAlphaLevel>=1 || starsAlphaLevel<=0) {
			sign = starsAlphaLevel>=1 ? -1 : 1;
		}
		// With starsAppearing 0.1 a full fade from 0 to 1 takes 10 seconds.
		starsAlphaLevel = starsAlphaLevel + sign*starsAppearing*Time.deltaTime;
		// The two layers get complementary alphas, so their opacities sum to 1.
		stars1.color = new Color(1, 1, 1, 1-starsAlphaLevel);
		stars2.color = new Color(1, 1, 1, starsAlphaLevel);
	}
}
