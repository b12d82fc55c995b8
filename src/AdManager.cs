/*
 * Wraps the Google Mobile Ads SDK in a singleton that survives scene loads and handles a bottom
 * banner, a rewarded video and timed interstitials. Start initializes the SDK and subscribes once
 * to the shared rewarded-video object, while the banner and interstitial objects are rebuilt with
 * fresh handlers on each request. SDK handlers only set flags, and Update turns a rewarded-video
 * close into the OnRewardedVideoClosed event on the next frame, passing whether a reward was
 * granted. allowAds, read from PlayerPrefs, gates the banner and interstitial entry points, but
 * not the rewarded video. An interstitial shows only once interstitialTimer, counted in unscaled
 * seconds after StartInterstitialTimer, reaches interstitialFrequency.
 */
using UnityEngine;
using UnityEngine.Events;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
    const string APP_ID = "YOUR_ADMOB_APP_ID";

    [Header("Test")]
    public bool testing;

    /// <summary>
    /// Points at the first AdManager to wake; Awake destroys any later copy.
    /// </summary>
    public static AdManager Instance;

    GoogleMobileAds.Api.BannerView bannerView;
    RewardBasedVideoAd rewardedVideo;
    InterstitialAd interstitial;

    /// <summary>
    /// True between ShowBanner and CloseBanner; while false, HandleOnAdLoaded hides a banner that
    /// finishes loading.
    /// </summary>
    bool bannerDisplayed;
    /// <summary>
    /// Set by a failed load and cleared by a successful one; the public rewarded-video methods use
    /// it to start one new request.
    /// </summary>
    bool rewardedVideoError;
    /// <summary>
    /// Set by the SDK handlers and read and cleared in Update, which raises the close event with
    /// the reward flag.
    /// </summary>
    bool rewardedVideoClosed;
    bool rewarded;

    bool interstitialError;
    bool interstitialTimerStarted;
    /// <summary>
    /// Seconds since the last reset; it can start negative through ResetInterstitialTimer(float) to
    /// add extra wait.
    /// </summary>
    float interstitialTimer;

    [Header("Params")]
    [Tooltip("Intervalo em segundos para mostrar um Interstitial")]
    public float interstitialFrequency = 120;

    bool allowAds = true;

    public delegate void DelegateRewardedVideoClosed(bool reward);
    public event DelegateRewardedVideoClosed OnRewardedVideoClosed;

    void Awake()
    {
        //singleton
        if (Instance == null)
        {
            Instance = this;
            // The first instance is kept across scene loads, so its timer and loaded ads persist.
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
            Destroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        MobileAds.Initialize(APP_ID);
        // Every rewarded-video method uses this field, so Start must run before any of them is
        // called.
        rewardedVideo = RewardBasedVideoAd.Instance;
        rewardedVideo.OnAdLoaded += HandleOnRewardedVideoLoaded;
        rewardedVideo.OnAdFailedToLoad += HandleOnRewardedVideoFailedToLoad;
        rewardedVideo.OnAdClosed += HandleOnRewardedVideoClosed;
        rewardedVideo.OnAdRewarded += HandleOnAdRewarded;

        UpdateAllowInterstitial();
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the interval running while Time.timeScale is 0, for example during a
        // pause.
        if (interstitialTimerStarted)
            interstitialTimer += Time.unscaledDeltaTime;

        if (rewardedVideoClosed)
        {
            if (testing)
                Debug.Log("Update() AdManager. Rewarded? " + rewarded + ". OnRewardedVideoClosed null? " + (OnRewardedVideoClosed == null));
            // The flag is cleared before listeners run, and rewarded is cleared after, so the next
            // video starts unrewarded.
            rewardedVideoClosed = false;
            if (OnRewardedVideoClosed != null)
                OnRewardedVideoClosed(rewarded);
            rewarded = false;
        }
    }

    public void RequestBanner()
    {
        if (!allowAds)
            return;

        string adUnitId;
        if (testing)
            adUnitId = "ca-app-pub-3940256099942544/6300978111";
        else
            adUnitId = "YOUR_BANNER_AD_UNIT_ID";

        if (testing)
            Debug.Log("Requesting new Banner");

        // The previous banner is destroyed so only one native banner exists at a time.
        if (bannerView != null)
            bannerView.Destroy();

        // Create a 320x50 banner at the bottom of the screen.
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        // Register for ad events.
        bannerView.OnAdLoaded += HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;

        // Load a banner ad.
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }

    public void ShowBanner()
    {
        if (!allowAds)
            return;

        if (bannerView != null)
        {
            // Setting the flag here also covers a banner still loading, which HandleOnAdLoaded
            // then leaves visible.
            bannerView.Show();
            bannerDisplayed = true;
        }
    }

    public void CloseBanner()
    {
        if (bannerView != null)
            bannerView.Destroy();
        bannerView = null;
        bannerDisplayed = false;
    }

    /*
        //Rewarded Video methods
    */
    void RequestRewardedVideo()
    {
        string adUnitId;
        if (testing)
            adUnitId = "ca-app-pub-3940256099942544/5224354917";
        else
            adUnitId = "YOUR_REWARDED_AD_UNIT_ID";


        if (testing)
            Debug.Log("Requesting new Rewarded Video");

        AdRequest request = new AdRequest.Builder().Build();
        rewardedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// A previous failure starts a new load, but the return value reflects the state at the time of
    /// the call.
    /// </summary>
    public bool IsRewardedVideoLoaded()
    {
        if (rewardedVideoError)
        {
            rewardedVideoError = false;
            RequestRewardedVideo();
        }
        return rewardedVideo.IsLoaded();
    }

    public void RequestRewardedVideoIfNeeded()
    {
        // A request is also started when nothing is loaded and no error was reported.
        if (rewardedVideoError || !rewardedVideo.IsLoaded())
        {
            rewardedVideoError = false;
            RequestRewardedVideo();
        }
    }

    public void ShowRewardedVideo()
    {
        // When nothing is loaded and no error is pending, nothing happens and no reload starts.
        if (rewardedVideo.IsLoaded())
        {
            rewardedVideoError = false;
            rewardedVideo.Show();
        }
        else if (rewardedVideoError)
        {
            rewardedVideoError = false;
            RequestRewardedVideo();
        }
    }

    /*
        //Interstitial methods
    */
    void RequestInterstitial()
    {
        string adUnitId;
        if (testing)
            adUnitId = "ca-app-pub-3940256099942544/1033173712";
        else
            adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";


        if (testing)
            Debug.Log("Requesting new Interstitial");

        if (interstitial != null)
            interstitial.Destroy();
        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(adUnitId);
        // Register for ad events.
        interstitial.OnAdLoaded += HandleOnInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleOnInterstitialFailedToLoad;
        interstitial.OnAdClosed += HandleOnInterstitialClosed;

        // Load an interstitial ad.
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Returns true only when an interstitial was actually shown.
    /// </summary>
    public bool ShowInterstitial()
    {
        if (!allowAds)
            return false;

        if (testing)
        {
            Debug.Log("ShowInterstitial()");
            Debug.Log("interstitialTimer: " + interstitialTimer);
            Debug.Log("Interstitial Loaded: " + interstitial.IsLoaded());
        }

        // With interstitialFrequency 120 and a timer of 95, nothing shows; a pending load error
        // still triggers a new request.
        if (interstitialTimer >= interstitialFrequency && interstitial.IsLoaded())
        {
            interstitialError = false;
            interstitial.Show();
            return true;
        }
        else if (interstitialError)
        {
            interstitialError = false;
            RequestInterstitial();
        }
        return false;
    }

    /// <summary>
    /// True once any interstitial object exists, even if its load failed.
    /// </summary>
    public bool InterstitialRequested()
    {
        return interstitial != null;
    }

    public void StartInterstitialTimer()
    {
        if (!allowAds)
            return;

        // The first call resets the timer and loads an interstitial if none exists or the last
        // load failed; later calls keep the running timer.
        if (!interstitialTimerStarted)
        {
            ResetInterstitialTimer();
            interstitialTimerStarted = true;

            if (interstitial == null || interstitialError)
                RequestInterstitial();
        }
        else if (interstitialError) //ou seja se o timer já estiver funcionando, simplesmente pede de novo
            RequestInterstitial();
    }

    public void StopInterstitialTimer()
    {
        interstitialTimerStarted = false;
        ResetInterstitialTimer();
    }

    public void ResetInterstitialTimer()
    {
        interstitialTimer = 0;
    }

    /// <summary>
    /// With additionalWait 30 the timer starts at -30, so a frequency of 120 means 150 seconds
    /// before the next interstitial.
    /// </summary>
    public void ResetInterstitialTimer(float additionalWait)
    {
        interstitialTimer = -additionalWait;
    }

    public void UpdateAllowInterstitial()
    {
        // GetInt returns 0 for a missing key, so ads stay allowed until a stored value of 8 or
        // more is found.
        allowAds = PlayerPrefs.GetInt("compras") < 8;
        if (testing)
            Debug.Log("Allow Interstitial? " + allowAds);
    }

    /*
        //Eventos Handlers do Banner
    */
    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        if (!bannerDisplayed)
            bannerView.Hide();

        if (testing)
            Debug.Log("Banner loaded!");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        if (testing)
            Debug.Log("Banner failed to load: " + args.Message);
    }

    /*
        //Eventos Handlers do Rewarded Video
    */
    public void HandleOnRewardedVideoLoaded(object sender, System.EventArgs args)
    {
        rewardedVideoError = false;

        if (testing)
            Debug.Log("Rewarded Video Loaded!");
    }

    public void HandleOnRewardedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        rewardedVideoError = true;

        if (testing)
            Debug.Log("Rewarded Video failed to load: " + args.Message);
    }

    /// <summary>
    /// The next video is requested right after a close, so one is usually ready for the following
    /// offer.
    /// </summary>
    public void HandleOnRewardedVideoClosed(object sender, System.EventArgs args)
    {
        if (GameManager.Instance != null)
            GameManager.Instance.rewardedVideoFechado = true;
        rewardedVideoClosed = true;
        RequestRewardedVideo();
        if (testing)
            Debug.Log("Rewarded Video Closed!");
    }

    public void HandleOnAdRewarded(object sender, Reward args)
    {
        if (GameManager.Instance != null)
            GameManager.Instance.rewarded = true;
        // Update passes this flag with the next close event and then clears it.
        rewarded = true;
        if (testing)
            Debug.Log("Rewarded Video Watched!");
    }

    /*
        //Eventos Handlers do Interstitial
    */
    public void HandleOnInterstitialLoaded(object sender, System.EventArgs args)
    {
        interstitialError = false;

        if (testing)
            Debug.Log("Interstitial loaded!");
    }

    public void HandleOnInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        interstitialError = true;

        if (testing)
            Debug.Log("Interstitial failed to load: " + args.Message);
    }

    public void HandleOnInterstitialClosed(object sender, System.EventArgs args)
    {
        if (GameManager.Instance != null)
            GameManager.Instance.interstitialFechado = true;
        // Restarting the timer and loading a replacement means the next interstitial waits a full
        // interval.
        ResetInterstitialTimer();
        RequestInterstitial();
        if (testing)
            Debug.Log("Interstitial Closed!");
    }
}
