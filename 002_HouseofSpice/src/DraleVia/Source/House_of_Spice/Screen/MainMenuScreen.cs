/*
 * Runs the main menu: a background and four pulsing entries (new game, option, credits, exit),
 * navigated with the D-pad or left stick and confirmed with Start or A. Update is driven by stage.
 * norMal fades the screen in and handles input, showPopUp and hidePopUp grow and shrink the exit
 * confirmation, and changeStage fades out before writing nextSate into Game1.gameCurState. The
 * alpha value shared by Update and Draw sets the opacity of everything drawn with
 * ScreenManager.screenColor. Pressing Y while storage is unavailable starts a background load of
 * hi-score data through StorageManager.
 */
using House_of_Spice.MyGamePad;
using House_of_Spice.GamePlay.Data;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using House_of_Spice.Storage;
using System.Threading;
namespace House_of_Spice.Screen
{
    public class MainMenuScreen
    {
        Game game;
        /// <summary>
        /// texture
        /// </summary>
        Texture2D backGround;
        Texture2D textMenu;
        Texture2D textSelectStorage;
        Texture2D textPopUp;
        /// <summary>
        /// data
        /// </summary>
        float scale;
        /// <summary>
        /// scaleAdd is the per-update step of scale. Its sign flips at 1.0 and 1.2, so the
        /// highlighted entry pulses between those sizes.
        /// </summary>
        float scaleAdd;
        /// <summary>
        /// alpha only moves in steps of 3 starting from 0, so it is always a multiple of 3 between
        /// 0 and 252.
        /// </summary>
        byte alpha;
        /// <summary>
        /// 0: new game
        /// 1: option
        /// 2: credits
        /// 3: exit
        /// </summary>
        short curIndex;
        /// <summary>
        /// next game state
        /// </summary>
        short nextSate;
        MainMenuStage stage;
        /// <summary>
        /// popUpScale grows from 0 in showPopUp and shrinks back in hidePopUp. The yes/no choices
        /// are drawn only once it reaches 1.
        /// </summary>
        float popUpScale;
        /// <summary>
        /// 0: yes
        /// 1: no
        /// </summary>
        short popUpMenuIndex;
        /// <summary>
        /// handle
        /// </summary>
        Rectangle[] textMenuRec;
        /// <summary>
        /// Each entry is drawn at textMenuPos using textMenuCenter as its origin, roughly half its
        /// source rectangle (149x63 around 74,31), so the pulse scales the entry about its middle.
        /// </summary>
        Vector2[] textMenuPos;
        Vector2[] textMenuCenter;

        public MainMenuScreen(Game game)
        {
            this.game = game;
            backGround = game.Content.Load<Texture2D>("HUD\\Menu_Play_option_credits");
            textMenu = game.Content.Load<Texture2D>("HUD\\text_menu icon");
            textSelectStorage = game.Content.Load<Texture2D>("HUD\\select_storage");
            textPopUp = game.Content.Load<Texture2D>("HUD\\popup");
            InitData();
        }

        private void InitData()
        {
            // text menu
            textMenuRec = new Rectangle[4];
            // new game
            textMenuRec[0] = new Rectangle(362, 111, 149, 63);//149x63
            // option
            textMenuRec[1] = new Rectangle(587, 108, 244, 67);
            // credit
            textMenuRec[2] = new Rectangle(881, 108, 232, 66);
            // exit
            textMenuRec[3] = new Rectangle(1213, 2084, 151, 71);

            textMenuCenter = new Vector2[4];
            textMenuCenter[0] = new Vector2(74, 31);
            textMenuCenter[1] = new Vector2(122, 43);
            textMenuCenter[2] = new Vector2(116, 33);
            textMenuCenter[3] = new Vector2(75, 47);

            textMenuPos = new Vector2[4];
            textMenuPos[0] = new Vector2(200, 130);
            textMenuPos[1] = new Vector2(200, 240);
            textMenuPos[2] = new Vector2(200, 350);
            textMenuPos[3] = new Vector2(200, 460);

            // With a step of 0.005, the pulse takes 40 updates to go from 1.0 to 1.2 and 40 to
            // come back.
            scaleAdd = 0.005f;
            scale = 1.0f;
        }

        private void UpdateScale()
        {
            // Once scale passes 1.2 it is clamped to 1.2 and the step turns negative. Once it
            // drops below 1.0 it is clamped to 1.0 and the step turns positive, so scale never
            // leaves the range 1.0 to 1.2.
            scale += scaleAdd;
            if (scale > 1.2f)
            {
                scale = 1.2f;
                scaleAdd *= -1;
            }
            else if (scale < 1.0f)
            {
                scale = 1.0f;
                scaleAdd *= -1;
            }
        }

        public void Update(GameTime gameTime)
        {
            // The first update after entering this state resets the fade and stage. The flag is
            // cleared here and set again in changeStage, which passes the first-entry signal on to
            // the next screen.
            if (Game1.gameStateFirstTimeEnter)
            {
                alpha = 0;
                Game1.gameStateFirstTimeEnter = false;
                stage = MainMenuStage.norMal;
            }
            UpdateScale();
            if (stage == MainMenuStage.norMal)
            {
                UpdateHandler(gameTime);
            }
            else if (stage == MainMenuStage.showPopUp)
            {
                updateShowPopUp(gameTime);
            }
            else if (stage == MainMenuStage.hidePopUp)
            {
                updateHidePopUp(gameTime);
            }
            else if (stage == MainMenuStage.changeStage)
            {
                // Because alpha is a multiple of 3 and at least 3 here, stepping down by 3 reaches
                // exactly 0 without wrapping the byte. The state switch happens at 0.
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
            // Fades in by 3 per update until alpha reaches 252.
            if (alpha < 252)
            {
                alpha += 3;
            }
            if (MyGamePad.GamePadManager.IsDPadPressUp() || MyGamePad.GamePadManager.IsLeftStickUp())
            {
                scale = 1.0f;
                // Adding 3 modulo 4 moves up with wrap-around: from 0 it gives 3, so pressing up
                // on new game selects exit. Down adds 1, so 3 wraps to 0. Each move restarts the
                // pulse at 1.0.
                curIndex = (short)((curIndex + 3) % 4);
                ScreenManager.audioManager.PlayMenuSound("up down corsor");
            }
            if (MyGamePad.GamePadManager.IsDPadPressDown() || MyGamePad.GamePadManager.IsLeftStickDown())
            {
                scale = 1.0f;
                curIndex = (short)((curIndex + 1) % 4);
                ScreenManager.audioManager.PlayMenuSound("up down corsor");
            }
            // Start or A from any controller confirms the highlighted entry.
            if (MyGamePad.GamePadManager.IsPressStart() || MyGamePad.GamePadManager.IsPressA())
            {
                ScreenManager.audioManager.PlayMenuSound("A Button");
                if (curIndex == 0)
                {
                    // The nextSate value is a game-state id, applied only after the fade-out in
                    // Update.
                    nextSate = 4;
                    stage = MainMenuStage.changeStage;
                }
                else if (curIndex == 1)
                {
                    // cập nhật người chơi thứ nhất 
                    if (MyGamePad.GamePadManager.IsPressStart(PlayerIndex.One) || MyGamePad.GamePadManager.IsPressA(PlayerIndex.One))
                        OptionScreen.playerIn = PlayerIndex.One;
                    else if (MyGamePad.GamePadManager.IsPressStart(PlayerIndex.Two) || MyGamePad.GamePadManager.IsPressA(PlayerIndex.Two))
                        OptionScreen.playerIn = PlayerIndex.Two;
                    else if (MyGamePad.GamePadManager.IsPressStart(PlayerIndex.Three) || MyGamePad.GamePadManager.IsPressA(PlayerIndex.Three))
                        OptionScreen.playerIn = PlayerIndex.Three;
                    else if (MyGamePad.GamePadManager.IsPressStart(PlayerIndex.Four) || MyGamePad.GamePadManager.IsPressA(PlayerIndex.Four))
                        OptionScreen.playerIn = PlayerIndex.Four;

                    // Together with the playerIn value chosen above from whichever controller
                    // confirmed, this tells the options screen it was opened from here.
                    OptionScreen.isFromMainMenu = true;
                    nextSate = 7;
                    stage = MainMenuStage.changeStage;
                }
                else if (curIndex == 2)
                {
                    nextSate = 8;
                    stage = MainMenuStage.changeStage;
                }
                else if (curIndex == 3)
                {
                    // Exit opens the confirmation instead of leaving. popUpMenuIndex starts at 1
                    // (no), so a second A press closes the popup rather than quitting.
                    ScreenManager.audioManager.PlayMenuSound("A Button");
                    stage = MainMenuStage.showPopUp;
                    popUpScale = 0;
                    popUpMenuIndex = 1;
                }
            }

            // Y starts a hi-score load only when no load is running, storage is unused or not
            // connected, and the Guide is not visible. The player who pressed Y is stored as
            // pressStartPlayer.
            if (MyGamePad.GamePadManager.IsPressY())
            {
                if (!StorageManager.isLoading)
                {
                    if (StorageManager.notUseStorage || StorageManager.StorageDevice == null || !StorageManager.StorageDevice.IsConnected)
                    {
                        if (!Guide.IsVisible)
                        {
                            if (MyGamePad.GamePadManager.IsPressY(PlayerIndex.One))
                            {
                                ScreenManager.pressStartPlayer = PlayerIndex.One;
                            }
                            else if (MyGamePad.GamePadManager.IsPressY(PlayerIndex.Two))
                            {
                                ScreenManager.pressStartPlayer = PlayerIndex.Two;
                            }
                            else if (MyGamePad.GamePadManager.IsPressY(PlayerIndex.Three))
                            {
                                ScreenManager.pressStartPlayer = PlayerIndex.Three;
                            }
                            else if (MyGamePad.GamePadManager.IsPressY(PlayerIndex.Four))
                            {
                                ScreenManager.pressStartPlayer = PlayerIndex.Four;
                            }

                            LoadPreData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// load hi-score data
        /// </summary>
        private void LoadPreData()
        {
            // isLoading is set before the thread starts, so Y presses in the following updates do
            // not start a second load.
            StorageManager.isLoading = true;
            ThreadStart ts = new ThreadStart(() =>
            {
                // Pins the thread to hardware thread 3 and skips the load if the Guide opened in
                // the meantime. The memory barrier orders the load's writes before the thread
                // finishes.
                Thread.CurrentThread.SetProcessorAffinity(3);
                if (!Guide.IsVisible)
                    StorageManager.LoadHiscore();

                Thread.MemoryBarrier();
            });
            Thread thread = new Thread(ts);
            thread.Start();
        }

        private void updateShowPopUp(GameTime gameTime)
        {
            // Growing by 0.05 per update brings popUpScale from 0 to about 1 in 20 updates.
            if (popUpScale < 1f)
                popUpScale += 0.05f;
            if (MyGamePad.GamePadManager.IsPressB())
            {
                stage = MainMenuStage.hidePopUp;
            }

            // With only two choices, up and down both toggle the selection by adding 1 modulo 2.
            if (MyGamePad.GamePadManager.IsDPadPressUp() || MyGamePad.GamePadManager.IsLeftStickUp())
            {
                scale = 1.0f;
                popUpMenuIndex = (short)((popUpMenuIndex + 1) % 2);
            }
            if (MyGamePad.GamePadManager.IsDPadPressDown() || MyGamePad.GamePadManager.IsLeftStickDown())
            {
                scale = 1.0f;
                popUpMenuIndex = (short)((popUpMenuIndex + 1) % 2);
            }
            if (MyGamePad.GamePadManager.IsPressStart() || MyGamePad.GamePadManager.IsPressA())
            {
                if (popUpMenuIndex == 0)
                {
                    // Index 0 is yes, which ends the game.
                    game.Exit();
                }
                else if (popUpMenuIndex == 1)
                {
                    stage = MainMenuStage.hidePopUp;
                }
            }
        }

        private void updateHidePopUp(GameTime gameTime)
        {
            // Shrinks by 0.05 per update until popUpScale is no longer positive, then switches
            // back to norMal so menu input resumes.
            if (popUpScale > 0f)
                popUpScale -= 0.05f;
            else
                stage = MainMenuStage.norMal;
        }

        public void Draw(GameTime gameTime)
        {
            // spriteBatch is read from Game1, so game must be a Game1 instance.
            SpriteBatch spriteBatch = ((Game1)game).spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // screenColor is shared ScreenManager state; setting its alpha here fades every sprite
            // drawn with it below.
            ScreenManager.screenColor.A = alpha;
            spriteBatch.Draw(backGround, Vector2.Zero, ScreenManager.screenColor);

            // draw text menu
            float tscale = 1.0f;
            for (int i = 0; i < textMenuRec.Length; i++)
            {
                // Only the highlighted entry uses the pulsing scale; the others stay at 1.0.
                if (i == curIndex)
                    tscale = scale;
                else
                    tscale = 1.0f;
                spriteBatch.Draw(textMenu, textMenuPos[i], textMenuRec[i], ScreenManager.screenColor, 0f, textMenuCenter[i], tscale, SpriteEffects.None, 1.0f);
            }
            // When no connected storage device exists, Draw also sets notUseStorage to true and
            // shows the select-storage prompt. The Y check in UpdateHandler reads the same flag.
            if (StorageManager.notUseStorage || StorageManager.StorageDevice == null || !StorageManager.StorageDevice.IsConnected)
            {
                StorageManager.notUseStorage = true;
                ScreenManager.DrawCommonSprite(spriteBatch, textSelectStorage, 590, 80, 0, 0, textSelectStorage.Width, textSelectStorage.Height, 0f, 0f, 0.9f, 0);
            }

            if (stage == MainMenuStage.showPopUp || stage == MainMenuStage.hidePopUp)
            {
                // The popup is placed at (640, 360) with origin (234, 180), so it grows around
                // that point as popUpScale rises.
                ScreenManager.screenPos.X = 640;
                ScreenManager.screenPos.Y = 360;
                ScreenManager.screenRec.X = 0;
                ScreenManager.screenRec.Y = 0;
                ScreenManager.screenRec.Width = textPopUp.Width;
                ScreenManager.screenRec.Height = textPopUp.Height;
                ScreenManager.screenOrigin.X = 234;
                ScreenManager.screenOrigin.Y = 180;
                spriteBatch.Draw(textPopUp, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0f, ScreenManager.screenOrigin, popUpScale, SpriteEffects.None, 1.0f);

                // The choices appear only once the popup has fully grown. The highlighted one
                // pulses, and both are drawn 0.2 larger than their base scale.
                if (popUpScale >= 1.0f)
                {
                    tscale = 1.0f;
                    if (popUpMenuIndex == 0)
                    {
                        tscale = scale;
                    }
                    // Yes (index 0) is drawn at y 300, above no (index 1) at y 450.
                    ScreenManager.DrawCommonSprite(spriteBatch, textMenu, 640, 300, 949,
                        2076, 93, 76, 46, 38, tscale + 0.2f, 0);

                    tscale = 1.0f;
                    if (popUpMenuIndex == 1)
                    {
                        tscale = scale;
                    }
                    ScreenManager.DrawCommonSprite(spriteBatch, textMenu, 640, 450, 1738,
                       111, 224, 63, 112, 31, tscale + 0.2f, 0);
                }
            }
            spriteBatch.End();
        }
    }
}
