/*
 * Draws a texture stretched over the whole viewport, either through every pass of a custom effect
 * or with plain SpriteBatch drawing. Blending is off in both cases, so the quad overwrites the
 * target.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace fernEngine.utils
{
    public static class SpriteBatchHelper
    {
        /// <summary>
        /// Full-screen quad of the texture through each pass of the effect.
        /// </summary>
        public static void DrawQuad(SpriteBatch spriteBatch, Texture2D texture, Effect effect)
        {
            Rectangle screen = ScreenRectangle(spriteBatch);
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                // Immediate mode sets SpriteBatch's state at Begin, so calling pass.Begin
                // afterwards puts the effect's shaders in place for the draw. SaveStateMode.None
                // leaves the changed render states behind, so 3D drawing afterwards needs them
                // reset, e.g. with FernRenderState.SetDefault3D.
                spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
                pass.Begin();
                spriteBatch.Draw(texture, screen, Color.White);
                spriteBatch.End();
                pass.End();
            }
            effect.End();
        }

        public static void DrawNoEffectQuad(SpriteBatch spriteBatch, Texture2D texture)
        {
            spriteBatch.Begin(SpriteBlendMode.None);
            spriteBatch.Draw(texture, ScreenRectangle(spriteBatch), Color.White);
            spriteBatch.End();
        }

        static Rectangle ScreenRectangle(SpriteBatch spriteBatch)
        {
            Viewport viewport = spriteBatch.GraphicsDevice.Viewport;
            return new Rectangle(0, 0, viewport.Width, viewport.Height);
        }
    }
}
