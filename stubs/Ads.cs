// Stand-ins for the ad services (not rebuilt): the Google Mobile Ads plug-in (GoogleMobileAd,
// GoogleMobileAdBanner, GADBannerSize), ironSource's rewarded video (IronSource, IronSourceEvents,
// IronSourceAdUnits, IronSourcePlacement, IronSourceError) and the cross-promotion
// (Percent.CrossMarketingManager). No ad is fetched; each call a user would notice prints one line.
using System;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
    public readonly int id;
    public Action<GoogleMobileAdBanner> OnFailedLoadingAction;

    public GoogleMobileAdBanner(int id) { this.id = id; }
}

public static class GoogleMobileAd
{
    public static Action OnInterstitialLoaded, OnInterstitialOpened, OnInterstitialClosed;
    static bool started, loaded;
    static int bannerCount;

    internal static void Reset()
    {
        OnInterstitialLoaded = OnInterstitialOpened = OnInterstitialClosed = null;
        started = loaded = false;
        bannerCount = 0;
    }

    public static void Init() => started = true;

    public static void LoadInterstitialAd()
    {
        loaded = started;
        if (loaded) OnInterstitialLoaded?.Invoke();
    }

    /// <summary>A loaded interstitial opens and closes at once.</summary>
    public static void ShowInterstitialAd()
    {
        if (!loaded) return;
        loaded = false;
        Debug.Log("ad: interstitial");
        OnInterstitialOpened?.Invoke();
        OnInterstitialClosed?.Invoke();
    }

    /// <summary>
    /// The banner counts as shown at once, and nothing ever calls OnFailedLoadingAction. The
    /// plug-in, by contrast, loads a banner over the network and can fail.
    /// </summary>
    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        var banner = new GoogleMobileAdBanner(++bannerCount);
        Debug.Log("ad: banner " + banner.id + " shown");
        return banner;
    }

    public static void DestroyBanner(int id) => Debug.Log("ad: banner " + id + " hidden");
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedVideo";
}

public class IronSourcePlacement
{
    readonly string name;

    public IronSourcePlacement(string name) { this.name = name; }

    public override string ToString() => name;
}

public class IronSourceError
{
    readonly string description;

    public IronSourceError(string description) { this.description = description; }

    public override string ToString() => description;
}

public static class IronSourceEvents
{
    public static Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
}

/// <summary>init makes a rewarded video ready; showing it uses it up.</summary>
public class IronSource
{
    public static IronSource Agent { get; private set; } = new IronSource();
    bool ready;

    internal static void Reset()
    {
        Agent = new IronSource();
        IronSourceEvents.onRewardedVideoAdOpenedEvent = IronSourceEvents.onRewardedVideoAdClosedEvent = null;
        IronSourceEvents.onRewardedVideoAdStartedEvent = IronSourceEvents.onRewardedVideoAdEndedEvent = null;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent = null;
        IronSourceEvents.onRewardedVideoAdRewardedEvent = null;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent = null;
    }

    public void setUserId(string id) { }

    /// <summary>
    /// Availability turns true inside init itself, whereas ironSource reports it later, once a
    /// video has loaded.
    /// </summary>
    public void init(string appKey, params string[] adUnits)
    {
        Debug.Log("ad: ironSource init");
        ready = true;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(true);
    }

    public void shouldTrackNetworkState(bool track) { }

    public void validateIntegration() { }

    public bool isRewardedVideoAvailable() => ready;

    /// <summary>
    /// The whole ad runs inside this call, raising each event in turn, whereas the SDK raises them
    /// as the video plays.
    /// </summary>
    public void showRewardedVideo()
    {
        if (!ready)
        {
            IronSourceEvents.onRewardedVideoAdShowFailedEvent?.Invoke(new IronSourceError("no rewarded video ready"));
            return;
        }
        ready = false;
        Debug.Log("ad: rewarded video");
        IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdStartedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdEndedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement("DefaultRewardedVideo"));
        IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(false);
    }

    public void onApplicationPause(bool isPaused) { }
}

namespace Percent
{
    public static class CrossMarketingManager
    {
        public static void showAds() => Debug.Log("ad: cross-promotion");
    }
}
