/*
 * End-to-end tests of Game1 that drive its menus and level 1 with fed gamepad lines, one per
 * frame, then check loading, the camera path, enemy waypoints, cursor speed, firing and reloading,
 * hits and scoring, lost lives, game over, stage clear with hiscore saving, the pause menu and the
 * sound option. Most checked values are static fields of the game's classes, and private ones are
 * read through reflection with Get. StartLevel or Join must run first. After that Hold and HoldTo
 * tick the game, collect the names of 3D cues started into heard, and read the HUD's millisecond
 * timer through Ms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using House_of_Spice;
using House_of_Spice.GamePlay;
using House_of_Spice.GamePlay.Data;
using House_of_Spice.GamePlay.Enemy;
using House_of_Spice.GamePlay.Particle;
using House_of_Spice.GamePlay.Weapon;
using House_of_Spice.Screen;
using House_of_Spice.Sound;
using House_of_Spice.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

// Level 1 (LevelID 0) as the content helper makes it: the camera flies -Z at 40 units/s; flyers start 400 ahead on the
// screen centre and reach the camera at 4.2, 11.3, 14.9 ... s; the egg bomb leaves its parent at the centre at 6.5 s and
// reaches the camera at 7.5 s; the pepper crosses the centre at 11 s; the looper circles from 19 s to 25.5 s.
public class GamePlayTests
{
    /// <summary>
    /// Reaches public and private fields, both instance and static, so Get and Score can read the
    /// game's private state.
    /// </summary>
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    /// <summary>
    /// Static and shared by every test. xUnit runs the tests of one class one after another, and
    /// Join clears it when a level starts.
    /// </summary>
    static readonly HashSet<string> heard = new HashSet<string>();

    // menus as a player goes: New Game, the level; then Join
    static Game1 StartLevel(int level, params string[] joins)
    {
        // Play.Enter(game, 0, 4) runs first. Each Right press then moves the level selection one
        // step, so level n takes n presses.
        Game1 game = Play.ToMainMenu();
        Play.Enter(game, 0, 4);
        for (int i = 0; i < level; i++) Play.Press(game, "Right");
        Join(game, joins);
        return game;
    }

    // level select: A; the players join with A, player one presses Start; the level loads and plays its first frame
    static void Join(Game1 game, params string[] joins)
    {
        Play.Press(game, "A");
        // State 5 is the join screen reached from level select. The join lines are pressed there,
        // and Start begins the level.
        Play.Until(game, () => Game1.gameCurState == 5);
        foreach (string join in joins) Play.Press(game, join);
        Play.Press(game, "Start");
        // Waits for state 6 with the manager's start flag set, so the level has loaded and played
        // its first frame.
        Play.Until(game, () => Game1.gameCurState == 6 && Manager(game).isFlagStart);
        // Drops cues started by the menus so that tests only see the level's own.
        heard.Clear();
    }

    static GamePlayManager Manager(Game1 game) => game.screenManager.gamePlayScreen.gamePlayMenager;
    static List<MovingEnemy> Enemies(Game1 game) => Manager(game).waypointMovingEnemy.movingEnemies;
    static List<MovingEnemyWeapon> Weapons(Game1 game) => Manager(game).waypointMovingEnemy.movingEnemyWeapon;
    /// <summary>
    /// Reads a field by name from the owner's runtime type. A wrong name makes GetField return
    /// null, and the call then fails with a NullReferenceException instead of returning a default.
    /// </summary>
    static T Get<T>(object owner, string name) => (T)owner.GetType().GetField(name, Any).GetValue(owner);
    static PlayerWeapon Guns(Game1 game) => Get<PlayerWeapon>(Manager(game), "playerWeapon");
    /// <summary>
    /// totalScore is static, so it is read with a null target.
    /// </summary>
    static int Score => (int)typeof(HudGamePlay).GetField("totalScore", Any).GetValue(null);
    /// <summary>
    /// The HUD's level timer, in milliseconds since the level started; the test thresholds are
    /// compared against it.
    /// </summary>
    static int Ms(Game1 game) => Get<int>(Get<HudGamePlay>(Manager(game), "hudGamePlay"), "timeCout");
    /// <summary>
    /// Adds up the active particles of every effect in the named CustomEffect01 array field of a
    /// gun.
    /// </summary>
    static int Particles(SpiceGun gun, string effects) => Get<CustomEffect01[]>(gun, effects).Sum(p => p.ActiveParticleCount);

    // frames of game play, one line each, paced a little as the real game is, so that the collision thread
    // (shots) and the particle thread (enemies reaching the camera) keep up; notes the 3D cues that were started
    static void Hold(Game1 game, string line, int frames, Func<bool> until = null)
    {
        // The condition is checked before each frame, so a condition already met costs no frame.
        // frames caps the wait.
        for (int i = 0; i < frames && (until == null || !until()); i++)
        {
            // The line is fed before Tick so that the frame reads it as the pads' state.
            GamePad.Feed(line);
            game.Tick();
            Thread.Sleep(1);
            AudioManager audio = ScreenManager.audioManager;
            // Takes the audio manager's own lock while enumerating its active cue list. Every cue
            // alive after any frame gets its name added.
            lock (Get<object>(audio, "lockObject"))
                foreach (Cue3D cue in Get<List<Cue3D>>(audio, "activeCues")) heard.Add(cue.Cue.Name);
        }
        // Fails with the current timer value when the frame cap runs out before the condition
        // holds.
        if (until != null) Assert.True(until(), "not reached at " + Ms(game) + " ms");
    }

    /// <summary>
    /// Allows up to 3000 frames for the timer to reach ms.
    /// </summary>
    static void HoldTo(Game1 game, string line, int ms) => Hold(game, line, 3000, () => Ms(game) >= ms);

    /// <summary>
    /// The model's position, taken from the translation of its world matrix.
    /// </summary>
    static Vector3 At(fernEngine.physics.BasicModel model) => model.GetWorld().Translation;

    static void Near(Vector3 expected, Vector3 actual, float tolerance)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void EachLevelLoadsInItsThreadAndPlaysTheLevelSong()
    {
        using (Game1 game = Play.ToMainMenu())
        {
            Guide.SimulateTrialMode = false;                        // levels 3 and 4 are locked in trial
            Play.Enter(game, 0, 4);
            for (int level = 0; level < 4; level++)
            {
                Join(game, "A");
                GamePlayManager manager = Manager(game);
                Assert.Equal(level, GamePlayManager.LevelID);
                Assert.Equal(GamePlayMode.single, GamePlayManager.gamePlayMode);
                // Every level plays the same song, named "6", unmuted.
                Assert.Equal("6", MediaPlayer.Queue.ActiveSong.Name);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.False(MediaPlayer.IsMuted);
                // the level's own waves, enemies and weapons; its path; level objects, guns and HUD
                Assert.Equal(DataManager.waveWaypoint.waveList.Length, Enemies(game).Count + Weapons(game).Count);
                Assert.NotEmpty(Weapons(game));
                // The camera starts within 2 units of the path's first point.
                Near(DataManager.flyingCamDataCollector.flyingCamList[0].position, manager.camera.cameraPosition, 2);
                Assert.NotNull(Get<object>(manager, "levelmanager"));
                Assert.NotNull(Guns(game).leftGun);
                Hold(game, "", 30);
                Assert.Equal(GamePlayStage.play, GamePlayScreen.gamePlayStage);

                // quit (pause, down to Quit, Yes) to level select, then the next level
                Play.Press(game, "Start");
                // Three Downs from the first item of the pause menu reach Quit. A opens the prompt
                // with No selected, and Up then A chooses Yes.
                for (int i = 0; i < 3; i++) Play.Press(game, "Down");
                Play.Press(game, "A");
                Play.Press(game, "Up");
                Play.Press(game, "A");
                Play.Until(game, () => Game1.gameCurState == 4);
                // Back at level select, which is state 4, Right moves on to the next level before
                // the loop joins again.
                Play.Press(game, "Right");
            }
        }
    }

    [Fact]
    public void TheCameraFliesTheLevelsPath()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            var path = DataManager.flyingCamDataCollector.flyingCamList;
            var camera = Manager(game).camera;
            // 374 frames bring the HUD timer to exactly 6000 ms, which the next line checks.
            Play.Frames(game, 374);                                 // 6 s: end of the first stretch
            Assert.Equal(6000, Ms(game));
            Near(path[1].position, camera.cameraPosition, 0.01f);
            // Velocity along -Z at 40 units/s, matching the speed given at the top of the file.
            Near(new Vector3(0, 0, -40), camera.camVelocity, 0.5f);
            // The camera looks from the second path point toward its target.
            Near(Vector3.Normalize(path[1].target - path[1].position), camera.GetCameraDirection, 0.01f);
            // 625 more frames bring the timer to 16 s, when the camera is at the fourth path
            // point.
            Play.Frames(game, 625);                                 // 16 s: through two smooth stretches
            Near(path[3].position, camera.cameraPosition, 0.01f);
            Assert.Equal(GamePlayStage.play, GamePlayScreen.gamePlayStage);
        }
    }

    [Fact]
    public void EnemiesAppearAfterTheirDelayFollowTheirWaypointsAndLoopOrDie()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            // Enough lives that flyers reaching the camera cannot end the game during this test.
            HudGamePlay.life = 99;                                  // nobody shoots here
            // Index 0 is the first flyer to cross the screen, and index 8 circles.
            MovingEnemy crosser = Enemies(game)[0], looper = Enemies(game)[8];
            var waypoints = crosser.enemyWaypoint.waypointList;
            object animation = Get<object>(crosser, "animationPlayer");
            Assert.Equal(768, crosser.enemyWaypoint.delayTime);

            // At 752 ms, one 16 ms frame before its 768 ms delay, the enemy is not yet collidable.
            HoldTo(game, "", 752);
            Assert.False(crosser.IsAbleToCheckCollis());
            Hold(game, "", 1);                                      // first frame: one step from the first waypoint
            Assert.True(crosser.IsAbleToCheckCollis());
            // After its first frame the enemy sits 3 * 16 * 0.062 = 2.976 units along x from its
            // first waypoint.
            Near(new Vector3(waypoints[0].posX + 3 * 16 * 0.062f, waypoints[0].posY, waypoints[0].posZ), At(crosser), 0.01f);
            // The animation starts at the start key of the first waypoint's keyframe data.
            Assert.Equal(crosser.enemyData.keyFrameData[0].keyStart, Get<int>(animation, "startKey"));

            Hold(game, "", 200, () => Get<int>(crosser, "curIndex") == 1);  // the centre: the second waypoint's keys
            Near(new Vector3(waypoints[1].posX, waypoints[1].posY, waypoints[1].posZ), At(crosser), 3);
            Assert.Equal(crosser.enemyData.keyFrameData[1].keyStart, Get<int>(animation, "startKey"));
            Assert.Equal(crosser.enemyData.keyFrameData[1].keyEnd, Get<int>(animation, "endKey"));
            Hold(game, "", 200, () => crosser.isDead);              // end of its waypoints, before its end time
            // It died when it ran out of waypoints, not when its end time came.
            Assert.True(crosser.curTime < crosser.enemyWaypoint.endTime);

            // a weapon leaves from its parent; one whose parent is dead dies with it
            MovingEnemyWeapon egg = Weapons(game)[0], knife = Weapons(game)[1];
            MovingEnemy eggParent = Enemies(game)[2];
            // A weapon is tied to its parent when its pID equals the parent's mID.
            Assert.Equal(eggParent.enemyWaypoint.mID, Get<OSDaia.ShareData.Waypoint.EnemyWaypoint>(egg, "enemyWaypoint").pID);
            // 6496 ms is just before the egg's 6.5 s launch.
            HoldTo(game, "", 6496);
            Assert.True(egg.IsAbleToCheckCollis());
            Near(At(eggParent), At(egg), 6);
            // Marking the parent dead by hand stands for it being shot. The knife's own end is
            // then checked.
            Enemies(game)[7].isDead = true;                         // the knife's parent, as if shot
            HoldTo(game, "", 17808);
            Assert.True(knife.isDead);

            // the looper goes round (back to its start index) until its end time
            int laps = 0, last = 0;
            Hold(game, "", 1000, () =>
            {
                int index = Get<int>(looper, "curIndex");
                // A drop in curIndex means the looper went back to an earlier waypoint, which
                // counts as one lap.
                if (index < last) laps++;
                last = index;
                // Stops at 25.4 s, just before the 25.5 s end time, so the looper should still be
                // alive.
                return Ms(game) >= 25400;
            });
            Assert.True(laps > 0);
            Assert.False(looper.isDead);
            HoldTo(game, "", 25600);
            // By 25.6 s its end time has passed and it is dead.
            Assert.True(looper.isDead);
        }
    }

    [Fact]
    public void LeftStickMovesTheCursorWithThePlayersSpeedAndInvertAndFaceButtonsSpeedItUp()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            SpiceGun left = Guns(game).leftGun, right = Guns(game).rightGun;
            // The cursor starts at the centre of a 1280 by 720 screen.
            Assert.Equal(new Vector2(640, 360), left.curSor);
            float speed = StorageManager.myConfig.player1.curSpeed * 7;  // 1.6 by default
            // Stick full right for one frame, with no button, A, X or Y. The step is expected to
            // be 1, 2, 4 or 6 times the base speed.
            foreach (var (line, times) in new[] { ("Stick=1,0", 1), ("Stick=1,0 A", 2), ("Stick=1,0 X", 4), ("Stick=1,0 Y", 6) })
            {
                float x = left.curSor.X;
                Hold(game, line, 1);
                Assert.Equal(x + speed * times, left.curSor.X, 3);
            }
            // With one player the right gun's cursor follows the left's.
            Assert.Equal(left.curSor, right.curSor);                // one player: both guns
            Hold(game, "Stick=0,0.5", 1);                           // up on the stick is up on the screen
            Assert.Equal(360 - speed / 2, left.curSor.Y, 3);

            StorageManager.myConfig.player1.isInvert = true;
            StorageManager.myConfig.player1.curSpeed = 1f;
            Hold(game, "Stick=0,0.5", 1);
            // The new speed is 1 * 7 = 7, so half a stick moves 3.5. With invert on the cursor
            // goes down instead of up, ending 3.5 below where the earlier step left it.
            Assert.Equal(360 - speed / 2 + 3.5f, left.curSor.Y, 3);
            Hold(game, "Stick=-1,-1 Y", 40);                        // held to the corner
            // With invert on, a stick at -1 moves the cursor up. Forty fast frames push it into
            // the top left corner, where it is clamped at (0,0).
            Assert.Equal(new Vector2(0, 0), left.curSor);
        }
    }

    [Fact]
    public void TriggersFireTheLeftAndRightGunAloneAndEachPlayersOwnGunInCoop()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            Hold(game, "LT", 1);
            // LT alone fires only the left gun, out of 60 rounds.
            Assert.Equal(59, HudGamePlay.LeftBullet);
            Assert.Equal(60, HudGamePlay.rightBullet);
            Hold(game, "RT", 1);
            Assert.Equal(59, HudGamePlay.rightBullet);
            // Eight frames of both triggers give each gun one more shot, leaving both at 58.
            Hold(game, "LT RT", 8);                                 // a shot every 100 ms a gun
            Assert.Equal(58, HudGamePlay.LeftBullet);
            Assert.Equal(58, HudGamePlay.rightBullet);
            Hold(game, "", 20);
            Assert.Contains("Shoot p2", heard);
        }
        // "2:" addresses player two's pad, so this join adds a second player and starts
        // cooperative play.
        using (Game1 game = StartLevel(0, "A", "2:A"))
        {
            Assert.Equal(GamePlayMode.coop, GamePlayManager.gamePlayMode);
            SpiceGun left = Guns(game).leftGun, right = Guns(game).rightGun;
            Assert.Equal(PlayerIndex.One, left.playerIndex);
            Assert.Equal(PlayerIndex.Two, right.playerIndex);
            // In cooperative play each player owns one gun: player one the left gun and player two
            // the right gun, whichever trigger is pressed.
            Hold(game, "RT", 1);                                    // player one: either trigger, the left gun
            Assert.Equal(59, HudGamePlay.LeftBullet);
            Assert.Equal(60, HudGamePlay.rightBullet);
            Hold(game, "2:LT", 1);                                  // player two: the right gun
            Assert.Equal(59, HudGamePlay.rightBullet);
            Assert.Equal(59, HudGamePlay.LeftBullet);

            float leftX = left.curSor.X, rightX = right.curSor.X;
            Hold(game, "2:Stick=1,0", 1);                           // each player moves his own cursor
            Assert.Equal(leftX, left.curSor.X);
            Assert.True(right.curSor.X > rightX);
            Hold(game, "2:LB", 1);                                  // and reloads his own gun with either bumper
            // Player two's bumper reloads the right gun only.
            Assert.True(HudGamePlay.rightReload);
            Assert.False(HudGamePlay.leftReload);
        }
    }

    [Fact]
    public void AGunHasSixtyShotsThenNoBulletAndTheBumpersReload()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            SpiceGun left = Guns(game).leftGun;
            int shots = 0;
            Hold(game, "LT", 600, () =>
            {
                // Counts a shot each time the left count falls below 60 minus the shots seen so
                // far.
                if (HudGamePlay.LeftBullet < 60 - shots) shots++;
                return HudGamePlay.LeftBullet == 0;
            });
            Assert.Equal(60, shots);
            // After the sixtieth shot the countdown is still 0.
            Assert.Equal(0, Get<int>(left, "leftReloadCountdown"));
            Hold(game, "LT", 10);                                   // empty: the No_Bullet cue, no shot
            Assert.Equal(0, HudGamePlay.LeftBullet);
            // Pulling the trigger on an empty gun fires nothing but starts the countdown.
            Assert.True(Get<int>(left, "leftReloadCountdown") > 0);

            Hold(game, "LB", 1);
            Assert.True(HudGamePlay.leftReload);
            // The bumper refills the gun to 60 at once and flags the reload.
            Assert.Equal(60, HudGamePlay.LeftBullet);
            Hold(game, "LT", 30);                                   // no shot while reloading
            // While the reload flag is set the trigger fires nothing.
            Assert.Equal(60, HudGamePlay.LeftBullet);
            Hold(game, "", 60, () => !HudGamePlay.leftReload);
            Hold(game, "LT", 1);
            // Once the reload ends, the trigger fires again.
            Assert.Equal(59, HudGamePlay.LeftBullet);

            Hold(game, "RT", 1);
            Hold(game, "RB", 1);
            Assert.True(HudGamePlay.rightReload);
            // The right gun reloads the same way with its bumper.
            Assert.Equal(60, HudGamePlay.rightBullet);
        }
    }

    [Fact]
    public void AShotAlongThePickRayHitsAnEnemyByItsTrianglesNotItsSphere()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            MovingEnemy flyer = Enemies(game)[1];
            var camera = Manager(game).camera;
            SpiceGun right = Guns(game).rightGun;
            // Waits until the flyer can be hit and is less than 300 units from the camera.
            Hold(game, "", 400, () => flyer.IsAbleToCheckCollis() && Vector3.Distance(At(flyer), camera.cameraPosition) < 300);

            // one shot through the flyer's bounding sphere (radius 20.8) but beside its box (half size 12): a miss
            Vector3 beside = At(flyer) + Vector3.Normalize(new Vector3(camera.view.M11, camera.view.M21, camera.view.M31)) * 19;
            // Projects that point to screen coordinates to aim the right gun's cursor there.
            Vector3 aim = game.GraphicsDevice.Viewport.Project(beside, camera.projection, camera.view, Matrix.Identity);
            right.curSor = new Vector2(aim.X, aim.Y);
            Ray ray = new Ray();
            Vector3 near = Vector3.Zero, far = Vector3.Zero;
            float distance = 0;
            // Builds the same pick ray the gun uses from that cursor.
            fernEngine.camera.CameraHelper.GetRayPointInModel(game.GraphicsDevice, camera, ref ray, ref near, ref far, ref right.curSor);
            // Confirms that the ray crosses the sphere, so the miss below comes from the triangle
            // test.
            Assert.True(flyer.RayBoundingSphereIntersection(ray, 1500, ref distance));
            Hold(game, "RT", 1);
            Hold(game, "", 20);
            Assert.False(flyer.isDead);
            Assert.Equal(0, Score);

            // at the screen centre: a hit, 2 points, blood and its cue
            right.curSor = new Vector2(640, 360);
            Hold(game, "RT", 60, () => flyer.isDead);
            Hold(game, "", 3);
            // The hit scores 2, and no life was lost.
            Assert.Equal(2, Score);
            Assert.Equal(5, HudGamePlay.life);
            Assert.True(Particles(right, "bloodParticle") > 0);
            Assert.Contains("cock die", heard);
        }
    }

    [Fact]
    public void AWeaponIsShotByItsSphereForOnePointAndThePepperAddsALifeAndFivePoints()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            SpiceGun right = Guns(game).rightGun;
            // By 6560 ms the first flyer has reached the camera at 4.2 s and cost one life.
            HoldTo(game, "", 6560);                                 // the first flyer got through
            Assert.Equal(4, HudGamePlay.life);
            Assert.Equal(0, Score);

            MovingEnemyWeapon egg = Weapons(game)[0];
            Assert.True(egg.IsAbleToCheckCollis());
            // Keeps firing at the centre, where the egg leaves its parent, until it dies.
            Hold(game, "RT", 30, () => egg.isDead);
            Hold(game, "", 3);
            // A weapon is worth 1 point.
            Assert.Equal(1, Score);
            Assert.False(Enemies(game)[2].isDead);                  // its parent, beside the shot by then
            Assert.True(Particles(right, "explotionParticle") > 0);
            Assert.Contains("Bomb", heard);

            HoldTo(game, "", 9900);
            Hold(game, "LT RT", 60, () => Enemies(game)[3].isDead); // the next flyer, on the centre line
            Hold(game, "", 3);
            // This flyer adds 2, for 3 in all.
            Assert.Equal(3, Score);

            // Enemy type 2 is the pepper.
            MovingEnemy pepper = Enemies(game)[4];
            Assert.Equal(2, pepper.enemyData.enemyType);
            heard.Clear();
            HoldTo(game, "", 10700);
            // Four frames of the right trigger before both put the two guns' 100 ms shot timers
            // out of step.
            Hold(game, "RT", 4);                                    // both guns, half a shot apart, at the centre
            Hold(game, "LT RT", 60, () => pepper.isDead);
            Hold(game, "", 3);
            // The pepper raises the score from 3 to 10.
            Assert.Equal(10, Score);
            // The pepper restores the life lost earlier, back to 5.
            Assert.Equal(5, HudGamePlay.life);
            Assert.Contains("shoot", heard);
        }
    }

    [Fact]
    public void EnemiesReachingTheCameraCostALifeAndAtNoneGameOverRestartsOrGoesToTheMainMenu()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            Hold(game, "", 400, () => HudGamePlay.life == 4);       // a flyer (moving type 1)
            // The first flyer reaches the camera at about 4.2 s.
            Assert.InRange(Ms(game), 4100, 4400);
            Hold(game, "", 300, () => HudGamePlay.life == 3);       // the egg bomb (a weapon)
            // The egg bomb reaches the camera at about 7.5 s.
            Assert.InRange(Ms(game), 7400, 7700);

            // With one life left, the next enemy to arrive ends the game.
            HudGamePlay.life = 1;
            Hold(game, "", 400, () => GamePlayScreen.gamePlayStage == GamePlayStage.Over);
            Assert.Equal(0, HudGamePlay.life);
            // The flyer arriving at 11.3 s ends it.
            Assert.InRange(Ms(game), 11100, 11500);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            // The over stage stays until a button is pressed.
            Hold(game, "", 100);
            Assert.Equal(GamePlayStage.Over, GamePlayScreen.gamePlayStage);

            Play.Press(game, "A");                                  // the level again from its start
            Assert.Equal(GamePlayStage.play, GamePlayScreen.gamePlayStage);
            Assert.Equal(5, HudGamePlay.life);
            // The level restarts with full lives, a timer near zero, every enemy alive and the
            // camera back at its first path point.
            Assert.True(Ms(game) < 100);
            Assert.All(Enemies(game), e => Assert.False(e.isDead));
            Near(DataManager.flyingCamDataCollector.flyingCamList[0].position, Manager(game).camera.cameraPosition, 2);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            HudGamePlay.life = 1;
            Hold(game, "", 400, () => GamePlayScreen.gamePlayStage == GamePlayStage.Over);
            Play.Press(game, "B");
            // B from the over stage leads to state 3, and the level is unloaded.
            Play.Until(game, () => Game1.gameCurState == 3);
            Assert.False(Manager(game).isFlagStart);
        }
    }

    [Fact]
    public void ShootingThroughTheLevelClearsTheStageAndASavesTheHiscoreThatLevelSelectShows()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            int lowest = 5;
            for (int frame = 0; !GamePlayManager.isStageClear && frame < 2200; frame++)
            {
                // Every 150th frame both bumpers reload, so the guns never stay empty. Every other
                // frame both triggers fire at the centre.
                Hold(game, frame % 150 == 0 ? "LB RB" : "LT RT", 1);
                lowest = Math.Min(lowest, HudGamePlay.life);
            }
            Assert.True(GamePlayManager.isStageClear);
            // The stage clears just after 33 s: the 32 s path and one more second.
            Assert.InRange(Ms(game), 33000, 33100);                 // the path (32 s) and a second
            // No life was ever lost, so every enemy and weapon was shot before it arrived.
            Assert.Equal(5, lowest);                                // they were all shot
            Hold(game, "", 2);
            Assert.Equal(GamePlayStage.finish, GamePlayScreen.gamePlayStage);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            int score = Score;
            Assert.True(score > 20, "score " + score);
            Assert.True(HudGamePlay.IsNewHiScore());

            Play.Press(game, "A");
            Play.Until(game, () => Game1.gameCurState == 4);
            // After A the new score is level 1's hiscore in memory and in the saved hiscore file.
            Assert.Equal(score, StorageManager.myHiscore.level1);  // what level select draws for level 1
            Assert.False(HudGamePlay.IsNewHiScore());
            Assert.Equal(score, StorageManager.LoadXMLHiscore(Path.Combine(Play.SaveFolder, "_highscores.xml")).level1);
        }
    }

    [Fact]
    public void StartPausesResumesOpensOptionsAndTheControllerAndQuitsWithYes()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            Hold(game, "", 10);
            Play.Press(game, "Start");
            Assert.Equal(GamePlayStage.pause, GamePlayScreen.gamePlayStage);
            // Pausing also pauses the song.
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            int ms = Ms(game);
            Hold(game, "", 30);
            // The timer does not move while the game is paused.
            Assert.Equal(ms, Ms(game));                             // the game stands still

            Play.Press(game, "B");                                  // resume
            // Resuming takes some frames to return to play.
            Hold(game, "", 60, () => GamePlayScreen.gamePlayStage == GamePlayStage.play);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Hold(game, "", 2);
            Assert.True(Ms(game) > ms);

            Play.Press(game, "Start");
            Play.Press(game, "Down");
            Play.Press(game, "A");                                  // options, and back to the paused game
            // From the paused game, one Down reaches Options, which opens state 7 and is marked as
            // not coming from the main menu.
            Play.Until(game, () => Game1.gameCurState == 7);
            Assert.False(OptionScreen.isFromMainMenu);
            Play.Press(game, "B");
            Play.Until(game, () => Game1.gameCurState == 6);
            Assert.Equal(GamePlayStage.pause, GamePlayScreen.gamePlayStage);

            // The pause menu keeps Options selected after returning. One Down reaches the
            // controller picture and another Quit: the same three steps the level test takes from
            // the top.
            Play.Press(game, "Down");
            Play.Press(game, "A");                                  // the controller picture; B hides it
            Assert.Equal(GamePlayStage.showController, GamePlayScreen.gamePlayStage);
            Play.Press(game, "B");
            Hold(game, "", 40, () => GamePlayScreen.gamePlayStage == GamePlayStage.pause);

            Play.Press(game, "Down");
            Play.Press(game, "A");                                  // quit? No first
            Assert.Equal(GamePlayStage.showPopUp, GamePlayScreen.gamePlayStage);
            // A on the prompt's default No goes back to the pause menu and stays in the level.
            Play.Press(game, "A");
            Hold(game, "", 40, () => GamePlayScreen.gamePlayStage == GamePlayStage.pause);
            Assert.Equal(6, Game1.gameCurState);
            Play.Press(game, "A");
            Play.Press(game, "Up");
            Play.Press(game, "A");                                  // Yes: the level unloads, level select
            Play.Until(game, () => Game1.gameCurState == 4);
            Assert.False(Manager(game).isFlagStart);
            // After quitting, both of the manager's worker threads end within a second.
            Assert.True(Get<Thread>(Manager(game), "movingEnemyThread").Join(1000));
            Assert.True(Get<Thread>(Manager(game), "collistion").Join(1000));
        }
    }

    [Fact]
    public void SoundOffInTheOptionsMutesTheSongAndTheCues()
    {
        using (Game1 game = StartLevel(0, "A"))
        {
            Hold(game, "RT", 10);
            Assert.Contains("Shoot p2", heard);
            Assert.False(MediaPlayer.IsMuted);

            Play.Press(game, "Start");
            Play.Press(game, "Down");
            Play.Press(game, "A");
            Play.Until(game, () => Game1.gameCurState == 7);
            // In the options menu, three Downs reach the sound setting and Left turns it off. Two
            // more Downs reach Save.
            for (int i = 0; i < 3; i++) Play.Press(game, "Down");
            Play.Press(game, "Left");                               // sound off
            Play.Press(game, "Down");
            Play.Press(game, "Down");
            Play.Press(game, "A");                                  // Save
            Play.Until(game, () => Game1.gameCurState == 6);
            Assert.False(StorageManager.myConfig.SoundEnable);
            Play.Press(game, "B");
            Hold(game, "", 60, () => GamePlayScreen.gamePlayStage == GamePlayStage.play);
            // Back in play, the song is muted.
            Assert.True(MediaPlayer.IsMuted);

            Hold(game, "", 10);
            heard.Clear();
            Hold(game, "RT", 30);
            Assert.True(HudGamePlay.rightBullet < 59);
            // Shots are still fired, but no 3D cue is started.
            Assert.Empty(heard);
        }
    }
}
