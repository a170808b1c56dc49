/*
 * Holds the player's saved state and settings, and each property setter writes its value to
 * ObscuredPrefs on every assignment. LoadData must run once at boot, before anything reads these
 * values, and C_Controller calls it. The Score and HeartCount setters also unlock game-service
 * achievements through C_GPGS, guarded by one-shot flags that are saved as well. During play, the
 * board is saved tile by tile on pause and replayed by LoadTileData. ObscuredPrefs.Save is called
 * on each pause and resume.
 */
using System.Collections;
using UnityEngine;

public class C_Data : MonoBehaviour
{
    public static C_Data instance;

    /// <summary>
    /// Backing fields. Writing through the properties keeps the stored copies in step, though
    /// LoadData assigns some of them directly.
    /// </summary>
    bool sound;
    bool music;
    bool inGame;
    bool inputName;
    string loveName;
    int screen_Shot_Count;
    int score;
    int bestScore;
    bool noAds;
    int heartCount;

    /// <summary>
    /// NonSerialized keeps these one-shot achievement flags out of Unity serialization. Their only
    /// persistence is the prefs key with the same name as each flag.
    /// </summary>
    [System.NonSerialized]
    public bool score1000;
    [System.NonSerialized]
    public bool score3000;
    [System.NonSerialized]
    public bool score5000;
    [System.NonSerialized]
    public bool score7000;
    [System.NonSerialized]
    public bool score10000;

    /// <summary>
    /// Loaded from prefs in LoadData and read by C_AD when a rewarded video completes.
    /// </summary>
    [System.NonSerialized]
    public bool changeName;

    [System.NonSerialized]
    public bool loveLetter10;
    [System.NonSerialized]
    public bool loveLetter30;
    [System.NonSerialized]
    public bool loveLetter50;
    [System.NonSerialized]
    public bool loveLetter100;

    /// <summary>
    /// Each scene controller sets this in Start. OnApplicationPause uses it to decide whether a
    /// board exists to save.
    /// </summary>
    public Enum.Scene currentScene;

    public bool thirdTileAddTest;

    public bool crossCheck;

    int lobbyCount;

    /// <summary>
    /// These setters write even when the value is unchanged, and they keep no other state.
    /// </summary>
    public bool Sound { get => sound; set { sound = value; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Sound", sound); } }
    public bool Music { get => music; set { music = value; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Music", music); } }
    public bool InGame { get => inGame; set { inGame = value; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("InGame", inGame); } }
    public bool InputName { get => inputName; set { inputName = value; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("InputName", inputName); } }
    public string LoveName { get => loveName; set { loveName = value; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("LoveName", loveName); } }
    public int Screen_Shot_Count { get => screen_Shot_Count; set { screen_Shot_Count = value; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Screen_Shot_Count", screen_Shot_Count); } }
    public int Score
    {
        get => score;
        set
        {
            score = value;

            // The thresholds are strict, so 1000 unlocks nothing and 1001 unlocks the first one. A
            // single assignment can pass several thresholds: going from 2900 to 5200 unlocks both
            // 3000 and 5000. Each flag is set and saved before its unlock call.
            if (score > 1000 && !score1000)
            {
                score1000 = true;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("score1000", true);
                C_GPGS.instance.UpdateAchievement("score1000");
            }

            if (score > 3000 && !score3000)
            {
                score3000 = true;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("score3000", true);
                C_GPGS.instance.UpdateAchievement("score3000");
            }

            if (score > 5000 && !score5000)
            {
                score5000 = true;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("score5000", true);
                C_GPGS.instance.UpdateAchievement("score5000");
            }

            if (score > 7000 && !score7000)
            {
                score7000 = true;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("score7000", true);
                C_GPGS.instance.UpdateAchievement("score7000");
            }

            if (score > 10000 && !score10000)
            {
                score10000 = true;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("score10000", true);
                C_GPGS.instance.UpdateAchievement("score10000");
            }

            // The best score is only ever raised here. Setting Score to 0, as ClearData does,
            // leaves it unchanged.
            if (score > bestScore)
            {
                BestScore = score;
            }

            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Score", score);
        }
    }
    public int BestScore { get => bestScore; set { bestScore = value; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("BestScore", bestScore); } }
    public bool NoAds { get => noAds; set { noAds = value; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("NoAds", noAds); } }
    /// <summary>
    /// The checks use exact equality, so only an assignment that lands on 10, 30, 50 or 100 unlocks
    /// anything. Going from 9 straight to 11 skips the 10 achievement.
    /// </summary>
    public int HeartCount
    {
        get => heartCount;
        set
        {
            heartCount = value;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("HeartCount", heartCount);

            // The achievement IDs ("10LoveLetter") differ from the prefs keys ("loveLetter10"), so
            // each must be kept as it is.
            if (heartCount == 10 && !loveLetter10)
            {
                loveLetter10 = true;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("loveLetter10", true);
                C_GPGS.instance.UpdateAchievement("10LoveLetter");
            }

            if (heartCount == 30 && !loveLetter30)
            {
                loveLetter30 = true;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("loveLetter30", true);
                C_GPGS.instance.UpdateAchievement("30LoveLetter");
            }

            if (heartCount == 50 && !loveLetter50)
            {
                loveLetter50 = true;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("loveLetter50", true);
                C_GPGS.instance.UpdateAchievement("50LoveLetter");
            }

            if (heartCount == 100 && !loveLetter100)
            {
                loveLetter100 = true;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("loveLetter100", true);
                C_GPGS.instance.UpdateAchievement("100LoveLetter");
            }
        }
    }
    public int LobbyCount { get => lobbyCount; set { lobbyCount = value; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("LobbyCount", lobbyCount); } }

    private void Awake()
    {
        instance = this;
    }

    public void LoadData()
    {
        // Defaults for missing keys: sound and music on, not in a game, no name entered, the name
        // "MY LOVE", and zero counts.
        Sound = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Sound", true);
        Music = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Music", true);
        InGame = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("InGame", false);
        InputName = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("InputName", false);
        LoveName = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("LoveName", "MY LOVE");
        // Loaded before Score, because the Score setter compares against bestScore. The stored
        // best then stays unless the saved score is higher.
        BestScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BestScore", 0);
        Score = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Score", 0);
        NoAds = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("NoAds", false);
        // Assigned to the field, so the setter's write-back is skipped.
        lobbyCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("LobbyCount", 0);
        // Likewise, so loading does not rerun the love-letter achievement checks.
        heartCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HeartCount", 0);

        // Flags read here make later Score and HeartCount assignments skip achievements that are
        // already recorded.
        score1000 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("score1000", false);
        score3000 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("score3000", false);
        score5000 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("score5000", false);
        score7000 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("score7000", false);
        score10000 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("score10000", false);

        changeName = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("changeName", false);

        loveLetter10 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("loveLetter10", false);
        loveLetter30 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("loveLetter30", false);
        loveLetter50 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("loveLetter50", false);
        loveLetter100 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("loveLetter100", false);

        Screen_Shot_Count = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Screen_Shot_Count", 0);
    }

    /// <summary>
    /// Stores one int per tile under "Tile" plus the tile's index, such as "Tile3", with 0 for an
    /// empty cell. It needs C_Game.instance, so it only works in the game scene.
    /// </summary>
    public void SaveTileData()
    {
        foreach (Tile t in C_Game.instance.tileList)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Tile" + t.index, t.GetNumber());
        }
    }

    /// <summary>
    /// Replays the saved board and waits 0.1 s after each non-empty tile, so tiles appear one at a
    /// time while empty ones are set at once. It sets gameState to Gaming only after the last tile.
    /// InitTile has left gameState at ShowEffect on this path.
    /// </summary>
    public IEnumerator LoadTileData()
    {
        foreach (Tile t in C_Game.instance.tileList)
        {
            // A missing key reads as 0, which leaves that tile empty.
            t.SetNumber(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Tile" + t.index, 0), true);

            if (t.GetNumber() != 0)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        C_Game.instance.gameState = Enum.Game.Gaming;
    }

    private void OnApplicationPause(bool pause)
    {
        // Saves only while a game scene is running and not over. The short-circuit means
        // C_Game.instance is read only in that scene. Setting InGame to true makes the next launch
        // reopen the game scene.
        if (pause && currentScene == Enum.Scene.Game && C_Game.instance.gameState != Enum.Game.GameOver)
        {
            InGame = true;
            SaveTileData();
        }

        // Flushes prefs on every pause and resume, after the board is saved.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
    }
}
