// Stand-in for XNA 3.1 (see README): Ray. Written from the game's calls.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Only the three tests the game calls are here. XNA's Ray also has Intersects(BoundingFrustum)
    /// and equality operators.
    /// </summary>
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }

        // Distances are in units of Direction's length; 0 when the ray starts inside.
        public float? Intersects(BoundingSphere sphere)
        {
            Vector3 m = sphere.Center - Position;
            float c = m.LengthSquared() - sphere.Radius * sphere.Radius;
            if (c <= 0) return 0f;
            float a = Direction.LengthSquared(), b = Vector3.Dot(m, Direction);
            float disc = b * b - a * c;
            if (disc < 0 || b <= 0) return null;
            return (b - (float)Math.Sqrt(disc)) / a;
        }

        public float? Intersects(BoundingBox box)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            if (!Slab(Position.X, Direction.X, box.Min.X, box.Max.X, ref tMin, ref tMax)) return null;
            if (!Slab(Position.Y, Direction.Y, box.Min.Y, box.Max.Y, ref tMin, ref tMax)) return null;
            if (!Slab(Position.Z, Direction.Z, box.Min.Z, box.Max.Z, ref tMin, ref tMax)) return null;
            if (tMax < 0) return null;
            return tMin < 0 ? 0f : tMin;
        }

        static bool Slab(float pos, float dir, float min, float max, ref float tMin, ref float tMax)
        {
            if (dir == 0) return pos >= min && pos <= max;
            float t1 = (min - pos) / dir, t2 = (max - pos) / dir;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            tMin = Math.Max(tMin, t1);
            tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }

        public float? Intersects(Plane plane)
        {
            float den = plane.DotNormal(Direction);
            if (den == 0) return null;
            float t = -plane.DotCoordinate(Position) / den;
            return t < 0 ? (float?)null : t;
        }
    }
}
