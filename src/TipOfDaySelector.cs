/*
 * Leaves one randomly chosen child active as the tip of the day and hides the banner.
 */
using UnityEngine;

public class TipOfDaySelector : MonoBehaviour {

	void Start () {
		int countOfChildren = this.transform.childCount;
		// The int overload excludes the upper bound, so each child index is equally likely.
		int selectedChild = Random.Range(0, countOfChildren);
		for (int i=0; i<countOfChildren; i++) {
			if (i!=selectedChild) {
				this.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
        if (BannerHandler.instance != null)
        {
            BannerHandler.instance.Hide();
        }
    }
}
