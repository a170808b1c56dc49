/*
 * Shows ads from two SDKs: interstitials and a bottom banner through GoogleMobileAd, and rewarded
 * video through IronSource. InitAD must run once before the other methods, and C_Controller's
 * Start calls it at boot. It subscribes the callbacks and preloads the first interstitial. Showing
 * an interstitial pauses music through C_Sound, and closing one resumes it and requests the next.
 * A completed rewarded video clears the stored name flag and sends the player back to the name
 * input scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class C_AD : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can use it from their Start methods, as C_Controller
    /// does.
    /// </summary>
    public static C_AD instance;

    /// <summary>
    /// Null while no banner exists. ShowBanner creates at most one, and HideBanner destroys it and
    /// clears this field.
    /// </summary>
    private GoogleMobileAdBanner banner;

    private void Awake()
    {
        instance = this;
    }

    public void InitAD()
    {
        GoogleMobileAd.Init();

        // Called after GoogleMobileAd.Init because both helpers go through the initialised SDKs.
        InitInterstitial();
        InitIronSource();
    }

    private void InitInterstitial()
    {
        // The handlers are attached before the first load request is made.
        GoogleMobileAd.OnInterstitialLoaded += OnInterstitialLoaded;
        GoogleMobileAd.OnInterstitialOpened += OnInterstitialOpened;
        GoogleMobileAd.OnInterstitialClosed += OnInterstitialClosed;

        GoogleMobileAd.LoadInterstitialAd();
    }

    private void InitIronSource()
    {
        IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
        // Only the rewarded video unit is initialised here. ShowRewardedVideo repeats this init
        // when no video is ready.
        IronSource.Agent.init(Value.IRON_SOURCE_ANDROID_ID, IronSourceAdUnits.REWARDED_VIDEO);
        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.validateIntegration();

        // Of these handlers, only the rewarded one and the show-failed one have bodies. The rest
        // are empty hooks.
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
    }

    private void OnInterstitialClosed()
    {
        //광고 종료시
        Time.timeScale = 1f;
        // Resumes the music that ShowInterstitialAd paused. StartMusic does nothing if
        // RealStopMusic has already cleared the clip, as C_Game.Start does.
        C_Sound.instance.StartMusic();

        // 전면 광고 로드
        GoogleMobileAd.LoadInterstitialAd();
    }

    private void OnInterstitialOpened()
    {
        //광고 오픈시
    }

    private void OnInterstitialLoaded()
    {
        //광고 로드시
    }

    /// <summary>
    /// Music is paused here and resumed in OnInterstitialClosed.
    /// </summary>
    public void ShowInterstitialAd()
    {
        //광고 플레이
        Time.timeScale = 1f;
        C_Sound.instance.StopMusic();
        GoogleMobileAd.ShowInterstitialAd();
    }

    public void ShowBanner()
    {
        // This guard keeps repeated calls, such as one at every game scene start, from stacking
        // banners.
        if (banner == null)
        {
            banner = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
            // The handler removes itself after the first failure. The field keeps the failed
            // banner, so ShowBanner will not create another until HideBanner clears it.
            banner.OnFailedLoadingAction += onFailedAction;
        }
    }

    /// <summary>
    /// The parameter hides the field and refers to the banner that failed.
    /// </summary>
    void onFailedAction(GoogleMobileAdBanner banner)
    {
        banner.OnFailedLoadingAction -= onFailedAction;
    }

    public void HideBanner()
    {
        if(banner != null)
        {
            GoogleMobileAd.DestroyBanner(banner.id);
        }

        // The field is cleared whether or not a banner existed, so the next ShowBanner always
        // starts fresh.
        banner = null;
    }

    public void ShowRewardedVideo()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            // Music is paused only on this path, where a video is known to be ready.
            C_Sound.instance.StopMusic();
            IronSource.Agent.showRewardedVideo();
        }
        else
        {
            // With no video ready, the SDK is initialised again and a show is attempted anyway. A
            // failed show reaches RewardedVideoAdShowFailedEvent.
            IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
            IronSource.Agent.init(Value.IRON_SOURCE_ANDROID_ID, IronSourceAdUnits.REWARDED_VIDEO);
            IronSource.Agent.showRewardedVideo();
        }
    }

    /// <summary>
    /// This is the only reward path, and the reward is a chance to enter the name again.
    /// </summary>
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        //성공하면 이름 지워버리고 이름창으로
        C_Data.instance.InputName = false;

        // The in-memory C_Data.changeName is not set here, so the check below reads the value
        // LoadData loaded at boot.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("changeName", true);

        if (!C_Data.instance.changeName)
        {
            C_GPGS.instance.UpdateAchievement("changeName");
        }

        // InputName is now false, so a restart from this point also lands on name input through
        // C_Controller.
        SceneManager.LoadScene("02. InputName");
    }

    /************* RewardedVideo Delegates *************/

    // Indicates that the ad has opened
    void RewardedVideoAdOpenedEvent() { }
    // Indicates that the ad has closed
    void RewardedVideoAdClosedEvent() { }
    // Invoked when there is a change in the ad availability status
    void RewardedVideoAvailabilityChangedEvent(bool available) {}
    // Indicates that the ad has started
    void RewardedVideoAdStartedEvent() {}
    // Indicates that the ad has ended
    void RewardedVideoAdEndedEvent() {}
    // The Rewarded Video ad view has failed to show.
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log(error);
    }

    private void OnApplicationPause(bool isPaused)
    {
        // Passes the app's pause and resume on to IronSource.
        IronSource.Agent.onApplicationPause(isPaused);
    }
}
