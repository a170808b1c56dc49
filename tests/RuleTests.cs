/*
 * Checks game rules through the Launch helper: each test boots a player on a temporary prefs file,
 * drives it by command strings or by setting C_Game, C_Data and C_Sound members, then asserts on
 * the board, those singletons, open popups or the printed log. Boards are written whole through
 * SetBoard, and Around puts four values around the empty centre cell 12. Output clears the shared
 * log on each read, so a test reads once to drop earlier lines. Relaunch reuses the prefs file, so
 * hearts and a game in progress carry over.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Launch;

/// <summary>The rules the jobs rest on, and the faults the issues mended.</summary>
public class RuleTests
{
    /// <summary>Around cell 12: left 11, top 7, right 13, bottom 17; 0 and 6 keep a move apart.</summary>
    static string Around(int left, int top, int right, int bottom) =>
        $"2 0 0 0 0  0 2 {top} 0 0  0 {left} 0 {right} 0  0 0 {bottom} 0 0  0 0 0 0 0";

    /// <summary>
    /// Where a merge happens the score is the sum of the merged neighbours: 2+2+4+4 gives 12 with
    /// the centre at 8, and three 2s give 6; three 2s with third off stay put, and a 2 beside a 4
    /// never merges.
    /// </summary>
    [Theory]
    [InlineData(2, 0, 2, 0, true, true, 4, 4)]
    [InlineData(2, 2, 2, 0, true, true, 4, 6)]
    [InlineData(2, 2, 2, 0, true, false, 0, 0)]
    [InlineData(2, 2, 4, 4, true, true, 8, 12)]
    [InlineData(2, 2, 4, 4, false, true, 0, 0)]
    [InlineData(2, 2, 2, 2, false, false, 4, 8)]
    [InlineData(2, 0, 4, 0, true, true, 0, 0)]
    public void A_tap_merges_by_the_rules(int left, int top, int right, int bottom, bool cross, bool third, int cell, int score)
    {
        Game();
        (C_Data.instance.crossCheck, C_Data.instance.thirdTileAddTest) = (cross, third);
        // The flags are set after Game() boots, so they hold for this tap.
        SetBoard(Around(left, top, right, bottom));
        Player.Run("B_Tile 12");
        Assert.Equal(cell, Board[12]);
        Assert.Equal(score, C_Data.instance.Score);
    }

    [Fact]
    public void Game_over_only_where_no_empty_cell_can_merge_and_AddTile_keeps_a_move()
    {
        Game();
        // Twenty-five 2s leave no empty cell, so the game is over even with equal pairs side by
        // side.
        SetBoard(string.Join(" ", Enumerable.Repeat(2, 25)));
        Assert.True(C_Game.instance.CheckGameOver());
        SetBoard(Around(2, 0, 2, 0));
        Assert.False(C_Game.instance.CheckGameOver());

        // Filling 12 leaves 11 stuck; a 2 in 11 lets 12 merge.
        SetBoard("64 64 64 64 64  64 64 8 64 64  32 0 0 2 64  64 8 16 64 64  64 64 64 64 64");
        // Cell 11 sees 32, 64, the empty 12 and 8; cell 12 sees the empty 11, 8, 2 and 16, so
        // neither empty cell can merge.
        Assert.True(C_Game.instance.CheckGameOver());
        // AddTile is handed the cells that are empty on this board.
        C_Game.instance.emptyTileList = C_Game.instance.tileList.Where(t => t.GetNumber() == 0).ToList();
        C_Game.instance.AddTile(1);
        // The new 2 lands in 11, giving 12 a 2 on each side.
        Assert.Equal((2, 0), (Board[11], Board[12]));
        Assert.False(C_Game.instance.CheckGameOver());

        // Each of the three empty cells keeps a pair above and below it: two new tiles always fit.
        for (int i = 0; i < 10; i++)
        {
            // Cells 11, 12 and 13 are empty, with 8, 16 and 32 above and below them.
            SetBoard("64 64 64 64 64  64 8 16 32 64  4 0 0 0 2  64 8 16 32 64  64 64 64 64 64");
            C_Game.instance.emptyTileList = C_Game.instance.tileList.Where(t => t.GetNumber() == 0).ToList();
            C_Game.instance.AddTile(2);
            // Over ten rounds from the same start, exactly one cell is left empty each time.
            Assert.Equal(1, Board.Count(n => n == 0));
        }
    }

    [Fact]
    public void Score_unlocks_past_1000_and_best_score_never_goes_down()
    {
        var launch = new Launch("InputName=True");
        launch.Output();
        C_Data.instance.Score = 1000;
        // Reaching exactly 1000 unlocks nothing; 1001 unlocks it and 1002 adds no second line.
        Assert.DoesNotContain("score1000", launch.Output());
        C_Data.instance.Score = 1001;
        C_Data.instance.Score = 1002;
        Assert.Equal(1, Count(launch.Output(), "achievement: score1000"));
        C_Data.instance.Score = 5;
        // A lower score leaves the best at 1002.
        Assert.Equal(1002, C_Data.instance.BestScore);
    }

    [Fact]
    public void Effects_play_with_sound_on_and_music_with_music_on_resuming_the_same_clip()
    {
        var launch = new Launch("InputName=True Sound=False Music=False");
        C_Sound.instance.PlayFail();
        C_Sound.instance.PlayLobby();
        // With both off in prefs, neither the fail effect nor the lobby music starts.
        Assert.DoesNotContain("sound: fail", launch.Output());
        Assert.False(C_Sound.instance.musicSource.isPlaying);

        (C_Data.instance.Sound, C_Data.instance.Music) = (true, true);
        C_Sound.instance.PlayFail();
        C_Sound.instance.PlayLobby();
        C_Sound.instance.StopMusic();
        Assert.False(C_Sound.instance.musicSource.isPlaying);
        C_Sound.instance.PlayLobby();
        Assert.True(C_Sound.instance.musicSource.isPlaying);
        string log = launch.Output();
        Assert.Contains("sound: fail", log);
        // PlayLobby after StopMusic plays again, yet the log holds a single lobby line.
        Assert.Equal(1, Count(log, "music: lobby"));
    }

    [Fact]
    public void A_finished_game_takes_no_tap_and_is_not_reopened()
    {
        var launch = Game().Run("pause", "resume");
        SetBoard(JobTests.LastMove);
        launch.Run("B_Tile 12");
        Assert.True(Open(UI_Game.instance.gameOverPopup));
        int empty = Board.ToList().IndexOf(0);
        int[] board = Board;
        launch.Output();

        // Tapping an empty cell after game over changes nothing and plays no fail sound.
        launch.Run("B_Tile " + empty);
        Assert.Equal(board, Board);
        Assert.Equal(Enum.Game.GameOver, C_Game.instance.gameState);
        Assert.DoesNotContain("sound: fail", launch.Output());

        // A finished game is not restored; the next launch opens the lobby.
        launch.Relaunch();
        Assert.Equal("03. Lobby", Engine.sceneName);
    }

    [Fact]
    public void Back_key_opens_the_quit_prompt_and_closes_the_pause_popup()
    {
        var launch = Game().Run("escape");
        Assert.True(Open(UI_Game.instance.BackKey));
        launch.Run("B_BACK_YES");
        Assert.False(Open(UI_Game.instance.BackKey));

        // Held for two frames: the pause popup closes and the quit prompt stays shut.
        launch.Run("B_Pause", "escape 2");
        Assert.False(Open(UI_Game.instance.pausePopup));
        Assert.False(Open(UI_Game.instance.BackKey));
        Assert.False(Open(UI_Game.instance.alphaBackground.gameObject));
        // Time runs again and taps still merge.
        Assert.Equal(1, Time.timeScale);
        SetBoard(Around(2, 0, 2, 0));
        launch.Run("B_Tile 12");
        Assert.Equal(4, Board[12]);
        int[] board = Board;

        // Answering no quits; the relaunch returns to the game scene with the board as it was
        // left.
        launch.Run("B_BACK_NO");
        Assert.True(Engine.quit);
        launch.Relaunch().Run("");
        Assert.Equal("04. Game", Engine.sceneName);
        Assert.Equal(board, Board);
    }

    [Fact]
    public void Love_letters_carry_on_across_launches_and_unlock_10_once()
    {
        var launch = new Launch("InputName=True HeartCount=8");
        C_Data.instance.HeartCount++;
        launch.Relaunch();
        Assert.Equal(9, C_Data.instance.HeartCount);
        C_Data.instance.HeartCount++;
        // Each new Launch clears the shared log, so this read covers only the increment to 10.
        Assert.Equal(1, Count(launch.Output(), "achievement: 10LoveLetter"));
        launch.Relaunch();
        Assert.Equal(10, C_Data.instance.HeartCount);
        Assert.DoesNotContain("10LoveLetter", launch.Output());
    }
}
