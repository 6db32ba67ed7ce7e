/*
 * Runs the level-select menu, which fades in, lets the player move a highlight over four level
 * panels with the left stick or d-pad, and fades out to another game state on B, or on A or Start
 * for an unlocked level. Update must run each frame before Draw. It resets itself when
 * Game1.gameStateFirstTimeEnter is raised, and it hands control on by writing Game1.gameCurState
 * and raising that flag again. Draw shows the chosen panel in full colour, greys the others
 * through a shader, and shows each level's saved high score.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using House_of_Spice.MyGamePad;
using House_of_Spice.GamePlay;
using House_of_Spice.Storage;

namespace House_of_Spice.Screen
{
    public class LevelSelectScreen
    {
        Game game;
        Texture2D backGround;
        Texture2D textMenu;
        /// <summary>
        /// Fade level written into ScreenManager.screenColor.A; it moves in steps of 3 between 0
        /// and 252, so it stays a multiple of 3 and the fade-out test alpha &lt; 3 is met exactly
        /// at 0.
        /// </summary>
        byte alpha;
        /// <summary>
        /// Selected panel, 0 to 3; it also becomes GamePlayManager.LevelID on confirm.
        /// </summary>
        Int16 curIndex;
        /// <summary>
        /// Target state after the fade-out: 3 for the main menu or 5 for player select, as numbered
        /// in Game1.GameState.
        /// </summary>
        Int16 nextSate;
        Effect greyEffect;
        LevelSelectStage stage;

        float scale = 0f;
        float scaleAdd = 0f;
        /// <summary>
        /// Source rectangles inside the background texture, drawn again at their own coordinates so
        /// each panel lands over its own spot; they touch end to end (102+269 = 371, 371+269 = 640,
        /// 640+270 = 910).
        /// </summary>
        Rectangle[] menuLogRec;

        //score
        NumberManager numberManager;
        Vector2 numPos;
        Song mySong;

        public LevelSelectScreen(Microsoft.Xna.Framework.Game game)
        {
            this.game = game;
            backGround = game.Content.Load<Texture2D>(@"HUD\Menu_Stage_Select");
            textMenu = game.Content.Load<Texture2D>(@"HUD\text_menu icon"); 
            greyEffect = game.Content.Load<Effect>(@"Effect\Grey");
            curIndex = 0;
            alpha = 0;
            scaleAdd = 0.003f;
            menuLogRec = new Rectangle[4];
            menuLogRec[0] = new Rectangle(102, 89, 269, 552);
            menuLogRec[1] = new Rectangle(371, 89, 269, 552);
            menuLogRec[2] = new Rectangle(640, 89, 270, 552);
            menuLogRec[3] = new Rectangle(910, 89, 269, 552);
            mySong = game.Content.Load<Song>("Song\\Menu");

            //numberManager
            numberManager = new GamePlay.NumberManager(game.Content, ((Game1)game).spriteBatch);
            numPos = Vector2.Zero;
        }

        /// <summary>
        /// Adds scaleAdd and flips its sign at either bound, so scale bounces between 1 and 1.15;
        /// at 0.003 per call one sweep takes 50 calls.
        /// </summary>
        private void UpdateScale()
        {
            scale += scaleAdd;
            if (scale > 1.15f)
            {
                scale = 1.15f;
                scaleAdd *= -1;
            }
            if (scale < 1f)
            {
                scale = 1f;
                scaleAdd *= -1;
            }
        }



        public void Update(GameTime gameTime)
        {
            // The first Update after a screen switch restarts the fade from 0 and clears the flag
            // so this block runs once. It starts the looping menu song at half volume only when
            // the saved config enables sound.
            if (Game1.gameStateFirstTimeEnter)
            {
                alpha = 0;
                Game1.gameStateFirstTimeEnter = false;
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Volume = 0.5f;
                if(StorageManager.myConfig.SoundEnable) MediaPlayer.Play(mySong);
                stage = LevelSelectStage.norMal;
            }

            if (stage == LevelSelectStage.norMal)
            {
                //fade in first
                UpdateHandler(gameTime);
            }
            else if (stage == LevelSelectStage.changeStage)
            {
                // Fade out by 3 per frame; from the full 252 that takes 84 frames before the state
                // changes and the raised flag tells the next screen to reset.
                alpha -= 3;
                if (alpha < 3)
                {
                    Game1.gameCurState = nextSate;
                    Game1.gameStateFirstTimeEnter = true;
                }
            }
        }

        private void UpdateHandler(GameTime gameTime)
        {
            // Fade in: 0 climbs by 3 to 252 in 84 frames and stops there, because 252 fails the
            // test.
            if (alpha < 252)
            {
                alpha += 3;
            }

            //change level logo
            if (GamePadManager.IsLeftStickLeft() || GamePadManager.IsDPadPressLeft())
            {
                ScreenManager.audioManager.PlayMenuSound("up down corsor");
                // Adding 3 modulo 4 steps left with wrap-around, e.g. 0 gives 3 and 2 gives 1.
                curIndex = (Int16)((curIndex + 3) % 4);
            }
            if (GamePadManager.IsLeftStickRight() || GamePadManager.IsDPadPressRight())
            {
                ScreenManager.audioManager.PlayMenuSound("up down corsor");
                curIndex = (Int16)((curIndex + 1) % 4);
            }

            //back to mainmeu
            if (GamePadManager.IsPressB())
            {
                ScreenManager.audioManager.PlayMenuSound("B Button");
                // Once stage is changeStage this handler is no longer called, so no input is read
                // during the fade.
                stage = LevelSelectStage.changeStage;
                nextSate = 3;
                MediaPlayer.Stop();
            }
            //go next screen
            if (GamePadManager.IsPressA() || GamePadManager.IsPressStart())
            {
                // In trial mode panels 2 and 3 are locked; A only plays the lock sound and the
                // screen stays.
                if (curIndex > 1 && Guide.IsTrialMode)
                {
                    ScreenManager.audioManager.PlayMenuSound("Lock");
                }
                else
                {
                    ScreenManager.audioManager.PlayMenuSound("A Button");
                    GamePlayManager.LevelID = curIndex;
                    nextSate = 5;
                    MediaPlayer.Stop();
                    stage = LevelSelectStage.changeStage;
                }
            }
        }



        public void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ((Game1)game).spriteBatch;
            // Setting the shared colour's alpha makes every draw below use the current fade level.
            ScreenManager.screenColor.A = alpha;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(backGround, Vector2.Zero, ScreenManager.screenColor);
            spriteBatch.End();

            for (int i = 0; i < menuLogRec.Length; i++)
            {
                //draw other with grey effect
                if (i == curIndex)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    ScreenManager.screenPos.X = menuLogRec[i].X;
                    ScreenManager.screenPos.Y = menuLogRec[i].Y;
                    ScreenManager.screenOrigin.X = 0;
                    ScreenManager.screenOrigin.Y = 0;
                    spriteBatch.Draw(backGround, ScreenManager.screenPos, menuLogRec[i], ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 1f, SpriteEffects.None, 1);
                    spriteBatch.End();
                }
                else
                {
                    // The grey shader takes the fade as a value from 0 to 1, e.g. 252 / 255f ≈
                    // 0.988; SaveState has the sprite batch restore the device state it changed
                    // when End is called.
                    greyEffect.Begin();
                    greyEffect.Parameters["alpha"].SetValue(alpha / 255f);
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                    foreach (EffectPass pass in greyEffect.CurrentTechnique.Passes)
                    {
                        // Begin the effect pass.
                        pass.Begin();

                        ScreenManager.screenPos.X = menuLogRec[i].X;
                        ScreenManager.screenPos.Y = menuLogRec[i].Y;
                        ScreenManager.screenOrigin.X = 0;
                        ScreenManager.screenOrigin.Y = 0;
                        spriteBatch.Draw(backGround, ScreenManager.screenPos, menuLogRec[i], ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 1f, SpriteEffects.None, 1);
                        pass.End();
                    }
                    spriteBatch.End();
                    greyEffect.End();
                }

                // Draw Some Text
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // Panels 2 and 3 get an overlay sprite in trial mode, matching the lock check in
                // UpdateHandler; panel 0 gets another sprite at a fixed screen spot.
                if (i > 1 && Guide.IsTrialMode)
                {
                    ScreenManager.DrawCommonSprite(spriteBatch, textMenu, menuLogRec[i].X + 130, menuLogRec[i].Y + 280, 1440, 1966, 218, 298, 109, 149, 0.7f, 0);
                }
                if (i == 0)
                {
                    ScreenManager.DrawCommonSprite(spriteBatch, textMenu, 210, 550, 1741, 2898, 202, 130, 101, 65, 0.8f, 0);
                }

                // The score is placed at an offset of (240, 520) from the panel corner, e.g. panel
                // 1 gives (611, 609).
                numPos.X = menuLogRec[i].X + 240;
                numPos.Y = menuLogRec[i].Y + 520;
                numberManager.DrawGameScore(ref numPos, 6, 0.75f, GetHiscoreByLevel(i), Color.White);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Maps panel index 0 to 3 onto the four saved high-score fields; any other index gives 0.
        /// </summary>
        public int GetHiscoreByLevel(int levelID)
        {
            if (levelID == 0) { return StorageManager.myHiscore.level1; }
            else if (levelID == 1) { return StorageManager.myHiscore.level2; }
            else if (levelID == 2) { return StorageManager.myHiscore.level3; }
            else if (levelID == 3) { return StorageManager.myHiscore.level4; }
            else return 0;
        }
    }
}
