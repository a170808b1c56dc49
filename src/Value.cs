/*
 * Holds game-wide settings as public static fields that are not readonly, so any code can change
 * them at runtime. They cover ad and store identifiers, animation timings, board limits, and
 * identifier strings for scores and counts.
 */
using UnityEngine;

public static class Value {

    public static string IRON_SOURCE_ANDROID_ID = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
    public static string IRON_SOURCE_IOS_ID = "YOUR_IRONSOURCE_IOS_APP_KEY";
    
    public static int CROSS_MARKETING_ID = 0;

    public static string MARKET_ANDROID_ID = "com.example.tilegame";
    public static string MARKET_IOS_ID = "YOUR_APP_STORE_ID";
    /// <summary>
    /// Durations in seconds, used by Tile's DOTween calls and WaitForSeconds delays.
    /// </summary>
    public static float TILE_MOVE_SPEED = 0.4f;
    public static float TILE_FAIL_EFFECT_SPEED = 0.1f;
    public static float TILE_MAKE_SPEED = 0.3f;
    public static float LOVE_POPUP_SHOW_TIME = 2f;
    public static float TILE_LOVE_SHOW_TIME = 0.5f;
    public static float LIGHT_FADE_TIME = 0.5f;
    public static int MAX_TILE = 25;
    /// <summary>
    /// Tile.SetNumber starts the heart effect when a tile reaches this value.
    /// </summary>
    public static int MAX_NUMBER = 128;
    public static float BUTTON_EFFECT_SPEED = 0.5f;
    public static float KEYBOARD_MOVE_SPEED = 0.5f;

    /// <summary>
    /// Name strings with the GPGS prefix; only their text is set here.
    /// </summary>
    public static string GPGS_LEADERBOARD = "BestScore";

    public static string GPGS_SCORE1000 = "score1000";
    public static string GPGS_SCORE3000 = "score3000";
    public static string GPGS_SCORE5000 = "score5000";
    public static string GPGS_SCORE7000 = "score7000";
    public static string GPGS_SCORE10000 = "score10000";

    public static string GPGS_ChangeName = "ChangeName";
    
    public static string GPGS_10LoveLetter = "10LoveLetter";
    public static string GPGS_30LoveLetter = "30LoveLetter";
    public static string GPGS_50LoveLetter = "50LoveLetter";
    public static string GPGS_100LoveLetter = "100LoveLetter";

}
