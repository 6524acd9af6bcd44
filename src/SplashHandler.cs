/*
 * Runs the splash screen: Start fades in from black and gathers the logo and audio sources, and
 * the first Update picks the next scene once. The first launch goes to CityScene and marks the
 * game as played, a notified and ready gift goes to GiftScene, and otherwise the main menu loads.
 * flashOn and flashOff blink the logo and play the next of five sounds.
 */
using UnityEngine;

public class SplashHandler : MonoBehaviour {
	
	private FadeScreenScript fss;
	private SpriteRenderer logoRend;
	private AudioSource[] _audioSources;
     
	public float waitInterval;
	
	private int currentSource;
	
	private bool selectionDone;
	
	void Start () {
		fss = GetComponent<FadeScreenScript>();
		// alpha is still -1 here, so FadeToClean starts from full black.
		fss.FadeToClean();
		logoRend = GameObject.Find("TalteVanLogo").GetComponent<SpriteRenderer>();
		_audioSources = GetComponents<AudioSource>();
	}

	void Update() {
		if (!selectionDone) {
			// The flag is set first so the decision and the scene load happen only on the first
			// frame.
			selectionDone = true;
			string alreadyPlayed = PlayerPrefs.GetString(SettingsConsts.ALREADY_PLAYED);
			if (!"Y".Equals(alreadyPlayed)) {
				PlayerPrefs.SetString(SettingsConsts.ALREADY_PLAYED, "Y");
				// Saved at once so the first-run mark is kept even if the app quits during
				// loading.
				PlayerPrefs.Save();
				LevelManager.Load("CityScene", false);
			} else {
				string giftActivated = PlayerPrefs.GetString(SettingsConsts.NOTIFED_ABOUT_GIFT);
				if ("NOTIFIED".Equals(giftActivated) && GiftHandler.isGiftReady()) {
					LevelManager.Load("GiftScene", false);
				} else {
					LevelManager.Load("MainMenuScene", false);
				}
			}
		}
	}
	
	private void flashOn() {
		logoRend.color = new Color(1, 1, 1, 1);
		// The index cycles 1, 2, 3, 4, 0, so five AudioSources are needed; a source already
		// playing is not restarted.
		currentSource++;
		if (currentSource>4) {
			currentSource=0;
		}
		if (!_audioSources[currentSource].isPlaying) {
			_audioSources[currentSource].Play();
		} 
	}
	
	private void flashOff() {
		logoRend.color = new Color(1, 1, 1, 0);
		currentSource++;
		if (currentSource>4) {
			currentSource=0;
		}
		if (!_audioSources[currentSource].isPlaying) {
			_audioSources[currentSource].Play();
		}
	}
}
