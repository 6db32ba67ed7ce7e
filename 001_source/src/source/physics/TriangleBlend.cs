using Microsoft.Xna.Framework;

namespace fernEngine.physics
{
    /// <summary>
    /// One triangle of a skinned mesh (mesh.Tag holds TriangleBlend[]):
    /// its three points with their bone indices and weights.
    /// </summary>
    public class TriangleBlend
    {
        public Vector3[] points = new Vector3[3];
        public Vector4[] blendIndices = new Vector4[3];
        public Vector4[] blendWeights = new Vector4[3];
    }
}
