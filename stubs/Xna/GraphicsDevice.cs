// Stand-in for XNA 3.1 (see README): GraphicsDevice and its state (viewport, render targets, render state, vertex declaration). No pixels.
using System;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The device here only keeps state. Reset just builds a new depth buffer and resets the
    /// viewport to the back buffer, and it raises none of XNA's DeviceResetting, DeviceReset or
    /// DeviceLost events.
    /// </summary>
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public abstract class GraphicsResource : IDisposable, IContentLoaded
    {
        public GraphicsDevice GraphicsDevice { get; internal set; }
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Dispose only sets the flag. Unlike XNA, it frees nothing and raises no Disposing event.
        /// </summary>
        public void Dispose() => IsDisposed = true;

        void IContentLoaded.Loaded(ContentManager manager)
        {
            GraphicsDevice = manager.GraphicsDevice;
            Loaded();
        }

        internal virtual void Loaded() { }
    }

    public class GraphicsDevice
    {
        /// <summary>
        /// This constructor is internal, so only code in this assembly can build a device, while
        /// XNA gives GraphicsDevice a public constructor.
        /// </summary>
        internal GraphicsDevice(PresentationParameters presentationParameters) { Reset(presentationParameters); }

        internal void Reset(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters;
            DepthStencilBuffer = new DepthStencilBuffer(this, presentationParameters.BackBufferWidth,
                presentationParameters.BackBufferHeight, presentationParameters.AutoDepthStencilFormat);
            SetRenderTarget(0, null);
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public DisplayMode DisplayMode => GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
        public Viewport Viewport { get; set; }
        public RenderState RenderState { get; } = new RenderState();
        public TextureCollection Textures { get; } = new TextureCollection();
        public DepthStencilBuffer DepthStencilBuffer { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        public void Clear(Color color) { }
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }

        // Setting target 0 resets the viewport to the whole target (the back buffer for null), as XNA 3.1 does.
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            if (renderTargetIndex == 0)
                Viewport = new Viewport
                {
                    Width = renderTarget?.Width ?? PresentationParameters.BackBufferWidth,
                    Height = renderTarget?.Height ?? PresentationParameters.BackBufferHeight,
                    MaxDepth = 1,
                };
        }

        public void ResolveBackBuffer(ResolveTexture2D resolveTarget) { }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
            if (VertexDeclaration == null) throw new InvalidOperationException("A vertex declaration must be set before drawing.");
        }
    }

    // The device reads nothing of a vertex's layout here: the elements only have to be given.
    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat,
            VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex) { }
    }

    public class VertexDeclaration : GraphicsResource
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { GraphicsDevice = graphicsDevice; }
    }

    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }
        public float AspectRatio => Height == 0 ? 0 : (float)Width / Height;

        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Vector3 v = Transform(source, world * view * projection);
            return new Vector3((v.X + 1) * 0.5f * Width + X, (1 - v.Y) * 0.5f * Height + Y, v.Z * (MaxDepth - MinDepth) + MinDepth);
        }

        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            var v = new Vector3((source.X - X) / Width * 2 - 1, 1 - (source.Y - Y) / Height * 2, (source.Z - MinDepth) / (MaxDepth - MinDepth));
            return Transform(v, Matrix.Invert(world * view * projection));
        }

        // Row vector (x, y, z, 1) times m, divided by w.
        static Vector3 Transform(Vector3 v, Matrix m)
        {
            float w = v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + m.M44;
            return new Vector3((v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41) / w,
                               (v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42) / w,
                               (v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43) / w);
        }
    }

    public class RenderState
    {
        public CullMode CullMode { get; set; } = CullMode.CullCounterClockwiseFace;
        public bool AlphaBlendEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public bool PointSpriteEnable { get; set; }
    }

    public sealed class TextureCollection
    {
        readonly Texture[] textures = new Texture[16];

        public Texture this[int index]
        {
            get => textures[index];
            set => textures[index] = value;
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
        public DepthFormat AutoDepthStencilFormat { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
    }

    public class DisplayMode
    {
        internal DisplayMode(int width, int height, SurfaceFormat format)
        {
            Width = width;
            Height = height;
            Format = format;
        }

        public int Width { get; }
        public int Height { get; }
        public SurfaceFormat Format { get; }
    }

    // One adapter showing 1280x720; every format check passes.
    public sealed class GraphicsAdapter
    {
        GraphicsAdapter() { }

        public static GraphicsAdapter DefaultAdapter { get; } = new GraphicsAdapter();
        public DisplayMode CurrentDisplayMode { get; } = new DisplayMode(1280, 720, SurfaceFormat.Color);

        public bool CheckDeviceFormat(DeviceType deviceType, SurfaceFormat adapterFormat, TextureUsage usage,
            QueryUsages queryUsages, ResourceType resourceType, SurfaceFormat checkFormat) => true;

        public bool CheckDepthStencilMatch(DeviceType deviceType, SurfaceFormat adapterFormat,
            SurfaceFormat renderTargetFormat, DepthFormat depthStencilFormat) => true;
    }
}
