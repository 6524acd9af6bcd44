/*
 * Sets up the death screen: it picks which single bonus button to offer, shows the distance
 * reached and, on a locked level, decides which restart option to allow. init runs on Start and on
 * every enable. It reads the lock state from a LevelLocker on the same object and the score from
 * the ScoreHandler on the Player object, then reselectButtons makes a weighted random pick. The
 * banner ad is shown while the screen is enabled and hidden when it is disabled. Pressing the
 * coins button marks the video as watched and rerolls the choice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AfterLiveBonusSelector : MonoBehaviour {

    public GameObject giftButton;
    public GameObject prizeButton;
    public GameObject coinsButton;
    public GameObject tryButton;
    public GameObject restartButton;
    public GameObject returnMMButton;
    public GameObject restart4VideoButton;
    public GameObject nextGiftAfterText;
    public GameObject nextGiftAfterPreText;
    private string originalNextGiftText;
    public GameObject resultText;
    private bool videoAlreadyShown;
    private ScoreHandler scHandle;
    private bool levelLocked;
    private bool allLevelOpened;
    GoogleAnalyticsV4 googleAnalytics;
    /// <summary>
    /// Counts enables on a locked level: the first three offer restart-for-video, and later ones
    /// offer only a return to the main menu. Unity calls OnEnable before Start, so the first
    /// activation runs init twice and counts two.
    /// </summary>
    private int restartLockedCount = 0;

    // Use this for initialization
    void Start ()
    {
        this.init ();
    }

    // On enable
    void OnEnable()
    {
        this.init ();

        //banner
        if (BannerHandler.instance != null) {
            BannerHandler.instance.Show ();
        }
    }

    void OnDisable() 
    {
        if (BannerHandler.instance != null) {
            BannerHandler.instance.Hide ();
        }
    }

    private void init ()
    {
        LevelLocker locker = this.GetComponent<LevelLocker>();
        if (locker.LevelOpened) {
            this.levelLocked = false;
        } else {
            this.levelLocked = true;
        }
        this.allLevelOpened = LevelLocker.isAllLevelsOpened();

        GameObject ga = GameObject.Find("GAv4");
        if (ga != null) {
            googleAnalytics = ga.GetComponent< GoogleAnalyticsV4 >();
        }

        // On an unlocked level these three buttons keep whatever state they already have.
        if (this.levelLocked) {
            if (this.restartLockedCount < 3) {
                this.restartButton.SetActive (false);
                this.restart4VideoButton.SetActive (true);
                this.returnMMButton.SetActive (false);
                this.restartLockedCount++;
            } else {
                this.restartButton.SetActive (false);
                this.restart4VideoButton.SetActive (false);
                this.returnMMButton.SetActive (true);
            }
        }

        this.scHandle = GameObject.Find ("Player").GetComponent< ScoreHandler >();

        this.reselectButtons ();
        this.resultText.GetComponent<Text> ().text = scHandle.Points.ToString() + " m";
    }

    public void coinsButtonCalled()
    {
        this.videoAlreadyShown = true;
        this.reselectButtons ();

        if (googleAnalytics != null) {
            googleAnalytics.LogEvent ("DeadMenu", "Pressed", "Video Button", 1);
        }
    }

    private void reselectButtons()
    {
        bool giftIsReady = GiftHandler.isGiftReady ();
        // maxCases is the exclusive upper bound of the draw. At 5 the draw gives 1 to 4; at 4,
        // after a video, it gives only 1 to 3.
        int maxCases = 5;
        int randomized = 1;

        if (this.videoAlreadyShown) {
            maxCases = 4;
        }

        // A ready gift skips the draw entirely and keeps randomized at 1, so the gift button is
        // offered then.
        if (!giftIsReady) {
            // Range(1, 3) gives 1 or 2. The prize button is forced when the wheel is affordable
            // and the flip is 1; otherwise the draw decides. Example: with 10 coins, a turn cost
            // of 50 and no video yet, the draw runs from 1 to 4.
            int rndPrz = UnityEngine.Random.Range(1, 3);
            Debug.Log( " rndPrz = " + rndPrz.ToString ());
            if (TrackWheel.TurnCost > this.scHandle.Coins || rndPrz == 2) {
                randomized = UnityEngine.Random.Range(1, maxCases);
            } else {
                randomized = 2;
            }
        }

        if (randomized == 1 && !giftIsReady) {
            this.giftButton.SetActive (false);
            this.nextGiftAfterText.SetActive (true);
            string time_remain = GiftHandler.nextGiftAfter ();
            Text txt = this.nextGiftAfterText.GetComponent<Text> ();
            Text pretxt = this.nextGiftAfterPreText.GetComponent<Text> ();
            txt.text = pretxt.text + " " + time_remain;
        }

        // A drawn 2 with an unaffordable wheel becomes the video button.
        if (randomized == 2 && TrackWheel.TurnCost > this.scHandle.Coins) {
            randomized = 5;
        }

        // Try-new-level survives only one time in three on average, and never when all levels are
        // open or this one is locked.
        if (randomized == 3) {
            if (UnityEngine.Random.Range (0, 3) > 0) {
                randomized = 5;
            }

            if (this.allLevelOpened) {
                randomized = 5;
            }

            if (this.levelLocked) {
                randomized = 5; //если уровень закрыт, то способ открытия сразу - видео
            }
        }

        // Cases 4 and 5 share the default branch, so even after a video the coins button can come
        // back through the remaps to 5 above.
        switch (randomized)
        {
        case 1:
            // Without a ready gift, case 1 leaves the gift button hidden and the countdown text
            // set up above visible.
            if (giftIsReady) {
                this.giftButton.SetActive (true);
                this.nextGiftAfterText.SetActive (false);
            }
            this.prizeButton.SetActive (false);
            this.coinsButton.SetActive (false);
            this.tryButton.SetActive (false);
            this.registerShowedButton("Gift Button");
            break;

        case 2:
            this.giftButton.SetActive (false);
            this.prizeButton.SetActive (true);
            this.coinsButton.SetActive (false);
            this.tryButton.SetActive (false);
            this.nextGiftAfterText.SetActive (false);
            this.registerShowedButton("Prize Button");
            break;

        case 3:
            this.giftButton.SetActive (false);
            this.prizeButton.SetActive (false);
            this.coinsButton.SetActive (false);
            this.tryButton.SetActive (true);
            this.nextGiftAfterText.SetActive (false);
            this.registerShowedButton("Try new level Button");
            break;

        default:
            this.giftButton.SetActive (false);
            this.prizeButton.SetActive (false);
            this.coinsButton.SetActive (true);
            this.tryButton.SetActive (false);
            this.nextGiftAfterText.SetActive (false);
            this.registerShowedButton("Video Button");
            break;
        }
    }

    void registerShowedButton(string buttonName) {

        if (googleAnalytics != null) {
            googleAnalytics.LogEvent ("DeadMenu", "Showed", buttonName, 1);
        }

    }
}
