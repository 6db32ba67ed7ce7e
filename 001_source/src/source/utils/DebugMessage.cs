/*
 * Collects debug text in a static string that any code can append to through Add, and draws the
 * whole string in one SpriteBatch pass. Nothing here clears the text, so it keeps growing across
 * calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace fernEngine.utils
{
    public class DebugMessage
    {
        // 用來除錯的字串
        public static string message;
        SpriteFont font;
        SpriteBatch spriteBatch;
        GraphicsDevice graphicDevice;

        public DebugMessage(ContentManager content, SpriteBatch spriteBatch, GraphicsDevice graphicDevice)
        {
            font = content.Load<SpriteFont>("Arial");
            this.spriteBatch = spriteBatch;
            this.graphicDevice = graphicDevice;
        }

        public static void Add(string line)
        {
            // The message starts as null, which concatenation treats as empty, so the first line
            // needs no special case.
            message = message + line + "\n";
        }

        public void DrawMessage()
        {
            spriteBatch.Begin();
            // Because the text is drawn at a fixed offset, long output can run off the screen.
            spriteBatch.DrawString(font, message, new Vector2(33, 33), Color.White);
            spriteBatch.End();
        }
    }
}
