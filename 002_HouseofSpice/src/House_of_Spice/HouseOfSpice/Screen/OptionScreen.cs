/*
 * Runs the per-player options menu, with six rows for look inversion, look speed, cursor colour,
 * sound, reset and save. On the first Update after entering, it copies the player's settings from
 * StorageManager.myConfig into local fields. Input edits only those copies; the save row writes
 * them back and starts a background save. The screen fades in by 3 alpha per frame. Leaving with B
 * or save sets changeState, which stops input; alpha fades out once no save is pending, and then
 * Game1.gameCurState becomes nextSate. Draw places the cursor, check marks, colour swatch and
 * speed slider using ScreenManager's shared fields.
 */
using House_of_Spice.MyGamePad;
using House_of_Spice.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Threading;


namespace House_of_Spice.Screen
{
    public class OptionScreen
    {
        Game game;
        Texture2D backGround, textMenu, textCursor;
        /// <summary>
        /// Cursor pulse scale, which scaleAdd bounces between 1.0 and 1.1 on each Update.
        /// </summary>
        float scale = 1.0f;
        float scaleAdd = 0.003f;
        /// <summary>
        /// Fade level used as the alpha of everything drawn. It rises to 252 on entry and falls to
        /// 0 before leaving.
        /// </summary>
        byte alpha;
        /// <summary>
        /// Once true, input handling stops and Update runs the fade-out toward nextSate.
        /// </summary>
        bool changeState;
        short nextSate;
        /// <summary>
        /// Highlighted row, 0 to 5: invert, speed, cursor colour, sound, reset, save.
        /// </summary>
        short curIndex = 0;
        /// <summary>
        /// Editable copies of the player's settings. They reach myConfig only through the save row,
        /// so leaving with B discards them.
        /// </summary>
        bool invert;
        float speed;
        /// <summary>
        /// Cursor colour index from 0 to 5, used as the column of its 44-pixel swatch in the white
        /// texture.
        /// </summary>
        short cursor;
        bool sound;

        /// <summary>
        /// Read here and set elsewhere: isFromMainMenu picks the state to return to, and playerIn
        /// picks whose settings and pad are used.
        /// </summary>
        public static bool isFromMainMenu;
        public static PlayerIndex playerIn;
        /// <summary>
        /// Tint of the colour swatch. Its RGB is set per player on entry, and its alpha follows the
        /// fade.
        /// </summary>
        public static Color playerColor;


        /// <summary>
        /// Thread running SavingThreadDelegate. It is held in a field so the delegate can reach its
        /// own thread.
        /// </summary>
        Thread loadingThread;

        /// <summary>
        /// Loads the background, the menu sprite sheet and the white swatch texture. Per-entry
        /// state is reset again in Update whenever Game1.gameStateFirstTimeEnter is set.
        /// </summary>
        public OptionScreen(Game game)
        {
            this.game = game;
            backGround = game.Content.Load<Texture2D>(@"HUD\option_menu");
            textMenu = game.Content.Load<Texture2D>(@"HUD\text_menu icon");
            textCursor = game.Content.Load<Texture2D>(@"HUD\All_White");
            alpha = 0;
            changeState = false;
            curIndex = 0;

            scaleAdd = 0.003f;
            scale = 1f;

            playerColor = new Color();
            playerColor.A = 255;
        }// end construtor

        public void Update(GameTime gameTime)
        {   
           
            // Runs once per entry: it clears the flag so later frames skip this block and loads
            // only the settings of playerIn.
            if (Game1.gameStateFirstTimeEnter)
            {
                changeState = false;
                alpha = 0;
                curIndex = 0;
                Game1.gameStateFirstTimeEnter = false;

                sound = StorageManager.myConfig.SoundEnable;

                if (playerIn == PlayerIndex.One)
                {
                    invert = StorageManager.myConfig.player1.isInvert;
                    speed = StorageManager.myConfig.player1.curSpeed;
                    cursor = StorageManager.myConfig.player1.curIndex;

                    playerColor.R = 0;
                    playerColor.G = 128;
                    playerColor.B = 225;
                }
                if (playerIn == PlayerIndex.Two)
                {
                    invert = StorageManager.myConfig.player2.isInvert;
                    speed = StorageManager.myConfig.player2.curSpeed;
                    cursor = StorageManager.myConfig.player2.curIndex;

                    playerColor.R = 255;
                    playerColor.G = 0;
                    playerColor.B = 128;
                }
                if (playerIn == PlayerIndex.Three)
                {
                    invert = StorageManager.myConfig.player3.isInvert;
                    speed = StorageManager.myConfig.player3.curSpeed;
                    cursor = StorageManager.myConfig.player3.curIndex;

                    playerColor.R = 186;
                    playerColor.G = 255;
                    playerColor.B = 0;
                }
                if (playerIn == PlayerIndex.Four)
                {
                    invert = StorageManager.myConfig.player4.isInvert;
                    speed = StorageManager.myConfig.player4.curSpeed;
                    cursor = StorageManager.myConfig.player4.curIndex;

                    playerColor.R = 128;
                    playerColor.G = 0;
                    playerColor.B = 127;
                }
            }


            // Scale
            scale += scaleAdd;
            // Bounce: past 1.1 the scale clamps and reverses, and below 1.0 it does the same,
            // taking about 33 frames per sweep at 0.003.
            if (scale > 1.1f)
            {
                scale = 1.1f;
                scaleAdd *= -1;
            }
            else if (scale < 1f)
            {
                scale = 1f;
                scaleAdd *= -1;
            }



            if (!changeState)
            {
                UpdateHandler(gameTime);
            }
            else if (changeState && !StorageManager.isSaving)
            {

                // The fade-out waits while a save is running. Alpha stays a multiple of 3, so from
                // 252 it reaches exactly 0 after 84 frames without wrapping.
                alpha -= 3;
                if (alpha < 3)
                {

                    // Setting the flag again lets the next state run its own first-entry setup.
                    Game1.gameCurState = nextSate;
                    Game1.gameStateFirstTimeEnter = true;
                }

            }
        }// end update

        /// <summary>
        /// Handles one frame of input for playerIn. Several checks can fire in the same frame, in
        /// this order: B, up, down, left, right or A, then A or Start.
        /// </summary>
        private void UpdateHandler(GameTime gameTime)
        {
            if (!changeState)
            {
                // Fade-in climbs in steps of 3 from 0 and stops at 252.
                if (alpha < 252)
                {
                    alpha += 3;
                }
            }

            // Check to change game state (leave options)
            if (GamePadManager.IsPressB())
            {

                // Cues follow the edited sound setting, so toggling it mutes or restores this
                // menu's sounds at once.
                if (sound)
                    ScreenManager.audioManager.soundBank.PlayCue("B Button");

                changeState = true;
                // The destination state number depends on where the menu was opened from.
                if (isFromMainMenu)
                    nextSate = 3;
                else
                    nextSate = 6;
            }

            if (GamePadManager.IsDPadPressUp(playerIn) || GamePadManager.IsLeftStickUp(playerIn))
            {
                if (sound)
                    ScreenManager.audioManager.soundBank.PlayCue("up down corsor"); 
                
                // Adding 5 modulo 6 steps back one row with wrap-around, so row 0 goes to 5.
                curIndex = (short)((curIndex + 5) % 6);
            }

            if (GamePadManager.IsDPadPressDown(playerIn) || GamePadManager.IsLeftStickDown(playerIn))
            {
                if (sound)
                    ScreenManager.audioManager.soundBank.PlayCue("up down corsor"); 
                
                curIndex = (short)((curIndex + 1) % 6);
            }

            if (GamePadManager.IsLeftStickLeft(playerIn) || GamePadManager.IsDPadPressLeft(playerIn))
            {   
                if (sound)
                    ScreenManager.audioManager.soundBank.PlayCue("Lock"); 

                if (curIndex == 0)
                {
                    invert = !invert;
                }
                else if (curIndex == 1)
                {
                    speed -= 0.2f;
                    // Speed moves in steps of 0.2 and is clamped to 0.2 at the bottom and 3.0 at
                    // the top.
                    if (speed < 0.2f)
                        speed = 0.2f;

                }
                else if (curIndex == 2)
                {
                    // color--
                    cursor = (short)((cursor + 5) % 6);
                }
                else if (curIndex == 3)
                {
                    sound = !sound;   
                }
                
            }

            // A also counts as right, so on rows 0 to 3 it advances the value. On rows 4 and 5 the
            // selection block below acts instead.
            if (GamePadManager.IsLeftStickRight(playerIn) || GamePadManager.IsDPadPressRight(playerIn) || GamePadManager.IsPressA(playerIn))
            {
                if (sound)
                    ScreenManager.audioManager.soundBank.PlayCue("Lock"); 
                
                if (curIndex == 0)
                {
                    invert = !invert;
                }
                else if (curIndex == 1)
                {
                    speed += 0.2f;
                    if (speed > 3f)
                        speed = 3.0f;
                }
                else if (curIndex == 2)
                {
                    // color++
                    cursor = (short)((cursor + 1) % 6);
                }
                else if (curIndex == 3)
                {
                    sound = !sound;
                }
       
            }
           
            // Select
            if (GamePadManager.IsPressA(playerIn) || GamePadManager.IsPressStart(playerIn))
            {
                

                if (sound)
                    ScreenManager.audioManager.soundBank.PlayCue("A Button");

                // Reset restores defaults only in the local copies; nothing is stored until the
                // save row is chosen.
                if (curIndex == 4)
                {
                    // Reset
                    sound = true;
                    invert = false;
                    speed = 1.0f;
                    cursor = 0;

                }
                else if (curIndex == 5)
                {               
                    // set option
                    if (playerIn == PlayerIndex.One)
                    {
                        StorageManager.myConfig.player1.isInvert = invert;
                        StorageManager.myConfig.player1.curSpeed = speed;
                        StorageManager.myConfig.player1.curIndex = cursor;
                    }
                    if (playerIn == PlayerIndex.Two)
                    {
                        StorageManager.myConfig.player2.isInvert = invert;
                        StorageManager.myConfig.player2.curSpeed = speed;
                        StorageManager.myConfig.player2.curIndex = cursor;
                    }
                    if (playerIn == PlayerIndex.Three)
                    {
                        StorageManager.myConfig.player3.isInvert = invert;
                        StorageManager.myConfig.player3.curSpeed = speed;
                        StorageManager.myConfig.player3.curIndex = cursor;
                    }
                    if (playerIn == PlayerIndex.Four)
                    {
                        StorageManager.myConfig.player4.isInvert = invert;
                        StorageManager.myConfig.player4.curSpeed = speed;
                        StorageManager.myConfig.player4.curIndex = cursor;
                    }

                    // Sound is one setting shared by all players, unlike the per-player fields
                    // above.
                    StorageManager.myConfig.SoundEnable = sound;

                    // isSaving is raised before the thread starts, so the fade-out in Update waits
                    // for the save.
                    StorageManager.isSaving = true;
                    loadingThread = new Thread(SavingThreadDelegate);
                    loadingThread.Start();
                    
                    changeState = true;
                    if (isFromMainMenu)
                        nextSate = 3;
                    else
                        nextSate = 6;
                }
                
            }
            
            
        }// end update

        /// <summary>
        /// Runs on the background thread: it saves the config, issues a full memory barrier so the
        /// written values are visible to other threads, and requests a garbage collection.
        /// </summary>
        void SavingThreadDelegate()
        {
            StorageManager.SaveConfig();

            Thread.MemoryBarrier();
            System.GC.Collect();

            // Saving is done, so let's kill the saving thread.
            loadingThread.Abort();
        }

        /// <summary>
        /// Draw order matters. Each item overwrites ScreenManager's shared position, origin and
        /// source rectangle, so any field that is not reset keeps the previous item's value, such
        /// as X 810, which both check marks use.
        /// </summary>
        public void Draw(GameTime gameTime)
        {


            SpriteBatch spriteBatch = ((Game1)game).spriteBatch;

            ScreenManager.screenColor.A = alpha;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);


            // BackGround
            ScreenManager.screenPos.X = 0;
            ScreenManager.screenPos.Y = 0;

            spriteBatch.Draw(backGround, ScreenManager.screenPos, ScreenManager.screenColor);

            // Option cursor
            ScreenManager.screenPos.X = 260;
            ScreenManager.screenPos.Y = 200;
            ScreenManager.screenOrigin.X = 30;
            ScreenManager.screenOrigin.Y = 30;

            ScreenManager.screenRec.X = 1247;
            ScreenManager.screenRec.Y = 1527;
            ScreenManager.screenRec.Width = 60;
            ScreenManager.screenRec.Height = 60;

            // Rows 0 to 3 share X 260, with row 3 lower at Y 459; rows 4 and 5 move to X 515.
            if (curIndex == 0)
            {
                ScreenManager.screenPos.Y = 200;
            }
            else if (curIndex == 1)
            {
                ScreenManager.screenPos.Y = 265;
            }
            else if (curIndex == 2)
            {
                ScreenManager.screenPos.Y = 329;
            }
            else if (curIndex == 3)
            {
                ScreenManager.screenPos.Y = 459;
            }
            else if (curIndex == 4)
            {
                ScreenManager.screenPos.X = 515;
                ScreenManager.screenPos.Y = 530;
            }
            else if (curIndex == 5)
            {
                ScreenManager.screenPos.X = 515;
                ScreenManager.screenPos.Y = 595;
            }

            spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, scale, SpriteEffects.None, 1);

            ScreenManager.screenPos.X = 810;
            ScreenManager.screenPos.Y = 170;
            ScreenManager.screenOrigin.X = 0;
            ScreenManager.screenOrigin.Y = 0;

            ScreenManager.screenRec.X = 1528;
            ScreenManager.screenRec.Y = 1236;
            ScreenManager.screenRec.Width = 105;
            ScreenManager.screenRec.Height = 58;

            // The same check-mark sprite shows invert at Y 170 and sound at Y 425.
            if (invert)
            {
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 1, SpriteEffects.None, 1);

            }

            ScreenManager.screenPos.Y = 425;
            if (sound)
            {
                spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 1, SpriteEffects.None, 1);
            }

            ScreenManager.screenPos.X = 813;
            ScreenManager.screenPos.Y = 298;

            // The swatch column comes from cursor; for example, index 3 reads from X 132.
            ScreenManager.screenRec.X = cursor*44;
            ScreenManager.screenRec.Y = 0;
            ScreenManager.screenRec.Width = 44;
            ScreenManager.screenRec.Height = 48;

            // The swatch draws with its own colour, so it takes the fade alpha separately.
            playerColor.A = alpha;
            spriteBatch.Draw(textCursor, ScreenManager.screenPos, ScreenManager.screenRec, playerColor, 0, ScreenManager.screenOrigin, 1.5f, SpriteEffects.None, 1);

            // The slider maps speed over 0 to 3 onto X 755 to 919: speed 1.0 gives 755 + 164 / 3,
            // about 809, and 3.0 gives 919.
            ScreenManager.screenPos.X = (int)MathHelper.Lerp(755, 919, (speed / 3));
            ScreenManager.screenPos.Y = 264;

            ScreenManager.screenRec.X = 1823;
            ScreenManager.screenRec.Y = 1249;
            ScreenManager.screenRec.Width = 34;
            ScreenManager.screenRec.Height = 62;

            // An origin at half of the 34 by 62 knob centres it on the computed point.
            ScreenManager.screenOrigin.X = 17;
            ScreenManager.screenOrigin.Y = 31;

            spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, 1, SpriteEffects.None, 1);



            spriteBatch.End();

        }// end draw
    }// end class
}// end name space
