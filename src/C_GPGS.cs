/*
 * A thin wrapper over the UM_GameServiceManager singleton for sign-in, achievements and the
 * leaderboard. InitGameService is called once at boot: it attaches the connection log handlers and
 * then connects. The other methods forward to the singleton. Achievement IDs arrive as strings
 * from C_Data and C_AD, and scores go to the single board in Value.GPGS_LEADERBOARD.
 */
using SA.Common.Pattern;
using UnityEngine;

public class C_GPGS : MonoBehaviour
{
    public static C_GPGS instance;

    private void Awake()
    {
        instance = this;
    }

    public void InitGameService()
    {
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;

        Singleton<UM_GameServiceManager>.Instance.Connect();
    }

    private void OnPlayerConnected()
    {
        Debug.Log("Player Connected");
    }

    private void OnPlayerDisconnected()
    {
        Debug.Log("Player Disconnected");
    }

    public void UpdateAchievement(string achievementID)
    {
        Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(achievementID);
    }

    public void UpdateLeaderBoard(long score)
    {
        // C_Game.GameOver passes the best score here, not the score of the game that just ended.
        Singleton<UM_GameServiceManager>.Instance.SubmitScore(Value.GPGS_LEADERBOARD, score);
    }

    public void ShowLeaderBoard()
    {
        Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
    }

    public void ShowAchievement()
    {
        Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
    }
}
