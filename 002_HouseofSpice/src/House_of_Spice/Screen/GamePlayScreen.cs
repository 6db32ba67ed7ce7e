/*
 * Runs the in-game screen as a state machine over gamePlayStage. While playing, it forwards Update
 * and Draw to the gameplay manager and watches for Start, a shown guide, a lost controller or a
 * cleared stage. Leaving play passes through a transitional stage in which Draw captures the last
 * gameplay frame. The pause, game-over and finish views then blur that still image in two passes,
 * grey it and fade their overlay in through a shared alpha. Update reads input and drives the
 * fades, but Draw also advances several stages, so both must run every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using House_of_Spice.Storage;

namespace House_of_Spice.Screen
{
    /// <summary>
    /// Xử lý logic cho màn hình chơi game
    /// </summary>
    public class GamePlayScreen
    {
        /// <summary>
        /// Owns the running level. Before the quit, game-over and finish exits its content is
        /// unloaded, and quitting from the pause pop-up also closes its thread.
        /// </summary>
        public GamePlay.GamePlayManager gamePlayMenager;
        /// <summary>
        /// Static, so it outlives any one instance and can be read or set from outside. Each
        /// constructor call resets it to play.
        /// </summary>
        public static GamePlayStage gamePlayStage;
        /// <summary>
        /// The pad whose D-pad, stick, A and Start drive the pause menu. It is chosen when the game
        /// pauses.
        /// </summary>
        protected PlayerIndex pressStartBy;
        private Game game;
        /// <summary>
        /// Applied to the fully blurred frame to draw the dimmed backdrop behind the menus.
        /// </summary>
        private Effect grey;
        /// <summary>
        /// Only its Gaussian blur effect and its blur-parameter setter are used here.
        /// </summary>
        private fernEngine.MyEffect.BloomEffect blom;
        /// <summary>
        /// Refers to res after the transitional Draw branch captures the frame. Every blur pass
        /// reads it, including its Width, so a blurred view needs that capture first.
        /// </summary>
        private Texture2D bloomResult;
        private Texture2D textMenu;
        private Texture2D textController;
        private Texture2D textPopUp;
        private Texture2D txtGameOver;
        private Texture2D txtGameComplete;
        /// <summary>
        /// Receives the copy of the back buffer made by ResolveBackBuffer.
        /// </summary>
        private ResolveTexture2D res;
        /// <summary>
        /// rt holds the horizontal blur pass; rt2 holds the vertical pass, whose texture is what
        /// reaches the screen.
        /// </summary>
        private RenderTarget2D rt;
        private RenderTarget2D rt2;

        //Đối với pause screen
        byte alpha;
        /// <summary>
        /// Blur strength, grown by 0.08 per drawn frame until it reaches at least 1.5 and shrunk
        /// the same way when resuming. Divided by the texture width or height, it becomes the
        /// sample offset.
        /// </summary>
        float blurSum;
        /// <summary>
        /// Selected pause entry, 0 to 3, in the same top-to-bottom order as the rows drawn in
        /// DrawPause.
        /// </summary>
        short pauseIndex;
        /// <summary>
        /// Pulsing scale for the highlighted entry, kept between 1 and 1.15. pauseMenuBufScale is
        /// the per-entry scale actually passed to Draw.
        /// </summary>
        float pauseMenuScale;
        float pauseMenuBufScale;
        /// <summary>
        /// Step added to the pulse each frame. Its sign flips at either bound, so each direction
        /// takes about 30 frames.
        /// </summary>
        float pauseMenuscaleAdd;
        /// <summary>
        /// Set once an exit is chosen. It stops input handling and turns the fade-in into a
        /// fade-out.
        /// </summary>
        bool changeState;
        /// <summary>
        /// Value written to Game1.gameCurState once the fade-out finishes.
        /// </summary>
        short nextState;
        /// <summary>
        /// Selected pop-up entry: 0 confirms quitting, 1 cancels.
        /// </summary>
        short popUpMenuIndex;
        /// <summary>
        /// Grow and shrink factor for the pop-up and controller pictures, changed by 0.05 per
        /// frame.
        /// </summary>
        float popUpScale;

        //Các biến lưu điểm
        int SaveTime;

        bool cannotByContent;
        bool isCancelBuyContent;

        PlayerIndex activePlayer;

        /// <summary>
        /// Loads this screen's effect and HUD textures, builds the resolve and render targets and
        /// prepares the blur effect.
        /// </summary>
        public GamePlayScreen(Game game)
        {
            this.game = game;
            //Load file vào game play screen
            gamePlayMenager = new GamePlay.GamePlayManager(this.game);
            // The Grey effect and the HUD textures are loaded once here and reused by every pause,
            // game-over and finish frame.
            grey = game.Content.Load<Effect>("Effect\\Grey");
            textMenu = game.Content.Load<Texture2D>("HUD\\text_menu icon");
            textController = game.Content.Load<Texture2D>("HUD\\popup_joy");
            textPopUp = game.Content.Load<Texture2D>("HUD\\popup");
            txtGameComplete = game.Content.Load<Texture2D>("HUD\\Game_compleate");
            txtGameOver = game.Content.Load<Texture2D>("HUD\\game_over");

            //Chỉ số ban đầu của thao tác pause/result
            blurSum = 0;
            // Starting the step positive makes the first pulse grow from 1.0 toward 1.15.
            pauseMenuscaleAdd = 0.005f;
            pauseMenuScale = 1.0f;
            changeState = false;
            isCancelBuyContent = false;
            cannotByContent = false;

            //Thiết lập trạng thái ban đầu cho màn hình game
            gamePlayStage = GamePlayStage.play;

            // All three targets take the back buffer format, so the resolved frame can be drawn
            // through them without conversion.
            PresentationParameters pp = game.GraphicsDevice.PresentationParameters;
            res = fernEngine.utils.GfxComponent.CreateResolveTexture(game.GraphicsDevice, 1, pp.BackBufferFormat);
            rt = fernEngine.utils.GfxComponent.CreateRenderTarget(game.GraphicsDevice, 1, pp.BackBufferFormat);
            rt2 = fernEngine.utils.GfxComponent.CreateRenderTarget(game.GraphicsDevice, 1, pp.BackBufferFormat);

            // Initialized and loaded once here, before any blur pass reads gaussianBlurEffect.
            blom = new fernEngine.MyEffect.BloomEffect(game);
            blom.Initialize();

            blom.LoadContent(game.Content);
        }

        /// <summary>
        /// Releases only the gameplay manager's content; this screen's own textures and targets are
        /// left loaded.
        /// </summary>
        public void UnloadContent()
        {
            gamePlayMenager.UnloadContent();
        }

        /// <summary>
        /// Dispatches on the current stage. playToPause, playToFinish, playToOver and returnToGame
        /// have no branch here, because Draw advances them.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (gamePlayStage == GamePlayStage.play)
            {
                UpdateGamePlay(gameTime);
                // Checked right after the manager update, so a clear found this frame is handled
                // on the same frame.
                if (GamePlay.GamePlayManager.isStageClear)
                {
                    MediaPlayer.Stop();
                    ScreenManager.audioManager.Play2DCueGamePlay("Stage clear");
                    // Stops the music, plays the clear cue and moves to playToFinish, so the next
                    // Draw captures this frame. blurSum is reset so the finish blur starts from
                    // nothing.
                    gamePlayStage = GamePlayStage.playToFinish;
                    alpha = 255;
                    changeState = false;
                    blurSum = 0;
                }
            }
            else if (gamePlayStage == GamePlayStage.pause || gamePlayStage == GamePlayStage.showPopUp)
            {
                UpdatePause(gameTime);
            }
            else if (gamePlayStage == GamePlayStage.hidePopUp)
            {
                updateHidePopUp(gameTime);
            }
            else if (gamePlayStage == GamePlayStage.showController)
            {
                UpdateShowController(gameTime);
            }
            else if (gamePlayStage == GamePlayStage.hideController)
            {
                UpdateHideController(gameTime);
            }
            else if (gamePlayStage == GamePlayStage.Over)
            {
                UpdateOver(gameTime);
            }
            else if (gamePlayStage == GamePlayStage.finish)
            {
                UpdateFinish(gameTime);
            }
        }

        /// <summary>
        /// Runs one frame of play. The pause checks come before the manager update, so the manager
        /// still updates on the frame a pause is requested.
        /// </summary>
        private void UpdateGamePlay(GameTime gameTime)
        {
            // On the first frame after this state is entered, the level is built and the entry
            // flag is cleared, so initLevel runs once per entry.
            if (Game1.gameStateFirstTimeEnter)
            {
                gamePlayMenager.initLevel();
                changeState = false;
                Game1.gameStateFirstTimeEnter = false;
                isCancelBuyContent = false;
            }
            UpdatePlayHandler(gameTime);
            gamePlayMenager.Update(gameTime);
        }

        /// <summary>
        /// Shared by every pause trigger: it stops vibration, pauses the music, selects the first
        /// entry and hands capture to the next Draw. Calling it twice in one frame just sets the
        /// same values again.
        /// </summary>
        private void UpdatePlayToPausePara()
        {
            GamePlay.VibrationManager.StopAllVibration();
            MediaPlayer.Pause();
            pauseIndex = 0;
            gamePlayStage = GamePlayStage.playToPause;
            // With alpha at 255 no fade-in step applies, so the pause menu appears fully opaque
            // once the blur completes.
            alpha = 255;
        }

        /// <summary>
        /// Pauses play for three reasons, in this order: a visible guide, a disconnected controller
        /// of an active player, or Start on any pad. Each sets pressStartBy to the pad that should
        /// then drive the menu.
        /// </summary>
        private void UpdatePlayHandler(GameTime gameTime)
        {
            // Picks the lowest-numbered active player. If none is active, pressStartBy keeps its
            // previous value.
            if (Guide.IsVisible)
            {
                if (GamePlay.GamePlayManager.player1Active)
                {
                    pressStartBy = PlayerIndex.One;
                }
                else if (GamePlay.GamePlayManager.player2Active)
                {
                    pressStartBy = PlayerIndex.Two;
                }

                else if (GamePlay.GamePlayManager.player3Active)
                {
                    pressStartBy = PlayerIndex.Three;
                }

                else if (GamePlay.GamePlayManager.player4Active)
                {
                    pressStartBy = PlayerIndex.Four;
                }

                UpdatePlayToPausePara();
            }

            // Only the first active player found without a controller is used, checked from One to
            // Four.
            if (GamePlay.GamePlayManager.IsPlayerActive(PlayerIndex.One) && !MyGamePad.GamePadManager.testControllerConnection(PlayerIndex.One))
            {
                pressStartBy = PlayerIndex.One;
                UpdatePlayToPausePara();
            }
            else if (GamePlay.GamePlayManager.IsPlayerActive(PlayerIndex.Two) && !MyGamePad.GamePadManager.testControllerConnection(PlayerIndex.Two))
            {
                pressStartBy = PlayerIndex.Two;
                UpdatePlayToPausePara();
            }
            else if (GamePlay.GamePlayManager.IsPlayerActive(PlayerIndex.Three) && !MyGamePad.GamePadManager.testControllerConnection(PlayerIndex.Three))
            {
                pressStartBy = PlayerIndex.Three;
                UpdatePlayToPausePara();
            }
            else if (GamePlay.GamePlayManager.IsPlayerActive(PlayerIndex.Four) && !MyGamePad.GamePadManager.testControllerConnection(PlayerIndex.Four))
            {
                pressStartBy = PlayerIndex.Four;
                UpdatePlayToPausePara();
            }

            // The per-pad checks find the lowest-numbered pad that pressed Start. If none of the
            // four matches, return leaves play running.
            if (MyGamePad.GamePadManager.IsPressStart())
            {
                if (MyGamePad.GamePadManager.IsPressStart(PlayerIndex.One))
                {
                    pressStartBy = PlayerIndex.One;
                }
                else if (MyGamePad.GamePadManager.IsPressStart(PlayerIndex.Two))
                {
                    pressStartBy = PlayerIndex.Two;
                }

                else if (MyGamePad.GamePadManager.IsPressStart(PlayerIndex.Three))
                {
                    pressStartBy = PlayerIndex.Three;
                }

                else if (MyGamePad.GamePadManager.IsPressStart(PlayerIndex.Four))
                {
                    pressStartBy = PlayerIndex.Four;
                }
                else return;
                UpdatePlayToPausePara();
            }
        }

        /// <summary>
        /// Moves the pulse by one step and bounces it: with the step at 0.005, the scale climbs
        /// from 1.0 to the 1.15 clamp in about 30 frames, then falls back.
        /// </summary>
        private void UpdatePauseMenuScale()
        {
            pauseMenuScale += pauseMenuscaleAdd;
            if (pauseMenuScale > 1.15f)
            {
                pauseMenuScale = 1.15f;
                pauseMenuscaleAdd *= -1;
            }
            else if (pauseMenuScale < 1f)
            {
                pauseMenuScale = 1f;
                pauseMenuscaleAdd *= -1;
            }
        }



        /// <summary>
        /// Handles both the plain pause menu and the quit pop-up, which is drawn on top of it. It
        /// also runs the shared fade toward the chosen next state.
        /// </summary>
        private void UpdatePause(GameTime gameTime)
        {
            // If the entry flag is set while paused, the fade restarts from 0 and any pending exit
            // is cancelled.
            if (Game1.gameStateFirstTimeEnter)
            {
                alpha = 0;
                changeState = false;
                Game1.gameStateFirstTimeEnter = false;
            }
            // The pulse advances every frame here, whether or not an exit is pending.
            UpdatePauseMenuScale();

            if (!changeState)
            {
                if (gamePlayStage == GamePlayStage.showPopUp)
                {
                    UpdateShowPopUp(gameTime);
                }
                else
                {
                    UpdatePauseHandle(gameTime);
                }
                // changeState is checked again so that the frame on which an exit is chosen adds
                // no fade-in step.
                if (!changeState && alpha < 252)
                {
                    alpha += 3;
                }
            }
            else
            {
                // Fade-out: from 252, 84 frames reach 0. Then alpha is below 3, the next state is
                // stored and the entry flag tells the next state it was just entered.
                alpha -= 3;
                if (alpha < 3)
                {
                    Game1.gameCurState = nextState;
                    Game1.gameStateFirstTimeEnter = true;
                }
            }
        }

        /// <summary>
        /// The B button from any pad resumes. Navigation and selection only listen to pressStartBy.
        /// </summary>
        private void UpdatePauseHandle(GameTime gameTime)
        {
            if (MyGamePad.GamePadManager.IsPressB())
            {
                ScreenManager.audioManager.PlayMenuSound("B Button");
                gamePlayStage = GamePlayStage.returnToGame;
            }
            if (MyGamePad.GamePadManager.IsDPadPressUp(pressStartBy) || MyGamePad.GamePadManager.IsLeftStickUp(pressStartBy))
            {
                ScreenManager.audioManager.PlayMenuSound("up down corsor");
                pauseMenuScale = 1f;
                // Adding 3 modulo 4 moves one entry up with wraparound: 0 becomes 3, and 2 becomes
                // 1.
                pauseIndex = (short)((pauseIndex + 3) % 4);
            }
            if (MyGamePad.GamePadManager.IsDPadPressDown(pressStartBy) || MyGamePad.GamePadManager.IsLeftStickDown(pressStartBy))
            {
                ScreenManager.audioManager.PlayMenuSound("up down corsor");
                pauseMenuScale = 1f;
                // Moves one entry down with wraparound, so 3 becomes 0. Both directions reset the
                // scale, so the new highlight starts its pulse from rest.
                pauseIndex = (short)((pauseIndex + 1) % 4);
            }
            if (MyGamePad.GamePadManager.IsPressStart(pressStartBy) || MyGamePad.GamePadManager.IsPressA(pressStartBy))
            {
                ScreenManager.audioManager.PlayMenuSound("A Button");
                if (pauseIndex == 0)
                {
                    gamePlayStage = GamePlayStage.returnToGame;
                }
                else if (pauseIndex == 1)
                {
                    // Tells OptionScreen that it is opened from gameplay and by which pad, then
                    // fades out to state 7. Content is not unloaded on this path.
                    changeState = true;
                    OptionScreen.isFromMainMenu = false;
                    OptionScreen.playerIn = pressStartBy;
                    nextState = 7;
                }
                else if (pauseIndex == 2)
                {
                    // The controller picture grows from scale 0 in UpdateShowController.
                    popUpScale = 0f;
                    gamePlayStage = GamePlayStage.showController;
                }
                else if (pauseIndex == 3)
                {
                    // The quit pop-up opens with the cancel entry selected, so a quick A press
                    // does not quit.
                    popUpMenuIndex = 1;
                    popUpScale = 0f;
                    gamePlayStage = GamePlayStage.showPopUp;
                }
            }
        }

        /// <summary>
        /// Grows the pop-up by 0.05 per frame until it reaches at least 1, and reads input from any
        /// pad while it grows. Its entries are only drawn once the pop-up is full size.
        /// </summary>
        private void UpdateShowPopUp(GameTime gameTime)
        {
            if (popUpScale < 1) popUpScale += 0.05f;
            if (MyGamePad.GamePadManager.IsPressB())
            {
                gamePlayStage = GamePlayStage.hidePopUp;
            }
            if (MyGamePad.GamePadManager.IsDPadPressUp() || MyGamePad.GamePadManager.IsLeftStickUp())
            {
                pauseMenuScale = 1f;
                // With two entries, both up and down simply toggle between 0 and 1.
                popUpMenuIndex = (short)((popUpMenuIndex + 1) % 2);
            }
            if (MyGamePad.GamePadManager.IsDPadPressDown() || MyGamePad.GamePadManager.IsLeftStickDown())
            {
                pauseMenuScale = 1f;
                popUpMenuIndex = (short)((popUpMenuIndex + 1) % 2);
            }
            if (MyGamePad.GamePadManager.IsPressStart() || MyGamePad.GamePadManager.IsPressA())
            {
                if (popUpMenuIndex == 0)
                {
                    // Confirming quit stops the manager's thread and clears its start flag before
                    // unloading its content. It then fades out to state 4.
                    gamePlayMenager.CloseThread();
                    gamePlayMenager.isFlagStart = false;
                    changeState = true;
                    nextState = 4;
                    gamePlayMenager.UnloadContent();
                }
                else gamePlayStage = GamePlayStage.hidePopUp;
            }
        }

        /// <summary>
        /// Shrinks the pop-up until its scale is no longer positive, then returns to the plain
        /// pause menu.
        /// </summary>
        private void updateHidePopUp(GameTime gameTime)
        {
            if (popUpScale > 0) popUpScale -= 0.05f;
            else gamePlayStage = GamePlayStage.pause;
        }

        /// <summary>
        /// Grows the controller picture; B on any pad starts hiding it.
        /// </summary>
        private void UpdateShowController(GameTime gameTime)
        {
            if (popUpScale < 1) popUpScale += 0.05f;
            if (MyGamePad.GamePadManager.IsPressB())
            {
                gamePlayStage = GamePlayStage.hideController;
            }
        }

        /// <summary>
        /// Shrinks the controller picture to zero, then returns to the pause menu.
        /// </summary>
        private void UpdateHideController(GameTime gameTime)
        {
            if (popUpScale > 0) popUpScale -= 0.05f;
            else gamePlayStage = GamePlayStage.pause;
        }

        /// <summary>
        /// Uses the same fade-in and fade-out scheme as UpdatePause, but without the menu pulse.
        /// </summary>
        private void UpdateOver(GameTime gameTime)
        {
            if (!changeState)
            {
                UpdateOverHandle(gameTime);
                if (!changeState && alpha < 252)
                {
                    alpha += 3;
                }
            }
            else
            {
                alpha -= 3;
                if (alpha < 3)
                {
                    Game1.gameCurState = nextState;
                    Game1.gameStateFirstTimeEnter = true;
                }
            }
        }

        private void UpdateOverHandle(GameTime gameTime)
        {
            // Restarting switches straight back to play, skipping the transitional stages. It runs
            // one manager update on the same frame.
            if (MyGamePad.GamePadManager.IsPressA())
            {
                GamePlay.VibrationManager.StopAllVibration();
                ScreenManager.audioManager.PlayMenuSound("A Button");
                gamePlayMenager.RestartData();

                gamePlayStage = GamePlayStage.play;
                gamePlayMenager.Update(gameTime);
            }
            else if (MyGamePad.GamePadManager.IsPressB())
            {
                // Leaving the game-over screen unloads the level and fades out to state 3.
                GamePlay.VibrationManager.StopAllVibration();
                gamePlayMenager.isFlagStart = false;
                changeState = true;
                nextState = 3;
                gamePlayMenager.UnloadContent();
                ScreenManager.audioManager.PlayMenuSound("B Button");
            }
        }

        /// <summary>
        /// The pulse keeps running here so the high-score badge in DrawFinish can throb.
        /// </summary>
        private void UpdateFinish(GameTime gameTime)
        {
            UpdatePauseMenuScale();
            if (!changeState)
            {
                UpdateFinishHandle(gameTime);
                if (!changeState && alpha < 252)
                {
                    alpha += 3;
                }
            }
            else
            {
                alpha -= 3;
                if (alpha < 3)
                {
                    Game1.gameCurState = nextState;
                    Game1.gameStateFirstTimeEnter = true;
                }
            }
        }

        private void UpdateFinishHandle(GameTime gameTime)
        {
            if (MyGamePad.GamePadManager.IsPressA())
            {
                // The total score is saved before the level is unloaded and the fade to state 4
                // begins.
                GamePlay.HudGamePlay.SaveTotalScore();
                GamePlay.VibrationManager.StopAllVibration();
                ScreenManager.audioManager.PlayMenuSound("A Button");
                gamePlayMenager.isFlagStart = false;
                changeState = true;
                nextState = 4;
                gamePlayMenager.UnloadContent();
            }
        }
        /// <summary>
        /// Draws the current stage. Some stages move on here rather than in Update: the capture
        /// stages, and returnToGame inside DrawReturnToGame.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            if (gamePlayStage == GamePlayStage.play)
            {
                gamePlayMenager.Draw(gameTime);
            }
            else if (gamePlayStage == GamePlayStage.playToPause || gamePlayStage == GamePlayStage.playToFinish || gamePlayStage == GamePlayStage.playToOver)
            {
                // Draws the level one last time and copies the back buffer into res. The captured
                // image is then drawn back, so this frame still shows the level.
                gamePlayMenager.Draw(gameTime);
                game.GraphicsDevice.ResolveBackBuffer(res);
                bloomResult = res;
                SpriteBatch mySpriteBatch = ((Game1)game).spriteBatch;
                fernEngine.utils.SpriteBatchHelper.DrawNoEffectQuad(mySpriteBatch, bloomResult);
                // Resets the blur, so the next stage's blur grows from zero over the captured
                // still.
                blurSum = 0;
                if (gamePlayStage == GamePlayStage.playToPause) gamePlayStage = GamePlayStage.pause;
                else if (gamePlayStage == GamePlayStage.playToFinish)
                {
                    gamePlayStage = GamePlayStage.finish;
                }
                else if (gamePlayStage == GamePlayStage.playToOver)
                {
                    gamePlayStage = GamePlayStage.Over;
                }
            }
            else if (gamePlayStage == GamePlayStage.pause || gamePlayStage == GamePlayStage.showPopUp || gamePlayStage == GamePlayStage.hidePopUp || gamePlayStage == GamePlayStage.showController || gamePlayStage == GamePlayStage.hideController)
            {
                // The pop-up and controller stages reuse the pause view, so the menu stays visible
                // behind them.
                DrawPause(gameTime);
            }
            else if (gamePlayStage == GamePlayStage.returnToGame)
            {
                DrawReturnToGame(gameTime);
            }
            else if (gamePlayStage == GamePlayStage.Over)
            {
                DrawOver(gameTime);
            }
            else if (gamePlayStage == GamePlayStage.finish)
            {
                DrawFinish(gameTime);
            }
        }

        /// <summary>
        /// Blurs the captured frame in two passes: horizontal into rt, then vertical from rt into
        /// rt2. Each call first grows blurSum, taking about 19 frames to go from 0 to 1.52.
        /// </summary>
        private void DrawBlur(GameTime gameTime)
        {
            SpriteBatch mySpriteBatch = ((Game1)game).spriteBatch;
            if (blurSum < 1.5f) blurSum += 0.08f;
            game.GraphicsDevice.SetRenderTarget(0, rt);
            // The horizontal offset is blurSum over the image width. For example, with a
            // 1280-pixel-wide capture and blurSum at 1.5, it is about 0.0012.
            blom.SetBlurEffectParameters(blurSum / bloomResult.Width, 0);
            fernEngine.utils.SpriteBatchHelper.DrawQuad(mySpriteBatch, bloomResult, blom.gaussianBlurEffect);

            game.GraphicsDevice.SetRenderTarget(0, rt2);
            blom.SetBlurEffectParameters(0, blurSum / rt.Width);
            fernEngine.utils.SpriteBatchHelper.DrawQuad(mySpriteBatch, rt.GetTexture(), blom.gaussianBlurEffect);

            // Restores the back buffer as the render target, so rt2's texture can be read and
            // drawn to the screen.
            game.GraphicsDevice.SetRenderTarget(0, null);
        }
        private void DrawPause(GameTime gameTime)
        {
            SpriteBatch mySpriteBatch = ((Game1)game).spriteBatch;
            DrawBlur(gameTime);
            // While the blur is still growing, only the blurred image is shown. The grey backdrop
            // and the menu appear once blurSum reaches 1.5.
            if (blurSum < 1.5f)
            {
                fernEngine.utils.SpriteBatchHelper.DrawNoEffectQuad(mySpriteBatch, rt2.GetTexture());
            }
            else
            {
                // This fade-in step adds to the one in UpdatePause. Both move in steps of 3, so
                // alpha stays a multiple of 3.
                if (!changeState)
                {
                    if (alpha < 252)
                    {
                        alpha += 3;
                    }
                }
                // The shared color's alpha fades both the grey backdrop and every sprite drawn
                // below.
                ScreenManager.screenColor.A = alpha;
                fernEngine.utils.SpriteBatchHelper.DrawQuad(mySpriteBatch, rt2.GetTexture(), grey);
                mySpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // Each row is centered at x 640 by an origin of about half its source size, at y
                // 220, 330, 450 and 550 for entries 0 to 3. Only the selected row takes the
                // pulsing scale.
                ScreenManager.screenPos.X = 640f;
                ScreenManager.screenPos.Y = 220f;
                ScreenManager.screenRec.X = 1711;
                ScreenManager.screenRec.Y = 1794;
                ScreenManager.screenRec.Width = 257;
                ScreenManager.screenRec.Height = 78;
                ScreenManager.screenOrigin.X = 128f;
                ScreenManager.screenOrigin.Y = 39f;
                pauseMenuBufScale = 1.0f;
                if (pauseIndex == 0) pauseMenuBufScale = pauseMenuScale;
                mySpriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, pauseMenuBufScale, SpriteEffects.None, 1);

                ScreenManager.screenPos.Y = 330f;
                ScreenManager.screenRec.X = 859;
                ScreenManager.screenRec.Y = 1804;
                ScreenManager.screenRec.Width = 267;
                ScreenManager.screenRec.Height = 70;
                ScreenManager.screenOrigin.X = 133f;
                ScreenManager.screenOrigin.Y = 35f;
                pauseMenuBufScale = 1.0f;
                if (pauseIndex == 1) pauseMenuBufScale = pauseMenuScale;
                mySpriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, pauseMenuBufScale, SpriteEffects.None, 1);

                ScreenManager.screenPos.Y = 450f;
                ScreenManager.screenRec.X = 571;
                ScreenManager.screenRec.Y = 1800;
                ScreenManager.screenRec.Width = 288;
                ScreenManager.screenRec.Height = 74;
                ScreenManager.screenOrigin.X = 144f;
                ScreenManager.screenOrigin.Y = 37f;
                pauseMenuBufScale = 1.0f;
                if (pauseIndex == 2) pauseMenuBufScale = pauseMenuScale;
                mySpriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, pauseMenuBufScale, SpriteEffects.None, 1);

                ScreenManager.screenPos.Y = 550f;
                ScreenManager.screenRec.X = 1215;
                ScreenManager.screenRec.Y = 2081;
                ScreenManager.screenRec.Width = 149;
                ScreenManager.screenRec.Height = 75;
                ScreenManager.screenOrigin.X = 74f;
                ScreenManager.screenOrigin.Y = 37f;
                pauseMenuBufScale = 1.0f;
                if (pauseIndex == 3) pauseMenuBufScale = pauseMenuScale;
                mySpriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, pauseMenuBufScale, SpriteEffects.None, 1);

                // The pop-up box is scaled by popUpScale around its origin, so it grows and
                // shrinks in place over the menu.
                if (gamePlayStage == GamePlayStage.showPopUp || gamePlayStage == GamePlayStage.hidePopUp)
                {
                    ScreenManager.screenPos.X = 640f;
                    ScreenManager.screenPos.Y = 360f;
                    ScreenManager.screenRec.X = 0;
                    ScreenManager.screenRec.Y = 0;
                    ScreenManager.screenRec.Width = textPopUp.Width;
                    ScreenManager.screenRec.Height = textPopUp.Height;
                    ScreenManager.screenOrigin.X = 234f;
                    ScreenManager.screenOrigin.Y = 180f;
                    mySpriteBatch.Draw(textPopUp, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, popUpScale, SpriteEffects.None, 1);
                    // The yes and no entries are drawn only once the box is full size. Both get an
                    // extra 0.2 of scale, and the selected one also pulses.
                    if (popUpScale >= 1f)
                    {
                        ScreenManager.screenPos.X = 640f;
                        ScreenManager.screenPos.Y = 300f;
                        ScreenManager.screenRec.X = 947;
                        ScreenManager.screenRec.Y = 2074;
                        ScreenManager.screenRec.Width = 103;
                        ScreenManager.screenRec.Height = 80;
                        ScreenManager.screenOrigin.X = 51f;
                        ScreenManager.screenOrigin.Y = 40f;
                        if (popUpMenuIndex == 0) pauseMenuBufScale = pauseMenuScale;
                        else pauseMenuBufScale = 1f;
                        mySpriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, pauseMenuBufScale + 0.2f, SpriteEffects.None, 1);

                        ScreenManager.screenPos.X = 640f;
                        ScreenManager.screenPos.Y = 420f;
                        ScreenManager.screenRec.X = 1736;
                        ScreenManager.screenRec.Y = 109;
                        ScreenManager.screenRec.Width = 225;
                        ScreenManager.screenRec.Height = 66;
                        ScreenManager.screenOrigin.X = 112f;
                        ScreenManager.screenOrigin.Y = 33f;
                        if (popUpMenuIndex == 1) pauseMenuBufScale = pauseMenuScale;
                        else pauseMenuBufScale = 1f;
                        mySpriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, pauseMenuBufScale + 0.2f, SpriteEffects.None, 1);
                    }
                }
                else if (gamePlayStage == GamePlayStage.showController || gamePlayStage == GamePlayStage.hideController)
                {
                    ScreenManager.screenPos.X = 640f;
                    ScreenManager.screenPos.Y = 360f;
                    ScreenManager.screenRec.X = 0;
                    ScreenManager.screenRec.Y = 0;
                    ScreenManager.screenRec.Width = textController.Width;
                    ScreenManager.screenRec.Height = textController.Height;
                    // An origin equal to the drawing position makes the controller picture grow
                    // from the center of the screen.
                    ScreenManager.screenOrigin.X = 640f;
                    ScreenManager.screenOrigin.Y = 360f;
                    mySpriteBatch.Draw(textController, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, popUpScale, SpriteEffects.None, 1);
                }
                mySpriteBatch.End();


            }
        }

        /// <summary>
        /// Reverses the pause blur by 0.08 per frame over the captured frame. Once blurSum is no
        /// longer positive, play resumes.
        /// </summary>
        private void DrawReturnToGame(GameTime gameTime)
        {
            SpriteBatch mySpriteBatch = ((Game1)game).spriteBatch;
            if (blurSum > 0)
            {
                blurSum -= 0.08f;
            }
            else
            {
                // Mutes or unmutes the music from the saved sound setting before resuming it, so a
                // change made in the options screen takes effect here.
                if (StorageManager.myConfig.SoundEnable == true)
                {
                    MediaPlayer.IsMuted = false;
                }
                else
                {
                    MediaPlayer.IsMuted = true;
                }
                MediaPlayer.Resume();
                gamePlayStage = GamePlayStage.play;
            }
            // The same two blur passes as DrawBlur, run with the shrinking blurSum, so the still
            // image sharpens on its way back to play.
            game.GraphicsDevice.SetRenderTarget(0, rt);
            blom.SetBlurEffectParameters(blurSum / bloomResult.Width, 0);
            fernEngine.utils.SpriteBatchHelper.DrawQuad(mySpriteBatch, bloomResult, blom.gaussianBlurEffect);

            game.GraphicsDevice.SetRenderTarget(0, rt2);
            blom.SetBlurEffectParameters(0, blurSum / rt.Width);
            fernEngine.utils.SpriteBatchHelper.DrawQuad(mySpriteBatch, rt.GetTexture(), blom.gaussianBlurEffect);

            game.GraphicsDevice.SetRenderTarget(0, null);

            fernEngine.utils.SpriteBatchHelper.DrawNoEffectQuad(mySpriteBatch, rt2.GetTexture());
        }

        /// <summary>
        /// Blurs the captured frame, then shows the game-over image over the grey backdrop.
        /// </summary>
        private void DrawOver(GameTime gameTime)
        {
            SpriteBatch mySpriteBatch = ((Game1)game).spriteBatch;
            DrawBlur(gameTime);
            if (blurSum < 1.5f)
            {
                fernEngine.utils.SpriteBatchHelper.DrawNoEffectQuad(mySpriteBatch, rt2.GetTexture());
                // alpha is held at 0 while blurring, so the fade-in in UpdateOver only becomes
                // visible after the blur completes.
                alpha = 0;
            }
            else
            {
                ScreenManager.screenColor.A = alpha;
                fernEngine.utils.SpriteBatchHelper.DrawQuad(mySpriteBatch, rt2.GetTexture(), grey);
                mySpriteBatch.Begin();

                // The 698 by 444 image is placed at 640, 360 with origin values 349 and 222, half
                // its width and height.
                ScreenManager.DrawCommonSprite(mySpriteBatch, txtGameOver, 640f, 360f, 0, 0, 698, 444, 349, 222, 1, 0);

                mySpriteBatch.End();
            }
        }

        /// <summary>
        /// Works like DrawOver, with the stage-complete image and an optional high-score badge.
        /// </summary>
        private void DrawFinish(GameTime gameTime)
        {
            SpriteBatch mySpriteBatch = ((Game1)game).spriteBatch;
            DrawBlur(gameTime);
            if (blurSum < 1.5f)
            {
                fernEngine.utils.SpriteBatchHelper.DrawNoEffectQuad(mySpriteBatch, rt2.GetTexture());
                alpha = 0;
            }
            else
            {
                ScreenManager.screenColor.A = alpha;
                fernEngine.utils.SpriteBatchHelper.DrawQuad(mySpriteBatch, rt2.GetTexture(), grey);
                mySpriteBatch.Begin();

                ScreenManager.DrawCommonSprite(mySpriteBatch, txtGameComplete, 640f, 360f, 0, 0, 698, 444, 349, 222, 1, 0);

                // The badge takes pauseMenuScale, which UpdateFinish keeps pulsing.
                if (GamePlay.HudGamePlay.IsNewHiScore())
                {
                    ScreenManager.DrawCommonSprite(mySpriteBatch, textMenu, 640f, 360f, 567, 2923, 281, 87, 140, 43, pauseMenuScale, 0);
                }

                mySpriteBatch.End();
            }
        }


    }
}
