/*
 * Freezes game time and hides the pause button on start, then on the first tap or mouse release
 * restores time, shows the button and deactivates itself.
 */
using UnityEngine;

public class LearningHandler : MonoBehaviour {

    private bool isMobile = true;
    public GameObject pauseButton;

	// Use this for initialization
	void Start () {
	    // The editor counts as non-mobile.
	    if (Application.isEditor || !Application.isMobilePlatform) {
            isMobile = false;
        }
        Time.timeScale = 0;
        pauseButton.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        if (isMobile) {
            int fingerCount = Input.touchCount;
            // Reads the last touch; with no touches the index becomes -1 and the check below
            // skips.
            fingerCount--;
            if (fingerCount >= 0)
            {
                if (Input.GetTouch(fingerCount).phase == TouchPhase.Ended)
                {
                    handleInteraction();
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            handleInteraction();
        }
    }

    private void handleInteraction() {
        Time.timeScale = 1;
        pauseButton.SetActive(true);
        this.gameObject.SetActive(false);
    }
}
