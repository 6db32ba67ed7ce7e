using Microsoft.Xna.Framework.Graphics;

namespace fernEngine.utils
{
    public static class FernRenderState
    {
        // 3D state after SpriteBatch or anything else changed it
        public static void SetDefault3D(GraphicsDevice device)
        {
            device.RenderState.DepthBufferEnable = true;
            SetDefault3DFromAlphaBlenModel(device);
        }

        // back from an alpha blended model (its technique set the blend states)
        public static void SetDefault3DFromAlphaBlenModel(GraphicsDevice device)
        {
            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.AlphaTestEnable = false;
            device.RenderState.DepthBufferWriteEnable = true;
            device.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
        }
    }
}
