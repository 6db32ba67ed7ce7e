/*
 * Runs the join screen shown before a level starts. A pad presses A to join, up to two at a time,
 * and each joined pad takes the left or right slot in GamePlayManager. B from a joined pad removes
 * it, while B from a pad that has not joined goes back to level select. Start from a joined pad
 * launches a worker thread that prepares the level data; when the thread changes stage, Update
 * fades out and sets Game1.gameCurState to the game-play state. State is reset whenever
 * Game1.gameStateFirstTimeEnter is raised.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using House_of_Spice.GamePlay;
using House_of_Spice.MyGamePad;


namespace House_of_Spice.Screen
{
    public class PlayerSelectScreen
    {
        Game game;
        Texture2D backGround;
        Texture2D textMenu;
        PlayerSelectStage stage;
        byte alpha;
        float rot;
        /// <summary>
        /// True from the moment loading starts; it stops input handling, spins the loading icon and
        /// hides the start prompt.
        /// </summary>
        bool isLoading;
        /// <summary>
        /// Scratch count written by CountActive and rebuilt in Draw from the two slot flags.
        /// </summary>
        Int16 activeCount = 0;

        /// <summary>
        /// Target state after the fade: 4 (level select) or 6 (game play), as numbered in
        /// Game1.GameState.
        /// </summary>
        Int16 nextSate;
        /// <summary>
        /// Pulse size for the prompts, kept between 0.8 and 0.85.
        /// </summary>
        float scale;
        float scaleAdd;
        /// <summary>
        /// Worker that loads the level data while the main loop keeps drawing the spinner.
        /// </summary>
        Thread loadingThread;

        public PlayerSelectScreen(Microsoft.Xna.Framework.Game game)
        {
            this.game = game;
            backGround = game.Content.Load<Texture2D>(@"HUD\menu_joy_4_player");
            textMenu = game.Content.Load<Texture2D>(@"HUD\text_menu icon");
            scaleAdd = 0.002f;
            alpha = 0;
            rot = 0;
            isLoading = false;
            scale = 0.8f;
            activeCount = 0;
            stage = PlayerSelectStage.norMal;
            // Both slot flags start cleared, so no pad icon is drawn until a pad joins.
            GamePlayManager.isSetLeftPlayer = false;
            GamePlayManager.isSetRightPlayer = false;
        }

        /// <summary>
        /// Moves scale by 0.002 per call and flips direction at 0.8 and 0.85, so one sweep takes 25
        /// calls.
        /// </summary>
        private void UpdateScale(GameTime gameTime)
        {
            scale += scaleAdd;
            if (scale > 0.85f)
            {
                scale = 0.85f;
                scaleAdd *= -1;
            }
            if (scale < 0.8f)
            {
                scale = 0.8f;
                scaleAdd *= -1;
            }
        }

        public void Update(GameTime gameTime)
        {
            //for animation effect
            UpdateScale(gameTime);

            // On entry all four players are marked inactive and both slots freed, so each visit
            // starts with nobody joined.
            if (Game1.gameStateFirstTimeEnter)
            {
                isLoading = false;
                alpha = 0;
                rot = 0;
                GamePlayManager.player1Active = false;
                GamePlayManager.player2Active = false;
                GamePlayManager.player3Active = false;
                GamePlayManager.player4Active = false;
                GamePlayManager.isSetLeftPlayer = false;
                GamePlayManager.isSetRightPlayer = false;

                Game1.gameStateFirstTimeEnter = false;
                stage = PlayerSelectStage.norMal;
            }

            if (isLoading)
            {
                // The spinner turns 0.07 radians per frame while loading, about 90 frames per full
                // turn.
                rot += 0.07f;
            }

            // fade in
            if (stage == PlayerSelectStage.norMal && !isLoading)
            {
                //fade in first
                UpdateNormalStageHandler(gameTime);
            }
            //fade out
            else if (stage == PlayerSelectStage.changeStage)
            {
                // Fade out by 3 per frame; alpha stays a multiple of 3, so it reaches exactly 0
                // and the switch happens then.
                alpha -= 3;
                if (alpha < 3)
                {
                    Game1.gameCurState = nextSate;
                    Game1.gameStateFirstTimeEnter = true;
                }
            }
        }

        private void UpdateNormalStageHandler(GameTime gameTime)
        {
            if (alpha < 252)
            {
                // Fades in by 3 per frame up to 252; the fade stops where it is once loading
                // begins, since this handler is then skipped.
                alpha += 3;
            }

            // The parameterless checks only gate the work; each pad is then checked in order One
            // to Four, so several pads can act in the same frame.
            if (GamePadManager.IsPressB())
            {
                DisJoin(PlayerIndex.One);
                DisJoin(PlayerIndex.Two);
                DisJoin(PlayerIndex.Three);
                DisJoin(PlayerIndex.Four);
            }
            if (GamePadManager.IsPressA() || GamePadManager.IsPressStart())
            {
                JoinIN(PlayerIndex.One);
                JoinIN(PlayerIndex.Two);
                JoinIN(PlayerIndex.Three);
                JoinIN(PlayerIndex.Four);
            }
        }

        /// <summary>
        /// A B press from a joined pad removes it and frees its slot; from a pad that has not
        /// joined it starts the fade back to level select. If a joined and an unjoined pad press B
        /// in the same frame, both happen.
        /// </summary>
        private void DisJoin(PlayerIndex playerIndex)
        {
            if (GamePadManager.IsPressB(playerIndex))
            {
                if (GamePlayManager.IsPlayerActive(playerIndex) && !isLoading)
                {
                    GamePlayManager.SetPlayerActive(playerIndex, false);
                    UnsetLeftRightPlayer(playerIndex);
                }
                else
                {
                    stage = PlayerSelectStage.changeStage;
                    nextSate = 4;
                }
            }
        }

        /// <summary>
        /// Counts the four active flags, stores the result in activeCount and returns it, from 0 to
        /// 4.
        /// </summary>
        private int CountActive()
        {
            activeCount = 0;
            if (GamePlayManager.player1Active) activeCount++;
            if (GamePlayManager.player2Active) activeCount++;
            if (GamePlayManager.player3Active) activeCount++;
            if (GamePlayManager.player4Active) activeCount++;
            return activeCount;
        }

        /// <summary>
        /// Start begins loading only when this pad has joined and nothing is loading yet, so once
        /// one joined pad starts loading, a Start from the other joined pad in the same frame does
        /// nothing. A joins the pad unless two players are already active; the slot is assigned
        /// before the pad is marked active.
        /// </summary>
        private void JoinIN(PlayerIndex playerIndex)
        {
            if (GamePadManager.IsPressStart(playerIndex))
            {
                if (GamePlayManager.IsPlayerActive(playerIndex) && !isLoading)
                {
                    LoadingData();
                }
            }
            if (GamePadManager.IsPressA(playerIndex))
            {
                if (CountActive() > 1)
                {
                    return;
                }
                //left or right
                setLeftRightPlayer(playerIndex);
                //pop player active
                GamePlayManager.SetPlayerActive(playerIndex, true);
            }
        }

        /// <summary>
        /// Frees whichever slot holds this pad by clearing its flag; leftPlayer or rightPlayer
        /// keeps the old value, which is not read while the flag is false. A pad that holds no slot
        /// changes nothing.
        /// </summary>
        private void UnsetLeftRightPlayer(PlayerIndex playerIndex)
        {
            if (GamePlayManager.leftPlayer == playerIndex)
            {
                GamePlayManager.isSetLeftPlayer = false;
            }
            else if (GamePlayManager.rightPlayer == playerIndex)
            {
                GamePlayManager.isSetRightPlayer = false;
            }
        }

        /// <summary>
        /// Returns early when the pad already holds a slot; otherwise it takes the left slot if
        /// free, then the right. Example: Three joins and takes left, One takes right, Three
        /// leaves, then Two joins and takes left.
        /// </summary>
        private void setLeftRightPlayer(PlayerIndex playerIndex)
        {
            if (GamePlayManager.isSetLeftPlayer && GamePlayManager.leftPlayer == playerIndex) return;
            if (GamePlayManager.isSetRightPlayer && GamePlayManager.rightPlayer == playerIndex) return;
            //setting
            if (!GamePlayManager.isSetLeftPlayer)
            {
                GamePlayManager.leftPlayer = playerIndex;
                GamePlayManager.isSetLeftPlayer = true;
            }
            else if (!GamePlayManager.isSetRightPlayer)
            {
                GamePlayManager.rightPlayer = playerIndex;
                GamePlayManager.isSetRightPlayer = true;
            }
        }

        /// <summary>
        /// Runs on the worker thread: it pins the thread to processor 3, builds the level data
        /// through the game-play screen's manager, then sets changeStage so the main thread's
        /// Update starts the fade-out. The memory barrier keeps the level-data writes from becoming
        /// visible after the stage change.
        /// </summary>
        private void LoadingDataDelegate()
        {
            Thread.CurrentThread.SetProcessorAffinity(new[] {3});
            ((Game1)game).screenManager.gamePlayScreen.gamePlayMenager.initLevelData();
            Thread.MemoryBarrier();
            stage = PlayerSelectStage.changeStage;
            loadingThread.Abort();
        }

        /// <summary>
        /// isLoading is set before the thread starts, so the next Update already skips input.
        /// nextSate and the game-play stage are set on the main thread in this same call, so they
        /// are in place before any Update can see the worker's stage change.
        /// </summary>
        private void LoadingData()
        {
            isLoading = true;
            loadingThread = new Thread(LoadingDataDelegate);
            loadingThread.Start();
            nextSate = 6;
            GamePlayScreen.gamePlayStage = GamePlayStage.play;
           
        }

        /// <summary>
        /// Writes the pad's icon rectangle into the shared ScreenManager.screenRec for the caller's
        /// next Draw call; any other index leaves screenRec unchanged.
        /// </summary>
        private void getPlayerRec(PlayerIndex playerIndex)
        {
            if (playerIndex == PlayerIndex.One)
            {
                ScreenManager.screenRec.X = 106;
                ScreenManager.screenRec.Y = 1533;
                ScreenManager.screenRec.Width = 60;
                ScreenManager.screenRec.Height = 58;
            }
            else if (playerIndex == PlayerIndex.Two)
            {
                ScreenManager.screenRec.X = 388;
                ScreenManager.screenRec.Y = 1530;
                ScreenManager.screenRec.Width = 64;
                ScreenManager.screenRec.Height = 63;
            }
            else if (playerIndex == PlayerIndex.Three)
            {
                ScreenManager.screenRec.X = 687;
                ScreenManager.screenRec.Y = 1531;
                ScreenManager.screenRec.Width = 65;
                ScreenManager.screenRec.Height = 64;
            }
            else if (playerIndex == PlayerIndex.Four)
            {
                ScreenManager.screenRec.X = 966;
                ScreenManager.screenRec.Y = 1532;
                ScreenManager.screenRec.Width = 63;
                ScreenManager.screenRec.Height = 61;
            }
        }


        /// <summary>
        /// Draws everything in one sprite batch using the shared ScreenManager scratch values, so
        /// each sprite sets its position, source and origin before its Draw call.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ((Game1)game).spriteBatch;

            // Every sprite below uses the shared colour, so they all fade with alpha.
            ScreenManager.screenColor.A = alpha;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            //draw background
            ScreenManager.screenPos.X = 0;
            ScreenManager.screenPos.Y = 0;
            spriteBatch.Draw(backGround, ScreenManager.screenPos, ScreenManager.screenColor);
            //reset sacale param
            ScreenManager.screenOrigin.X = 0;
            ScreenManager.screenOrigin.Y = 0;


            #region draw player
            // activeCount is rebuilt from the slot flags to decide whether to show the start
            // prompt.
            activeCount = 0;
            // A filled left slot shows the pad's icon at 1.2 scale plus two sprites, the second
            // one pulsing; an empty slot shows two other sprites at fixed spots.
            if (GamePlayManager.isSetLeftPlayer)
            {
                activeCount++;
                ScreenManager.screenPos.X = 470;
                ScreenManager.screenPos.Y = 245;
                getPlayerRec(GamePlayManager.leftPlayer);
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 1.2f, SpriteEffects.None, 1);
                //joined
                ScreenManager.screenPos.X = 403;
                ScreenManager.screenPos.Y = 345;
                ScreenManager.screenRec.X = 1738;
                ScreenManager.screenRec.Y = 106;
                ScreenManager.screenRec.Width = 222;
                ScreenManager.screenRec.Height = 68;
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 0.6f, SpriteEffects.None, 1);
                //press X
                ScreenManager.screenPos.X = 564;
                ScreenManager.screenPos.Y = 370;
                ScreenManager.screenRec.X = 969;
                ScreenManager.screenRec.Y = 1244;
                ScreenManager.screenRec.Width = 64;
                ScreenManager.screenRec.Height = 63;
                // Origin 32,32 centres the 64-pixel sprite on its position so the pulse grows from
                // its middle; it goes back to 0,0 afterwards, otherwise the next sprite would be
                // shifted.
                ScreenManager.screenOrigin.X = 32;
                ScreenManager.screenOrigin.Y = 32;
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, scale, SpriteEffects.None, 1);
                //reset sacale param
                ScreenManager.screenOrigin.X = 0;
                ScreenManager.screenOrigin.Y = 0;
            }
            else
            {
                //joined
                ScreenManager.screenPos.X = 450;
                ScreenManager.screenPos.Y = 255;
                ScreenManager.screenRec.X = 1493;
                ScreenManager.screenRec.Y = 114;
                ScreenManager.screenRec.Width = 137;
                ScreenManager.screenRec.Height = 82;
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 0.8f, SpriteEffects.None, 1);
                //press X
                ScreenManager.screenPos.X = 509;
                ScreenManager.screenPos.Y = 340;
                ScreenManager.screenRec.X = 691;
                ScreenManager.screenRec.Y = 1244;
                ScreenManager.screenRec.Width = 64;
                ScreenManager.screenRec.Height = 64;
                ScreenManager.screenOrigin.X = 32;
                ScreenManager.screenOrigin.Y = 32;
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, scale, SpriteEffects.None, 1);
                //reset sacale param
                ScreenManager.screenOrigin.X = 0;
                ScreenManager.screenOrigin.Y = 0;
            }

            // The right slot repeats the left slot's drawing with its own x positions.
            if (GamePlayManager.isSetRightPlayer)
            {
                activeCount++;
                ScreenManager.screenPos.X = 725;
                ScreenManager.screenPos.Y = 245;
                getPlayerRec(GamePlayManager.rightPlayer);
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 1.2f, SpriteEffects.None, 1);
                //joined
                ScreenManager.screenPos.X = 671;
                ScreenManager.screenPos.Y = 345;
                ScreenManager.screenRec.X = 1738;
                ScreenManager.screenRec.Y = 106;
                ScreenManager.screenRec.Width = 222;
                ScreenManager.screenRec.Height = 68;
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 0.6f, SpriteEffects.None, 1);
                //press X
                ScreenManager.screenPos.X = 832;
                ScreenManager.screenPos.Y = 370;
                ScreenManager.screenRec.X = 969;
                ScreenManager.screenRec.Y = 1244;
                ScreenManager.screenRec.Width = 64;
                ScreenManager.screenRec.Height = 63;
                ScreenManager.screenOrigin.X = 32;
                ScreenManager.screenOrigin.Y = 32;
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, scale, SpriteEffects.None, 1);
                //reset sacale param
                ScreenManager.screenOrigin.X = 0;
                ScreenManager.screenOrigin.Y = 0;
            }
            else
            {
                //joined
                ScreenManager.screenPos.X = 718;
                ScreenManager.screenPos.Y = 255;
                ScreenManager.screenRec.X = 1493;
                ScreenManager.screenRec.Y = 114;
                ScreenManager.screenRec.Width = 137;
                ScreenManager.screenRec.Height = 82;
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 0.8f, SpriteEffects.None, 1);
                //press X
                ScreenManager.screenPos.X = 777;
                ScreenManager.screenPos.Y = 340;
                ScreenManager.screenRec.X = 691;
                ScreenManager.screenRec.Y = 1244;
                ScreenManager.screenRec.Width = 64;
                ScreenManager.screenRec.Height = 64;
                ScreenManager.screenOrigin.X = 32;
                ScreenManager.screenOrigin.Y = 32;
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, scale, SpriteEffects.None, 1);
                //reset sacale param
                ScreenManager.screenOrigin.X = 0;
                ScreenManager.screenOrigin.Y = 0;
            }
            #endregion
            // The start prompt appears once at least one slot is filled and hides while loading;
            // origin 145,37 is half its 290x74 source, so it pulses about its centre.
            if (activeCount > 0 && !isLoading)
            {
                ScreenManager.screenPos.X = 1070;
                ScreenManager.screenPos.Y = 590;
                ScreenManager.screenRec.X = 4;
                ScreenManager.screenRec.Y = 118;
                ScreenManager.screenRec.Width = 290;
                ScreenManager.screenRec.Height = 74;
                ScreenManager.screenOrigin.X = 145;
                ScreenManager.screenOrigin.Y = 37;
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, scale, SpriteEffects.None, 1);
            }

            // The spinner is drawn at half size, turned by rot about the centre of its 253x254
            // source.
            if (isLoading)
            {
                ScreenManager.screenPos.X = 1100;
                ScreenManager.screenPos.Y = 590;
                ScreenManager.screenRec.X = 1717;
                ScreenManager.screenRec.Y = 586;
                ScreenManager.screenRec.Width = 253;
                ScreenManager.screenRec.Height = 254;
                ScreenManager.screenOrigin.X = 127;
                ScreenManager.screenOrigin.Y = 127;


                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, rot, ScreenManager.screenOrigin, 0.5f, SpriteEffects.None, 1);
            }
            spriteBatch.End();
        }
    }
}
