using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

/// <summary>
/// Single persistent AdMob banner. Each scene's copy is checked against the static instance.
/// </summary>
public class BannerHandler : MonoBehaviour
{
    public bool hideOnStart = true;

    public static BannerHandler instance;

    private BannerView bannerView;

    private GoogleAnalyticsV4 googleAnalytics;

    void Awake() {
        if (instance != null) {
            // A later scene's copy goes whole, so the first instance keeps its banner.
            Destroy(gameObject);
        } else {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }


    /// <summary>
    /// bannerView exists only after RequestBanner; a copy that never requested one has none.
    /// </summary>
    void OnDestroy ()
    {
        // Destroy the banner view.
        if (this.bannerView != null) {
            this.bannerView.Hide();
            this.bannerView.Destroy();
        }
    }

    public void Show()
    {
        this.bannerView.Show ();
    }

    public void Hide()
    {
        this.bannerView.Hide ();
        // Hiding also requests a fresh ad, so the next Show displays a new banner.
        this.Reload ();
    }

    public void RequestBanner (AdPosition pos)
    {
        string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

        // Requires a "GAv4" object here, unlike other handlers that check for null.
        this.googleAnalytics = GameObject.Find("GAv4").GetComponent< GoogleAnalyticsV4 >();

        // Create a 320x50 banner at the given position.
        this.bannerView = new BannerView(adUnitId, AdSize.Banner, pos);

        this.Reload ();

        if (this.hideOnStart) {
            this.bannerView.Hide ();
        }

    }

    private void Reload ()
    {
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        this.bannerView.LoadAd(request);

        if (this.googleAnalytics != null) {
            this.googleAnalytics.LogEvent ("ADHandler", "Banner", "Requested", 1);
        }
    }
}
