/*
 * Shows the logo while its sound cue plays. After more than 6000 ms of game time, or a Start, X or
 * A press, Update lowers the image alpha each frame; once the fade ends it stops and disposes the
 * cue and moves to the next state through Game1's static fields. Draw writes the alpha into the
 * shared ScreenManager color before drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using House_of_Spice.MyGamePad;
using Microsoft.Xna.Framework.Audio;

namespace House_of_Spice.Screen
{
    public class LogoScreen
    {
        private Game game;
        private Texture2D backGround;
        private bool changeState = false;
        /// <summary>
        /// Starts at 255 and drops by 3 per Update once changeState is set; 255 is 85 steps of 3,
        /// so the fade ends when alpha reaches 0 and the alpha &lt; 3 test fires.
        /// </summary>
        private byte alpha;
        private float timeCount;

        private Cue cueLOGO;

        public LogoScreen(Game game)
        {
            this.game = game;
            this.backGround = game.Content.Load<Texture2D>("HUD\\Logo title");
            
            
            changeState = false;
            alpha = 255;
            timeCount = 0;

            cueLOGO = ScreenManager.audioManager.soundBank.GetCue("LOGO");
            cueLOGO.Play();

            
        }

        public void Update(GameTime gameTime)
        {

            // timeCount is added at the end of Update, so this check sees the total of earlier
            // frames only.
            if (timeCount > 6000)
            {
                changeState = true;
            }

            if (GamePadManager.IsPressStart() || GamePadManager.IsPressX() || GamePadManager.IsPressA())
                changeState = true;

            if (changeState)
            {
                alpha -= 3;
                if (alpha < 3)
                {
                    cueLOGO.Stop(AudioStopOptions.AsAuthored);
                    cueLOGO.Dispose();
                    
                    Game1.gameCurState = 2;
                    Game1.gameStateFirstTimeEnter = true;
                }
            }

            // Milliseconds is the whole-millisecond part of the frame time, so a 16.67 ms frame
            // adds 16.
            timeCount += gameTime.ElapsedGameTime.Milliseconds;
        }

        public void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ((Game1)game).spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // The alpha stays in the shared ScreenManager color after this draw.
            ScreenManager.screenColor.A = alpha;
            ScreenManager.screenPos.X = 0;
            ScreenManager.screenPos.Y = 0;
            
            spriteBatch.Draw(backGround,ScreenManager.screenPos, ScreenManager.screenColor);
            
            spriteBatch.End();
            
            
        }
    }
}
