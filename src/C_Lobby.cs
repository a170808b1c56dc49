/*
 * Lobby scene controller. It clears InGame in Awake so a restart won't resume a board, then plays
 * the lobby music, records the scene, hides the banner and shows cross-marketing ads unless NoAds
 * is set.
 */
using UnityEngine;

public class C_Lobby : MonoBehaviour
{
    public static C_Lobby instance;

    private void Awake()
    {
        instance = this;

        C_Data.instance.InGame = false;
    }

    private void Start()
    {
        C_Sound.instance.PlayLobby();

        C_Data.instance.currentScene = Enum.Scene.Lobby;

        C_AD.instance.HideBanner();

        if (!C_Data.instance.NoAds)
        {
            Percent.CrossMarketingManager.showAds();
        }
    }
}
