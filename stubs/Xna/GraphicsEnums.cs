// Stand-in for XNA 3.1 (see README): the graphics enums the game names.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Each enum holds only some of XNA's members, so a cast to or from int need not give XNA's
    /// value.
    /// </summary>
    public enum SurfaceFormat { Unknown = -1, Color, Bgr32, Bgr565, Rgba64, Single, HalfSingle, HalfVector2, Vector2, HalfVector4, Vector4 }
    public enum DepthFormat { Unknown = -1, Depth15Stencil1, Depth16, Depth24, Depth24Stencil4, Depth24Stencil8, Depth24Stencil8Single, Depth32 }
    public enum MultiSampleType { None, NonMaskable, TwoSamples, FourSamples, EightSamples }
    public enum CullMode { None, CullClockwiseFace, CullCounterClockwiseFace }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }
    public enum DeviceType { Hardware, Reference, NullReference }
    [Flags] public enum TextureUsage { None = 0, Linear = 1, Tiled = 2, AutoGenerateMipMap = 4 }
    [Flags] public enum QueryUsages { None = 0, Filter = 1 }
    public enum PrimitiveType { PointList }
    public enum VertexElementFormat { Vector2, Vector3, Color }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, Normal, TextureCoordinate, Color }
    public enum ResourceType { DepthStencilBuffer, Texture2D, Texture3D, TextureCube, RenderTarget, VertexBuffer, IndexBuffer }
}
