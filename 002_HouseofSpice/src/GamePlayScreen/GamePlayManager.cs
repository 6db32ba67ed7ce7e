/*
 * Runs one gameplay level. initLevelData loads the level's assets and objects into a private
 * content manager and creates fresh worker threads, and initLevel starts them and the music. Each
 * frame, Update hands the GameTime to three workers (moving enemies, the player weapon and a
 * second enemy pass) while the main thread updates camera, light, water, audio listener and HUD,
 * then waits only for the moving-enemy worker. Draw renders a shadow map, water refraction and
 * reflection maps, then the scene, passes the resolved back buffer through bloom and finishes with
 * HUD and pointer. The expected order is initLevelData, initLevel, then Update and Draw each
 * frame, with UnloadContent to end the workers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;
using fernEngine.utils;
using House_of_Spice.GamePlay.Level;
using OSDaia;
using House_of_Spice.GamePlay.Enemy;
using House_of_Spice.GamePlay.Data;
using House_of_Spice.GamePlay.Weapon;
using House_of_Spice.Storage;
using House_of_Spice.Screen;
using Microsoft.Xna.Framework.Media;
using fernEngine.MyEffect;
using Microsoft.Xna.Framework.GamerServices;


namespace House_of_Spice.GamePlay
{
    public class GamePlayManager
    {
        //Camera
        public House_of_Spice.cam.myCamera        camera;
        private Game game;
        /// <summary>
        /// Gate for Update and Draw, which return at once while it is false; only RestartData and
        /// initLevel set it true.
        /// </summary>
        public bool isFlagStart;
        //SKY
        protected Sky sky;
        //update camera
        protected FlyingCamEditor flyCamEditor;
        
        protected LevelManager levelmanager;
        
        public static readonly int screenWidth = 1280;
        public static readonly int screenHeight = 720;

        /// <summary>
        /// When both isSet flags are true, initLevelData picks coop mode, otherwise single; both
        /// start true, so coop is the default.
        /// </summary>
        public static PlayerIndex leftPlayer = PlayerIndex.One;
        public static PlayerIndex rightPlayer = PlayerIndex.Two;
        public static bool isSetLeftPlayer = true;
        public static bool isSetRightPlayer = true;


        public static short totalPlayer = 0;

        public WaypointMovingEnemy waypointMovingEnemy;

        protected HudGamePlay hudGamePlay;
        protected PlayerWeapon playerWeapon;

        //light shadow
        public static FernMainLight fernMainLight;
        public static FernWater fernWater;

        /// <summary>
        /// Chooses the data DataManager.initData loads and which passes Draw runs: level 3 leaves
        /// level geometry out of the shadow and reflection passes, and levels 2 and up add a
        /// refraction pass.
        /// </summary>
        public static int LevelID = 1;

        

        public static GamePlayMode gamePlayMode = GamePlayMode.single;

        /// <summary>
        /// A content manager separate from game.Content, so initLevelData can unload every level
        /// asset with one Unload call while assets loaded through game.Content, such as the logo,
        /// stay loaded.
        /// </summary>
        protected ContentManager gamePlayContent;
        /// <summary>
        /// Latest GameTime from Update, read by the worker loops because their thread methods take
        /// no arguments.
        /// </summary>
        private GameTime gamePlayGameTime;
        
        public static bool isStageClear = false;



        public GamePlayManager(Game game)
        {
            this.game = game;
            isFlagStart = false;
            gamePlayContent = new ContentManager(game.Services, "Content");

            
        }

        /// <summary>
        /// Must run before initLevel. Assets from the previous level are unloaded and references
        /// dropped before the first GC.Collect so old data can be freed before new data is loaded.
        /// </summary>
        public void initLevelData()
        {
            gamePlayContent.Unload();
            camera = null;
            fernMainLight = null;
            fernWater = null;
            levelmanager = null;
            GC.Collect();

            XNAUtils.Init();
            camera = new House_of_Spice.cam.myCamera(game, new Vector3(100, 100, -100),
            new Vector3(100, 100, -200), Vector3.Up);
            
            // Must come before FernWater is built, since that reads the water data this fills in.
            DataManager.initData(gamePlayContent,LevelID);

            if (isSetLeftPlayer && isSetRightPlayer)
                gamePlayMode = GamePlayMode.coop;
            else
                gamePlayMode = GamePlayMode.single;

            //SKY
            sky = gamePlayContent.Load<Sky>("Textures\\sky08");

            flyCamEditor = new FlyingCamEditor(game, camera);
            
            
            //light and shadow
            fernMainLight = new FernMainLight(game,game.GraphicsDevice);

            // Depends on both fernMainLight and the loaded level data, so it has to follow them.
            fernWater = new FernWater(game, fernMainLight, DataManager.listObjectMain.waterEffectData);

            
            levelmanager = new LevelManager(game, gamePlayContent);
            waypointMovingEnemy = new WaypointMovingEnemy(game, gamePlayContent);

            hudGamePlay = new HudGamePlay(game, gamePlayContent);
            playerWeapon = new PlayerWeapon(game, gamePlayContent);

            mySong = gamePlayContent.Load<Song>("Song\\6");

            // Closes the events and aborts the threads of an earlier call before new ones replace
            // them; on the first call all threads are null and nothing happens.
            CloseThread();
            //moving enemy thead
            movingEnemyUpdateStart = new AutoResetEvent(false);
            movingEnemyUpdateStop = new AutoResetEvent(false);
            // The threads are only created here and started in initLevel; a Thread can be started
            // once, so each initLevel call needs a fresh initLevelData first.
            movingEnemyThread = new Thread(this.UpdateMovingWaypoint);
            //collistion
            collistionUpdateStart = new AutoResetEvent(false);
            collistionUpdateStop = new AutoResetEvent(false);
            collistion = new Thread(this.UpdateCollistion);
            //particle
            particleUpdateStart = new AutoResetEvent(false);
            particleUpdateStop = new AutoResetEvent(false);
            particleThread = new Thread(this.UpdateParticle);
            //level2
            level2UpdateStart = new AutoResetEvent(false);
            level2UpdateStop = new AutoResetEvent(false);
            level2Thread = new Thread(this.UpdateLevel2);

            PresentationParameters pp = game.GraphicsDevice.PresentationParameters;

            // res later receives the resolved back buffer in Draw, so it shares the back buffer
            // format.
            res = GfxComponent.CreateResolveTexture(
                game.GraphicsDevice, 1, pp.BackBufferFormat);
            rt = GfxComponent.CreateRenderTarget(
                game.GraphicsDevice, 1, pp.BackBufferFormat);
            rt2 = GfxComponent.CreateRenderTarget(
                game.GraphicsDevice, 1, pp.BackBufferFormat);


            //bloom
            blom = new BloomEffect(game);
            blom.Initialize();
            blom.LoadContent(gamePlayContent);
            blom.SetBloomSetting(5);


            // Second collection, after all level content has been loaded.
            GC.Collect();

        }

        
        /// <summary>
        /// Resets the HUD, camera editor and enemies and replays the song if sound is on. Resetting
        /// the moving-enemy, collision and particle events to unsignaled means a Set left from a
        /// previous frame cannot release a worker before the next Update.
        /// </summary>
        public void RestartData()
        {
            isStageClear = false;
            hudGamePlay.Restart();
            if (StorageManager.myConfig.SoundEnable)
                MediaPlayer.Play(mySong);
            
            flyCamEditor.Restart();
            waypointMovingEnemy.Restart();

            movingEnemyUpdateStart.Reset();
            movingEnemyUpdateStop.Reset();

            collistionUpdateStart.Reset();
            collistionUpdateStop.Reset();

            particleUpdateStart.Reset();
            particleUpdateStop.Reset();

            isFlagStart = true;
        }

        public void initLevel()
        {
            // The far plane of the projection comes from the level's light data.
            camera.CreateProjection(DataManager.listObjectMain.lightMainData.camFar);

            // Cleared before the threads start so their loops are entered.
            _stopThreads = false;
            movingEnemyThread.Start();
            collistion.Start();
            particleThread.Start();
            level2Thread.Start();

            
            MediaPlayer.Volume = 1f;
            MediaPlayer.IsRepeating = true;
            MediaPlayer.IsMuted = !StorageManager.myConfig.SoundEnable;
            // The later assignment wins, so music repeats at volume 0.3; when sound is disabled it
            // still plays, only muted.
            MediaPlayer.Volume = 0.3f;
            MediaPlayer.Play(mySong);

            isStageClear = false;
            isFlagStart = true;
            

        }
        public void UnloadContent()
        {
            CloseThread();
            
        }

        /// <summary>
        /// For each thread that exists, closes its start and stop events and aborts the thread. The
        /// workers end through Abort here; _stopThreads is not changed.
        /// </summary>
        public void CloseThread()
        {
            if (movingEnemyThread != null)
            {
                movingEnemyUpdateStart.Close();
                movingEnemyUpdateStop.Close();
                movingEnemyThread.Abort();
            }
            if (collistion != null)
            {
                collistionUpdateStart.Close();
                collistionUpdateStop.Close();
                collistion.Abort();
            }
            if (particleThread != null)
            {
                particleUpdateStart.Close();
                particleUpdateStop.Close();
                particleThread.Abort();
            }
            if (level2Thread != null)
            {
                level2UpdateStart.Close();
                level2UpdateStop.Close();
                level2Thread.Abort();
            }

        }

        #region instance field

        /// <summary>
        /// Checked by each worker loop once per pass; cleared in initLevel.
        /// </summary>
        private bool _stopThreads;
        //moving enemy thread
        private Thread movingEnemyThread;
        //collistion
        private Thread collistion;
        //particle
        private Thread particleThread;
        //level2
        private Thread level2Thread;

        /// <summary>
        /// In each pair, Start is set by Update to release one pass of a worker and Stop is set by
        /// a worker when a pass is done. An AutoResetEvent frees one waiter and resets itself, so
        /// if Update sets Start twice before the worker waits, only one pass runs.
        /// </summary>
        private AutoResetEvent movingEnemyUpdateStart;
        private AutoResetEvent movingEnemyUpdateStop;

        private AutoResetEvent collistionUpdateStart;
        private AutoResetEvent collistionUpdateStop;

        private AutoResetEvent particleUpdateStart;
        private AutoResetEvent particleUpdateStop;

        private AutoResetEvent level2UpdateStart;
        private AutoResetEvent level2UpdateStop;

        private Song mySong;

        //bloom
        protected ResolveTexture2D     res;
        protected RenderTarget2D       rt;
        protected RenderTarget2D       rt2;
        private BloomEffect blom;
        private Texture2D bloomResult = null;

        /// <summary>
        /// Holds the depth-stencil buffer across the bloom pass so Draw can put it back afterwards.
        /// </summary>
        DepthStencilBuffer previousDepthStencil = null;
        #endregion

        /// <summary>
        /// Maps PlayerIndex One to Four onto the four static flags; any other value is ignored, and
        /// IsPlayerActive returns false for it.
        /// </summary>
        public static void SetPlayerActive(PlayerIndex playerIndex, bool active)
        {
            if (playerIndex == PlayerIndex.One)
                player1Active = active;
            else if (playerIndex == PlayerIndex.Two)
                player2Active = active;
            else if (playerIndex == PlayerIndex.Three)
                player3Active = active;
            else if (playerIndex == PlayerIndex.Four)
                player4Active = active;
        }

        public static bool IsPlayerActive(PlayerIndex playerIndex)
        {
            if (playerIndex == PlayerIndex.One)
                return player1Active;
            else if (playerIndex == PlayerIndex.Two)
                return player2Active;
            else if (playerIndex == PlayerIndex.Three)
                return player3Active;
            else if (playerIndex == PlayerIndex.Four)
                return player4Active;
            else
                return false;
        }
        
       
        public static bool player1Active = false;
        public static bool player2Active = false;
        public static bool player3Active = false;
        public static bool player4Active = false;

        private void UpdateLevel2()
        {
            Thread.CurrentThread.SetProcessorAffinity(5);
        }

        /// <summary>
        /// Runs enemy Update2 once each time Update sets its start event. It does not set a stop
        /// event, so Update does not wait for this pass.
        /// </summary>
        private void UpdateParticle()
        {
            Thread.CurrentThread.SetProcessorAffinity(5);
            while (_stopThreads == false)
            {
                particleUpdateStart.WaitOne();
                waypointMovingEnemy.Update2(camera, gamePlayGameTime);
            }
        }

        /// <summary>
        /// Runs the player weapon update once per Update signal on hardware thread 4; like the
        /// particle worker, Update does not wait for it.
        /// </summary>
        private void UpdateCollistion()
        {
            Thread.CurrentThread.SetProcessorAffinity(4);
            while (_stopThreads == false)
            {
                collistionUpdateStart.WaitOne();
                playerWeapon.Update(gamePlayGameTime, camera);
            }
        }

        /// <summary>
        /// The only worker that reports back: after each enemy update it sets the stop event that
        /// Update waits on at its end.
        /// </summary>
        private void UpdateMovingWaypoint()
        {
            Thread.CurrentThread.SetProcessorAffinity(3);
            while (_stopThreads == false)
            {
                movingEnemyUpdateStart.WaitOne();
                waypointMovingEnemy.Update(camera, gamePlayGameTime);
                movingEnemyUpdateStop.Set();
            }
        }

        /// <summary>
        /// Publishes gameTime for the workers, releases all three, does the main-thread updates
        /// while they run, then blocks until the moving-enemy pass is done so Draw sees finished
        /// enemy positions.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!isFlagStart)
                return;
            gamePlayGameTime = gameTime;

            movingEnemyUpdateStart.Set();
            collistionUpdateStart.Set();
            particleUpdateStart.Set();
            
            
            flyCamEditor.Update(gamePlayGameTime);

            fernMainLight.UpdateMainLight(camera);

            fernWater.Update(camera, gameTime);
            
            //update 3D listener
            ScreenManager.audioManager.Listener.Forward = camera.GetCameraDirection;
            ScreenManager.audioManager.Listener.Up = camera.GetCameraUp;
            ScreenManager.audioManager.Listener.Position = camera.cameraPosition;
            ScreenManager.audioManager.Listener.Velocity = camera.camVelocity;
            
            //update reload gun
            playerWeapon.UpdateReloaf(gameTime, camera);
            
            //update hud
            hudGamePlay.Update(gamePlayGameTime);

            // initLevel must have started the workers, since without the moving-enemy worker this
            // wait does not return.
            movingEnemyUpdateStop.WaitOne();           


        }

        
        /// <summary>
        /// Pass order matters: the shadow, refraction and reflection maps are drawn before the
        /// frame is cleared and the water, level, sky, enemies and weapon use them.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            if (!isFlagStart)
                return;

            // In level 3 only enemies are drawn into the shadow map.
            fernMainLight.CreateShadowMapBegin();
            if (LevelID != 3)
            {
                levelmanager.DrawShawDow(gameTime, fernMainLight, camera,false);
                waypointMovingEnemy.DrawShadow(camera, gameTime);
            }
            else
            {
                waypointMovingEnemy.DrawShadow(camera, gameTime);

            }
            fernMainLight.CreateShadowMapEnd();

            

            //level2,3,4,5
            if (LevelID >= 2)
            {
                fernWater.DrawRefractionMapBegin(camera);
                levelmanager.DrawRefraction(gameTime, camera);
                fernWater.DrawRefractionMapEnd(camera);
                
            }

            // The sky is drawn into the reflection with the reflected view matrix in every level;
            // the render state is set before and after the level geometry.
            fernWater.DrawReflectionMapBegin(camera);
            if (LevelID != 3)
            {

                FernRenderState.SetDefault3DFromAlphaBlenModel(game.GraphicsDevice);
                levelmanager.DrawRefrection(gameTime, camera,ref fernWater.reflectionViewProjection, fernWater.waterBf);
                FernRenderState.SetDefault3DFromAlphaBlenModel(game.GraphicsDevice);
            }
            sky.Draw(fernWater.reflectionViewMatrix, camera.projection);
            fernWater.DrawReflectionMapBeginEnd(camera);

            // Clears color to black and depth to 1 after the offscreen passes, before the visible
            // scene is drawn.
            game.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);
            // Water time is total milliseconds divided by 100, so 2500 ms gives 25.
            float time = (float)gameTime.TotalGameTime.TotalMilliseconds / 100.0f;
            fernWater.DrawWater(camera, time);            
                        
            levelmanager.Draw(gameTime, camera);
            sky.Draw(camera.view, camera.projection);

            
            waypointMovingEnemy.Draw(camera, gameTime);

            playerWeapon.Draw(gameTime, camera);
            
            SpriteBatch spriteBatch = ((Game1)game).spriteBatch;
            // The finished 3D frame is resolved into res as bloom input, and the bloomed quad is
            // drawn over it.
            game.GraphicsDevice.ResolveBackBuffer(res);
            this.previousDepthStencil = game.GraphicsDevice.DepthStencilBuffer;
            bloomResult = blom.GenBloomResult(spriteBatch, res);
            
            SpriteBatchHelper.DrawNoEffectQuad(spriteBatch, bloomResult);            
            game.GraphicsDevice.DepthStencilBuffer = previousDepthStencil;
            
            
            
            // HUD and pointer are drawn after bloom, so bloom does not touch them.
            hudGamePlay.Draw(gameTime);
            playerWeapon.DrawPointer(gameTime, camera);

        }

        
    }

    

}
