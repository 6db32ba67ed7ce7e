// Stand-in for XNA 3.1 (see README): GraphicsDeviceManager. ApplyChanges makes (or resets) the device; no window.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Only ApplyChanges makes the device, and later calls reset it. XNA also registers the manager
    /// as IGraphicsDeviceManager, which this does not.
    /// </summary>
    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        public GraphicsDeviceManager(Game game) { game.Services.AddService(typeof(IGraphicsDeviceService), this); }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public bool PreferMultiSampling { get; set; }
        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;
        public DepthFormat PreferredDepthStencilFormat { get; set; } = DepthFormat.Depth24;

        public void ApplyChanges()
        {
            var pp = new PresentationParameters
            {
                BackBufferWidth = PreferredBackBufferWidth,
                BackBufferHeight = PreferredBackBufferHeight,
                BackBufferFormat = SurfaceFormat.Color,
                AutoDepthStencilFormat = PreferredDepthStencilFormat,
                MultiSampleType = PreferMultiSampling ? MultiSampleType.FourSamples : MultiSampleType.None,
            };
            if (GraphicsDevice == null) GraphicsDevice = new GraphicsDevice(pp);
            else GraphicsDevice.Reset(pp);
        }
    }
}
