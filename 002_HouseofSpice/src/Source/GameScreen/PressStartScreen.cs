/*
 * Title screen that fades in with a pulsing prompt, plays an intro cue and waits for Start on any
 * pad. A Start press records which pad pressed it, locks input and starts a background thread that
 * calls StorageManager.LoadHiscore. Update then waits until StorageManager.isLoading reads false,
 * fades out and switches to the menu. Game1.gameStateFirstTimeEnter resets the fade and replays
 * the intro cue on each new entry.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using House_of_Spice.MyGamePad;
using House_of_Spice.Storage;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

using System.Threading;

namespace House_of_Spice.Screen
{
    public class PressStartScreen
    {
        private Game game;
        private Texture2D backGround, textMenu;
        /// <summary>
        /// scale pulses between 1.0 and 1.1, moving by scaleAdd on each Update.
        /// </summary>
        private float scale, scaleAdd;
        private byte alpha;
        /// <summary>
        /// handleLock stops further input once the load has started.
        /// </summary>
        private bool changeState = false, handleLock = false;
        Cue cueMoveIn, cuePressStart;


        public PressStartScreen(Game game)
        {
            this.game = game;
            this.backGround = game.Content.Load<Texture2D>(@"HUD/menu_pess_start");
            this.textMenu = game.Content.Load<Texture2D>(@"HUD/text_menu icon");

            this.scaleAdd = 0.003f;
            this.scale = 1.0f;
            this.alpha = 0;
            this.changeState = false;
            this.handleLock = false;
            cueMoveIn = ScreenManager.audioManager.soundBank.GetCue("END LOGO");
            cuePressStart = ScreenManager.audioManager.soundBank.GetCue("Press start");
        }

        private void LoadPreData()
        {
            handleLock = true;
            StorageManager.isLoading = true;

            ThreadStart del = new ThreadStart(() =>
            {
                // Pins the loader to hardware thread 3, an Xbox 360 threading call.
                System.Threading.Thread.CurrentThread.SetProcessorAffinity(new[] { 3 });
                // No load is attempted while the Guide overlay is visible.
                if (!Guide.IsVisible)
                {
                    StorageManager.LoadHiscore();
                }
                // Full memory fence, so the load's writes are published before the thread
                // finishes.
                System.Threading.Thread.MemoryBarrier();
            });

            Thread t = new Thread(del);
            t.Start();
        }

        public void Update(GameTime gameTime)
        {
          	
			if (Game1.gameStateFirstTimeEnter)
            {
                alpha = 0;
                Game1.gameStateFirstTimeEnter = false;
                this.changeState = false;
                cueMoveIn.Play();
            }

            scale += scaleAdd;
            // At 0.003 per update, 1.0 passes 1.1 after about 34 updates; the value is clamped and
            // the step's sign flips.
            if (scale > 1.1f)
            {
                scale = 1.1f;
                scaleAdd = scaleAdd * -1;
            }
            else
                if (scale < 1.0f)
                {
                    scale = 1.0f;
                    scaleAdd = scaleAdd * -1;
                }

            // Three states: accepting input, fading out, or locked while waiting for the load.
            if (!changeState && !this.handleLock)
                UpdateHandler(gameTime);
            else if (changeState)
            {
                alpha -= 3;
                if (alpha < 3)
                {
                    Game1.gameCurState = Game1.gameType.ScreenMenu;
                    Game1.gameStateFirstTimeEnter = true;
                }
            }
            else if (!changeState && this.handleLock)
            {
                // This screen never clears isLoading itself; the fade-out starts only once it
                // reads false.
                if (!StorageManager.isLoading)
                    changeState = true;
            }
        }

        private void UpdateHandler(GameTime gameTime)
        {
            if (!changeState)
                if (alpha < 252)
                {
                    alpha += 3;
                }

            if (GamePadManager.IsPressStart())
            {
                // Records the first pad, checked in order One to Four, that is pressing Start.
                if (GamePadManager.IsPressStart(Microsoft.Xna.Framework.PlayerIndex.One)) { ScreenManager.pressStartPlayer = Microsoft.Xna.Framework.PlayerIndex.One; }
                else if (GamePadManager.IsPressStart(Microsoft.Xna.Framework.PlayerIndex.Two)) { ScreenManager.pressStartPlayer = Microsoft.Xna.Framework.PlayerIndex.Two; }
                else if (GamePadManager.IsPressStart(Microsoft.Xna.Framework.PlayerIndex.Three)) { ScreenManager.pressStartPlayer = Microsoft.Xna.Framework.PlayerIndex.Three; }
                else if (GamePadManager.IsPressStart(Microsoft.Xna.Framework.PlayerIndex.Four)) { ScreenManager.pressStartPlayer = Microsoft.Xna.Framework.PlayerIndex.Four; }

                LoadPreData();
                // The intro cue is stopped at once and released before the press-start cue plays.
                cueMoveIn.Stop(AudioStopOptions.Immediate);
                cueMoveIn.Dispose();
                cuePressStart.Play();
            }
        }


        public void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ((Game1)game).spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            ScreenManager.screenColor.A = alpha;

            ScreenManager.screenPos.X = 0;
            ScreenManager.screenPos.Y = 0;

            spriteBatch.Draw(backGround, ScreenManager.screenPos, ScreenManager.screenColor);

            ScreenManager.screenPos.X = 1000;
            ScreenManager.screenPos.Y = 600;
            ScreenManager.screenRec.X = 7;
            ScreenManager.screenRec.Y = 112;
            ScreenManager.screenRec.Width = 279;
            ScreenManager.screenRec.Height = 63;

            // Origin sits near the centre of the 279×63 source rectangle (139.5, 31.5), so the
            // pulse scales around the icon's middle rather than its corner.
            ScreenManager.screenOrigin.X = 139;
            ScreenManager.screenOrigin.Y = 31;
            spriteBatch.Draw(textMenu, ScreenManager.screenPos, ScreenManager.screenRec, ScreenManager.screenColor, 0, ScreenManager.screenOrigin, scale, SpriteEffects.None, 1.0f);
            spriteBatch.End();
        }
    }
}
