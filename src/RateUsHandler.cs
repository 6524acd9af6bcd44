/*
 * Decides whether to show a rate prompt and records the answer in PlayerPrefs: rating or declining
 * sets a flag that blocks every later prompt, and reminding later stores a time one day ahead
 * before which canRate returns false. Each answer saves the prefs, hides the panel and shows
 * nextGiftButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RateUsHandler : MonoBehaviour {

	public GameObject nextGiftButton;

	private static string RATED = "alreadyrated";
	private static string REMINDAFTER = "remindmindate";
	public static bool canRate() {
		bool result = true;
		if (PlayerPrefs.HasKey(REMINDAFTER)) {
			string remindTime = PlayerPrefs.GetString(REMINDAFTER);
			long rTime = 0;
			// An empty stored time is treated as 15 minutes from now, so it blocks the prompt.
			if (!string.Empty.Equals(remindTime) && remindTime!=null) {
				rTime = System.Convert.ToInt64(remindTime);
			} else {
				rTime = DateTime.Now.AddMinutes(15).ToBinary();
			}
			// Times are stored as DateTime.ToBinary values; the prompt stays blocked until the
			// current time passes the stored one.
			if (DateTime.Compare(DateTime.Now, DateTime.FromBinary(rTime))<=0) {
				result = false;
			}
		}
		if (PlayerPrefs.HasKey(RATED)) {
			result = false;
		}
		Debug.Log(result.ToString());
		return result;
	}

	void Start () {
	
	}
	
	public void RateUs() {
		// The flag's value is never read; canRate checks only that the key exists.
		PlayerPrefs.SetString(RATED, "YES");
		Application.OpenURL("market://details?id=ru.taltevan.catrunner");
		hideThis();
	}
	
	public void RemindLater() {
		DateTime dtPostpone = DateTime.Now.AddDays(1);
		PlayerPrefs.SetString(REMINDAFTER, dtPostpone.ToBinary().ToString());
		hideThis();
	}
	
	public void Decline() {
		PlayerPrefs.SetString(RATED, "DECLINED");
		hideThis();
	}

	private void hideThis() {
		PlayerPrefs.Save();
		this.gameObject.SetActive(false);
		nextGiftButton.SetActive(true);
	}
}
