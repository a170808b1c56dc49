// Stand-ins for the sign-in and game service (UM_GameServiceManager, with SA.Common.Pattern's
// Singleton), the device's gallery (UM_Camera, UM_ImageSaveResult) and the app store's billing
// (InAppStore): not rebuilt, plain records that print what a user would see.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SA.Common.Pattern
{
    public class Singleton<T> where T : class, new()
    {
        static T instance;

        public static T Instance => instance ??= new T();

        internal static void Reset() => instance = null;
    }
}

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected, OnPlayerDisconnected;
    readonly List<string> achievements = new List<string>();
    readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    internal static new void Reset()
    {
        OnPlayerConnected = OnPlayerDisconnected = null;
        SA.Common.Pattern.Singleton<UM_GameServiceManager>.Reset();
    }

    public void Connect()
    {
        Debug.Log("game service: connected");
        OnPlayerConnected?.Invoke();
    }

    public void UnlockAchievement(string id)
    {
        if (!achievements.Contains(id)) achievements.Add(id);
        Debug.Log("achievement: " + id);
    }

    /// <summary>Keeps the best score per board.</summary>
    public void SubmitScore(string board, long score)
    {
        scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
        Debug.Log("leaderboard " + board + ": " + scores[board]);
    }

    public void ShowLeaderBoardsUI() => Debug.Log("leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));

    public void ShowAchievementsUI() => Debug.Log("achievements: " + string.Join(", ", achievements));
}

public class UM_ImageSaveResult
{
    public bool IsSucceeded { get; }

    public UM_ImageSaveResult(bool succeeded) { IsSucceeded = succeeded; }
}

public class UM_Camera : SA.Common.Pattern.Singleton<UM_Camera>
{
    public event Action<UM_ImageSaveResult> OnImageSaved;

    /// <summary>
    /// No file is written, and the save always reports success before the call returns.
    /// </summary>
    public void SaveScreenshotToGallery()
    {
        Debug.Log("gallery: screenshot saved");
        OnImageSaved?.Invoke(new UM_ImageSaveResult(true));
    }
}

/// <summary>Answers that nothing was bought; only a test's own MarkPurchased changes that.</summary>
public class InAppStore : SA.Common.Pattern.Singleton<InAppStore>
{
    public event Action<bool> OnConnected;
    readonly HashSet<string> purchased = new HashSet<string>();

    /// <summary>
    /// Connecting always succeeds and reports it before returning. IsPurchased then answers from
    /// this set alone.
    /// </summary>
    public void Connect()
    {
        Debug.Log("store: connected");
        OnConnected?.Invoke(true);
    }

    public bool IsPurchased(string productId) => purchased.Contains(productId);

    public void MarkPurchased(string productId) => purchased.Add(productId);
}
