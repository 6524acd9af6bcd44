/*
 * Shows Unity Ads rewarded videos and acts on how each one ends. Both public entry points build
 * ShowOptions with their own result callback and pass them to one shared show routine. The only
 * difference between them is what a finished video triggers: a coin prize for ShowRewardedAd, or a
 * level reload for RetryLockedLevel. Analytics logging is optional throughout; when the GAv4
 * object is absent, skipped and failed results are written to the Unity console instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ADHandler : MonoBehaviour
{
    private GoogleAnalyticsV4 googleAnalytics;
    private ScoreHandler scHandle;
    public int videoCost = 20;
    public GameObject rewardCarrier;
    /// <summary>
    /// Set in Start from rewardCarrier. It stays null when no carrier object is assigned or the
    /// object has no PrizeCarrier component, and then a finished video pays coins straight into
    /// ScoreHandler.
    /// </summary>
    private PrizeCarrier carrier;

    // Use this for initialization
    void Start () {
        // Requires an object named Player with a ScoreHandler, which the reward handler uses for
        // coins and high scores.
        this.scHandle = GameObject.Find ("Player").GetComponent< ScoreHandler >();

        GameObject ga = GameObject.Find ("GAv4");

        if (ga != null) {
            googleAnalytics = ga.GetComponent< GoogleAnalyticsV4 >();
        }


        if (this.rewardCarrier != null) {
            this.carrier = this.rewardCarrier.GetComponent<PrizeCarrier> ();
        } else {
            this.carrier = null;
        }
    }

    public void RetryLockedLevel() 
    {	
        ShowOptions options = new ShowOptions();
        options.resultCallback = this.HandleShowResultForRetryLevel;
        ShowRewardedAdInternal (options);
    }

    public void ShowRewardedAd()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = this.HandleShowResult;
        ShowRewardedAdInternal (options);

    }

    /// <summary>
    /// Does nothing when the rewardedVideo placement is not ready, so no callback fires and no
    /// reward follows. Any exception from the ad calls is caught and only logged.
    /// </summary>
    private void ShowRewardedAdInternal(ShowOptions options)
    {
        try {
            if (Advertisement.IsReady("rewardedVideo")) {

                if (this.googleAnalytics != null) {
                    this.googleAnalytics.LogEvent ("ADHandler", "Called", "Rewarded Video", 1);
                }

                Advertisement.Show("rewardedVideo", options);
            }
        } catch {
            if (this.googleAnalytics != null) {
                this.googleAnalytics.LogEvent ("ADHandler", "Result", "Fail while calling", 1);
            }
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (this.googleAnalytics != null) {
                    this.googleAnalytics.LogEvent ("ADHandler", "Result", "Success shown", 1);
                }

                // With a carrier, the prize object is moved to the main camera's x and y, keeps
                // its own z, shows videoCost on its label and runs its animation. Without one, the
                // coins are credited at once.
                if(this.carrier != null) {

                    this.rewardCarrier.SetActive (true);
                    this.carrier.PrizeCost = this.videoCost;
                    this.rewardCarrier.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, this.rewardCarrier.transform.position.z);
                    this.rewardCarrier.GetComponentInChildren<Text> ().text = this.videoCost.ToString ();

                    this.carrier.run ();

                } else {
                    this.scHandle.Coins += this.videoCost; 
                }

                // Runs after both reward paths, not only after the direct coin credit.
                scHandle.sendToHighScore (LevelType.None);

                break;
            case ShowResult.Skipped:
                if (this.googleAnalytics != null) {
                    this.googleAnalytics.LogEvent ("ADHandler", "Result", "Skipped", 1);
                } else {
                    Debug.Log("The ad was skipped before reaching the end.");
                }
                break;
            case ShowResult.Failed:
                if (this.googleAnalytics != null) {
                    this.googleAnalytics.LogEvent ("ADHandler", "Result", "Failed to show", 1);
                } else {
                    Debug.LogError("The ad failed to be shown.");
                }
                break;
        }
    }

    private void HandleShowResultForRetryLevel(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (this.googleAnalytics != null) {
                    this.googleAnalytics.LogEvent ("ADHandler", "Result", "Success shown", 1);
                    this.googleAnalytics.LogEvent ("ADHandler", "Result", "Retry Level Ad", 1);
                }

                // A finished video reloads the current level through the LevelCreatorBase on the
                // main camera; with no main camera, nothing is reloaded.
                Camera camera = Camera.main;
                if (camera != null) {
                    LevelCreatorBase levelCreator = camera.GetComponent<LevelCreatorBase> ();
                    levelCreator.ReloadLevel ();
                }

                break;
            case ShowResult.Skipped:
                if (this.googleAnalytics != null) {
                    this.googleAnalytics.LogEvent ("ADHandler", "Result", "Skipped", 1);
                } else {
                    Debug.Log("The ad was skipped before reaching the end.");
                }
                break;
            case ShowResult.Failed:
                if (this.googleAnalytics != null) {
                    this.googleAnalytics.LogEvent ("ADHandler", "Result", "Failed to show", 1);
                } else {
                    Debug.LogError("The ad failed to be shown.");
                }
                break;
        }
    }

    void registerPressedButton(string buttonName)
    {
    }
}
