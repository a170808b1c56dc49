using SA.Common.Pattern;
using UnityEngine;

/// <summary>
/// Connects to the store at boot and restores a No Ads purchase once connected.
/// </summary>
public class C_InApp : MonoBehaviour
{
    public static C_InApp instance;

    const string NO_ADS = "no_ads";

    private void Awake()
    {
        instance = this;
    }

    public void InitInApp()
    {
        Singleton<InAppStore>.Instance.OnConnected += OnStoreConnected;

        Singleton<InAppStore>.Instance.Connect();
    }

    private void OnStoreConnected(bool success)
    {
        if (success && Singleton<InAppStore>.Instance.IsPurchased(NO_ADS))
        {
            C_Data.instance.NoAds = true;
        }
    }
}
