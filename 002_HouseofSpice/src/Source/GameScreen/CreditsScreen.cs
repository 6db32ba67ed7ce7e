/*
 * Credits screen that fades a full-screen image in, waits for Start, A, B, X or Y, then fades out
 * and hands control to the menu. Game1.gameStateFirstTimeEnter marks a fresh entry. Update
 * consumes that flag to reset the fade, and sets it again when leaving so the next screen also
 * starts fresh.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using House_of_Spice.MyGamePad;

namespace House_of_Spice.Screen
{
    public class CreditScreen
    {
        private Game game;
        private Texture2D backGround;
        private bool changeState = false;
        /// <summary>
        /// Moves in steps of 3 from 0, so it stays a multiple of 3 and the fade-out lands exactly
        /// on 0 instead of wrapping.
        /// </summary>
        private byte alpha = 0;

        public CreditScreen(Game game)
        {
            this.game = game;
            this.backGround = game.Content.Load<Texture2D>(@"HUD/Credits");
        }

        public void Update(GameTime gameTime)
        {
            if (Game1.gameStateFirstTimeEnter)
            {
                alpha = 0;
                Game1.gameStateFirstTimeEnter = false;
                this.changeState = false;
            }

            if (!changeState)
                UpdateHandler(gameTime);
            else
                if (changeState)
                {
                    alpha -= 3;
                    // With multiples of 3, below 3 means 0, and the menu switch happens on that
                    // frame.
                    if (alpha < 3)
                    {
                        Game1.gameCurState = Game1.gameType.ScreenMenu;
                        Game1.gameStateFirstTimeEnter = true;
                    }
                }
        }

        private void UpdateHandler(GameTime gameTime)
        {
            if (!changeState)
                if (alpha < 252)
                {
                    alpha += 3;
                }

            if (GamePadManager.IsPressStart() || GamePadManager.IsPressA() || GamePadManager.IsPressB() || GamePadManager.IsPressX() || GamePadManager.IsPressY())
            {
                ScreenManager.audioManager.PlayMenuSound("A Button");
                changeState = true;
            }
        }

        public void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ((Game1)game).spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // screenColor is shared through ScreenManager; only its alpha is changed here.
            ScreenManager.screenColor.A = alpha;

            ScreenManager.screenPos.X = 0;
            ScreenManager.screenPos.Y = 0;

            spriteBatch.Draw(backGround, ScreenManager.screenPos, ScreenManager.screenColor);

            spriteBatch.End();
        }
    }
}
