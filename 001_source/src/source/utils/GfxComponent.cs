/*
 * Creates textures the size of the current back buffer: a ResolveTexture2D to copy the back buffer
 * into, or a RenderTarget2D to draw into. The caller chooses the mip levels and the format.
 */
using Microsoft.Xna.Framework.Graphics;

namespace fernEngine.utils
{
    // back-buffer sized targets for post effects
    public static class GfxComponent
    {
        public static ResolveTexture2D CreateResolveTexture(GraphicsDevice device, int numberLevels, SurfaceFormat format)
        {
            PresentationParameters pp = device.PresentationParameters;
            return new ResolveTexture2D(device, pp.BackBufferWidth, pp.BackBufferHeight, numberLevels, format);
        }

        public static RenderTarget2D CreateRenderTarget(GraphicsDevice device, int numberLevels, SurfaceFormat format)
        {
            PresentationParameters pp = device.PresentationParameters;
            return new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, numberLevels, format);
        }
    }
}
