// Stand-in for XNA 3.1 (see README): Plane (Normal . p + D = 0). Written from the game's calls.
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Only the members the game calls are here. XNA's Plane also has Dot, Transform and an
    /// intersection test against a BoundingFrustum, which this lacks.
    /// </summary>
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }
        public Plane(float a, float b, float c, float d) { Normal = new Vector3(a, b, c); D = d; }
        public Plane(Vector4 value) { Normal = new Vector3(value.X, value.Y, value.Z); D = value.W; }

        // Normal faces the side from which a, b, c run counter-clockwise.
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            Normal = Vector3.Normalize(Vector3.Cross(point2 - point1, point3 - point1));
            D = -Vector3.Dot(Normal, point1);
        }

        public void Normalize()
        {
            float inv = 1f / Normal.Length();
            Normal *= inv;
            D *= inv;
        }

        public static Plane Normalize(Plane value)
        {
            value.Normalize();
            return value;
        }

        public float DotCoordinate(Vector3 value) => Vector3.Dot(Normal, value) + D;
        public float DotNormal(Vector3 value) => Vector3.Dot(Normal, value);

        // Front: wholly on the side the normal points to.
        public PlaneIntersectionType Intersects(BoundingBox box)
        {
            Vector3 near, far;
            near.X = Normal.X >= 0 ? box.Min.X : box.Max.X; far.X = Normal.X >= 0 ? box.Max.X : box.Min.X;
            near.Y = Normal.Y >= 0 ? box.Min.Y : box.Max.Y; far.Y = Normal.Y >= 0 ? box.Max.Y : box.Min.Y;
            near.Z = Normal.Z >= 0 ? box.Min.Z : box.Max.Z; far.Z = Normal.Z >= 0 ? box.Max.Z : box.Min.Z;
            if (DotCoordinate(near) > 0) return PlaneIntersectionType.Front;
            if (DotCoordinate(far) < 0) return PlaneIntersectionType.Back;
            return PlaneIntersectionType.Intersecting;
        }

        public PlaneIntersectionType Intersects(BoundingSphere sphere)
        {
            float dist = DotCoordinate(sphere.Center);
            if (dist > sphere.Radius) return PlaneIntersectionType.Front;
            if (dist < -sphere.Radius) return PlaneIntersectionType.Back;
            return PlaneIntersectionType.Intersecting;
        }
    }
}
