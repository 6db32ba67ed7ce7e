// Stand-in for XNA 3.1 (see README): textures, render targets, depth buffers and sprite fonts keep their sizes; no pixels.
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Holds no pixel data. Unlike XNA, it offers no way to read or write texel contents.
    /// </summary>
    public abstract class Texture : GraphicsResource { }

    // Content placeholder: <Width>64</Width><Height>64</Height>.
    public class Texture2D : Texture
    {
        Texture2D() { }

        /// <summary>
        /// Unlike XNA's public Texture2D constructors, this one is internal and only records its
        /// device and size. Code outside this assembly gets a texture only through content loading
        /// or a render target.
        /// </summary>
        internal Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
        }

        [ContentSerializer] public int Width { get; private set; }
        [ContentSerializer] public int Height { get; private set; }
    }

    public class ResolveTexture2D : Texture2D
    {
        /// <summary>
        /// numberLevels and format are dropped here. In XNA they set the texture's mip level count
        /// and surface format.
        /// </summary>
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height) { }
    }

    public abstract class RenderTarget : GraphicsResource
    {
        public int Width { get; protected set; }
        public int Height { get; protected set; }
        public SurfaceFormat Format { get; protected set; }
        public MultiSampleType MultiSampleType { get; protected set; }
    }

    public class RenderTarget2D : RenderTarget
    {
        readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : this(graphicsDevice, width, height, numberLevels, format, MultiSampleType.None, 0) { }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            Format = format;
            MultiSampleType = multiSampleType;
            texture = new Texture2D(graphicsDevice, width, height);
        }

        public Texture2D GetTexture() => texture;
    }

    public class DepthStencilBuffer : GraphicsResource
    {
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            Format = format;
        }

        public int Width { get; }
        public int Height { get; }
        public DepthFormat Format { get; }
    }

    // Content placeholder: <LineSpacing>20</LineSpacing>.
    public sealed class SpriteFont
    {
        SpriteFont() { }

        public int LineSpacing { get; set; }
    }
}
