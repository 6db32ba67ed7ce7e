/*
 * Plays Game1 through its menus by feeding gamepad lines and ticking frames. Each test checks
 * Game1.gameCurState together with static state in StorageManager, GamePlayManager, ScreenManager
 * and MediaPlayer. The states used are 1 for the logo, 2 for press start, 3 for the main menu, 4
 * for level select, 5 for player select, 7 for options and 8 for credits. Play gives each game a
 * fresh save root and turns trial mode on. Press holds a line for one frame, and Until ticks with
 * real sleeps so background loading and saving can finish. Parallel runs are disabled because all
 * this state is static. The exit test instead runs the built program under mono and pipes the pad
 * lines through its standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using House_of_Spice;
using House_of_Spice.GamePlay;
using House_of_Spice.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives Game1 as Program does, one Tick a frame, with pad lines fed through the stand-in.
static class Play
{
    /// <summary>
    /// Each game gets its own temporary save root, so no test sees another's saves. Trial mode is
    /// on, and the level-lock check relies on it. The first Tick runs before any input is fed.
    /// </summary>
    public static Game1 NewGame()
    {
        StorageDevice.RootPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hos-" + Guid.NewGuid())).FullName;
        Guide.SimulateTrialMode = true;
        var game = new Game1();
        game.Tick();
        return game;
    }

    /// <summary>
    /// The tests read _configs.xml from this folder and write _highscores.xml into it.
    /// </summary>
    public static string SaveFolder => Path.Combine(StorageDevice.RootPath, "HOS1");

    // one frame with the line, then an empty one so that the next press is a new one
    public static void Press(Game game, string line)
    {
        GamePad.Feed(line, "");
        game.Tick();
        game.Tick();
    }

    // ticks until done; loading and saving threads get real time (Mono's XmlSerializer is slow to start)
    public static void Until(Game game, Func<bool> done, int seconds = 30)
    {
        // done is tested before every tick, with a 1 ms sleep between ticks, for at most the given
        // number of seconds of wall time.
        for (Stopwatch clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < seconds; System.Threading.Thread.Sleep(1))
            game.Tick();
        // If the time runs out, the message reports the state the game was stuck in.
        Assert.True(done(), "state " + Game1.gameCurState);
    }

    /// <summary>
    /// Frames ticks a fixed count without sleeping. It is used to show that a state has not changed
    /// yet.
    /// </summary>
    public static void Frames(Game game, int frames)
    {
        for (int i = 0; i < frames; i++) game.Tick();
    }

    /// <summary>
    /// A skips the logo to state 2, and Start then reaches the main menu, state 3.
    /// </summary>
    public static Game1 ToMainMenu()
    {
        Game1 game = NewGame();
        Press(game, "A");
        Until(game, () => Game1.gameCurState == 2);
        Press(game, "Start");
        Until(game, () => Game1.gameCurState == 3);
        return game;
    }

    // main menu: down to an entry (it keeps its place), then A
    public static void Enter(Game game, int downs, int state)
    {
        for (int i = 0; i < downs; i++) Press(game, "Down");
        Press(game, "A");
        Until(game, () => Game1.gameCurState == state);
    }
}

public class MenuTests
{
    [Fact]
    public void LogoFadesToPressStartAfterSixSecondsOrOnA()
    {
        using (Game1 game = Play.NewGame())
        {
            // After 300 frames the logo is expected to still be showing. Only the real-time wait
            // then reaches press start.
            Play.Frames(game, 300);
            Assert.Equal(1, Game1.gameCurState);
            Play.Until(game, () => Game1.gameCurState == 2);
        }
        using (Game1 game = Play.NewGame())
        {
            // A button press during the logo is expected to reach state 2 within the next 90
            // frames.
            Play.Press(game, "X");
            Play.Frames(game, 90);
            Assert.Equal(2, Game1.gameCurState);
        }
    }

    [Fact]
    public void PressStartLoadsSavesOrDefaults()
    {
        using (Game1 game = Play.ToMainMenu())
        {
            // With no save files present, the defaults apply: high score 0, speed 1.6 and sound
            // on.
            Assert.Equal(0, StorageManager.myHiscore.level1);
            Assert.Equal(1.6f, StorageManager.myConfig.player1.curSpeed);
            Assert.True(StorageManager.myConfig.SoundEnable);
        }
        File.WriteAllText(Path.Combine(Play.SaveFolder, "_highscores.xml"),
            "<HiscoreXML><level1>0</level1><level2>42</level2><level3>0</level3><level4>0</level4></HiscoreXML>");
        // The second game keeps the first game's save folder, not the fresh one NewGame would
        // make, so the written high-score file is the one loaded.
        string saves = StorageDevice.RootPath;
        using (Game1 game = new Game1())
        {
            StorageDevice.RootPath = saves;
            Play.Press(game, "A");
            Play.Until(game, () => Game1.gameCurState == 2);
            // The "2:" prefix sends the line from pad two, which ScreenManager records as the
            // pressing player.
            Play.Press(game, "2:Start");
            Play.Until(game, () => Game1.gameCurState == 3);
            Assert.Equal(42, StorageManager.myHiscore.level2);
            Assert.Equal(PlayerIndex.Two, House_of_Spice.Screen.ScreenManager.pressStartPlayer);
        }
    }

    [Fact]
    public void MainMenuExitAsksAndYesEndsTheProgram()
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HouseOfSpice.exe");
        var start = new ProcessStartInfo("mono", "\"" + exe + "\"")
        {
            RedirectStandardInput = true,
            UseShellExecute = false,
        };
        // The child process starts with an empty home folder of its own.
        start.EnvironmentVariables["HOME"] = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hos-" + Guid.NewGuid())).FullName;
        using (Process process = Process.Start(start))
        {
            // logo, press start, down to Exit, A: No is chosen first, A returns; A again, Up to Yes, A
            process.StandardInput.Write("A\n*90\nStart\n*30\nDown\n\nDown\n\nDown\n\nA\n*30\nA\n*30\nA\n*30\nUp\n\nA\n");
            process.StandardInput.Close();
            // Exit code 0 within 60 seconds shows that choosing Yes ends the program normally.
            Assert.True(process.WaitForExit(60000));
            Assert.Equal(0, process.ExitCode);
        }
    }

    [Fact]
    public void OptionsSaveWritesThePlayersOptionsAndBLeavesThemAlone()
    {
        using (Game1 game = Play.ToMainMenu())
        {
            // One Down from the top entry opens Options, state 7. Its rows are invert, speed,
            // colour and sound, then one more row before Save.
            Play.Enter(game, 1, 7);
            Play.Press(game, "Right");                          // invert on
            Play.Press(game, "Down");
            for (int i = 0; i < 9; i++) Play.Press(game, "Right");   // speed 1.6 -> 3.0 at most
            Play.Press(game, "Down");
            Play.Press(game, "Left");                           // colour 0 -> 5
            Play.Press(game, "Down");
            Play.Press(game, "Left");                           // sound off
            Play.Press(game, "Down");
            Play.Press(game, "Down");
            Play.Press(game, "A");                              // Save
            Play.Until(game, () => Game1.gameCurState == 3);

            // The file on disk is read directly. Player two's speed staying at 1.6 shows that only
            // the pressing player's options were written.
            MyGameConfigXML saved = StorageManager.LoadXMLConfig(Path.Combine(Play.SaveFolder, "_configs.xml"));
            Assert.True(saved.player1.isInvert);
            Assert.Equal(3.0f, saved.player1.curSpeed);
            Assert.Equal(5, saved.player1.curIndex);
            Assert.False(saved.SoundEnable);
            Assert.Equal(1.6f, saved.player2.curSpeed);

            // The main-menu cursor is still on Options, so no Down is needed. Lowering the speed
            // and then pressing B must leave the in-memory 3.0 untouched.
            Play.Enter(game, 0, 7);
            Play.Press(game, "Down");
            Play.Press(game, "Left");
            Play.Press(game, "B");
            Play.Until(game, () => Game1.gameCurState == 3);
            Assert.Equal(3.0f, StorageManager.myConfig.player1.curSpeed);
        }
    }

    [Fact]
    public void CreditsReturnOnAnyButton()
    {
        using (Game1 game = Play.ToMainMenu())
        {
            // Two Downs from the top reach Credits, state 8, and a Y press is enough to return.
            Play.Enter(game, 2, 8);
            Play.Press(game, "Y");
            Play.Until(game, () => Game1.gameCurState == 3);
        }
    }

    [Fact]
    public void LevelSelectPlaysTheMenuSongLocksTrialLevelsAndGoesBack()
    {
        using (Game1 game = Play.ToMainMenu())
        {
            // Entering level select starts the Menu song within two frames.
            Play.Enter(game, 0, 4);
            Play.Frames(game, 2);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal("Menu", MediaPlayer.Queue.ActiveSong.Name);

            // In trial mode, A on the fourth level is expected to keep the game in level select.
            Play.Press(game, "Left");                           // 0 -> 3, the fourth level
            Play.Press(game, "A");
            Play.Frames(game, 100);
            Assert.Equal(4, Game1.gameCurState);

            Play.Press(game, "B");
            // Going back to the main menu stops the music.
            Play.Until(game, () => Game1.gameCurState == 3);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);

            Play.Enter(game, 0, 4);
            // The selection stayed on index 3, so Right wraps it to 0. A then opens player select
            // with LevelID 0.
            Play.Press(game, "Right");                          // 3 -> 0, the first level
            Play.Press(game, "A");
            Play.Until(game, () => Game1.gameCurState == 5);
            Assert.Equal(0, GamePlayManager.LevelID);
        }
    }

    [Fact]
    public void PlayerSelectJoinsTwoRemovesOneAndGoesBack()
    {
        using (Game1 game = Play.ToMainMenu())
        {
            Play.Enter(game, 0, 4);
            // With level 0 selected, A opens player select, state 5.
            Play.Press(game, "A");
            Play.Until(game, () => Game1.gameCurState == 5);
            // The first pad to join takes the left slot and the second takes the right. Pad three
            // is refused because both slots are full.
            Play.Press(game, "2:A");
            Play.Press(game, "A");
            Play.Press(game, "3:A");                            // two at most
            Assert.True(GamePlayManager.isSetLeftPlayer && GamePlayManager.isSetRightPlayer);
            Assert.Equal(PlayerIndex.Two, GamePlayManager.leftPlayer);
            Assert.Equal(PlayerIndex.One, GamePlayManager.rightPlayer);
            Assert.False(GamePlayManager.player3Active);

            // B from a joined pad frees only that pad's slot and stays in player select.
            Play.Press(game, "2:B");
            Assert.False(GamePlayManager.isSetLeftPlayer);
            Assert.False(GamePlayManager.player2Active);
            Assert.Equal(5, Game1.gameCurState);

            // B from pad four, which never joined, is expected to go back to level select.
            Play.Press(game, "4:B");
            Play.Until(game, () => Game1.gameCurState == 4);
        }
    }
}
