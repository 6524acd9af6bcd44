/*
 * Applies a sound on or off setting kept in PlayerPrefs to the global AudioListener volume and
 * shows the toggle button for the opposite state.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	private GameObject soundOnButton;
	private GameObject soundOffButton;

	void Start () {
		Transform cur;
		for (int i=0; i<this.transform.childCount; i++) {
			cur = this.transform.GetChild(i);
			// Buttons are found by exact child name; if either is missing the volume still changes
			// but the buttons stay as they are.
			if ("soundOnButton".Equals(cur.name)) {
				soundOnButton = cur.gameObject;
			}
			if ("soundOffButton".Equals(cur.name)) {
				soundOffButton = cur.gameObject;
			}
		}
		checkTheSound();
	}

	void OnEnable() {
		checkTheSound();
	}
	
	public void checkTheSound() {
		float soundVol = PlayerPrefs.GetFloat(SettingsConsts.SOUND_VOLUME);
		// Only exactly 1 turns sound on; any other stored value, including the 0 GetFloat returns
		// for a missing key, mutes.
		if (soundVol==1) {
			soundEnable(true);
		} else {
			soundEnable(false);
		}
	}
	
	public void soundEnable(bool enabled) {
		if (enabled) {
			AudioListener.volume = 1;
			if (soundOffButton!=null && soundOnButton!=null) {
				soundOffButton.SetActive(true);
				soundOnButton.SetActive(false);
			}
		} else {
			AudioListener.volume = 0;
			if (soundOffButton!=null && soundOnButton!=null) {
				soundOffButton.SetActive(false);
				soundOnButton.SetActive(true);
			}
		}
		// The volume is written back on every call, so the stored value set here is 0 or 1.
		PlayerPrefs.SetFloat(SettingsConsts.SOUND_VOLUME, AudioListener.volume);
	}
}
