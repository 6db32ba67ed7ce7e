// Stand-in for XNA 3.1 (see README): SpriteBatch checks Begin/End pairing; draws draw nothing.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Draw and DrawString check only that a batch is open. A null texture, font or text passes
    /// here, where XNA throws ArgumentNullException.
    /// </summary>
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    [Flags] public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 2 }

    public class SpriteBatch : GraphicsResource
    {
        bool begun;

        public SpriteBatch(GraphicsDevice graphicsDevice) { GraphicsDevice = graphicsDevice; }

        public void Begin() => Begin(SpriteBlendMode.AlphaBlend);
        public void Begin(SpriteBlendMode blendMode) => Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None);

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            if (begun) throw new InvalidOperationException("End must be called before Begin can be called again.");
            begun = true;
        }

        public void End()
        {
            InBatch();
            begun = false;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color) => InBatch();
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) => InBatch();

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) => InBatch();

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) => InBatch();

        void InBatch()
        {
            if (!begun) throw new InvalidOperationException("Begin must be called successfully before Draw or End.");
        }
    }
}
