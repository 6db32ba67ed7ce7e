// Stand-in for XNA 3.1 (see README): BoundingSphere. Written from the game's calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        // The radius grows by the largest scale among the matrix's three axes.
        public BoundingSphere Transform(Matrix matrix)
        {
            float sx = matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12 + matrix.M13 * matrix.M13;
            float sy = matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22 + matrix.M23 * matrix.M23;
            float sz = matrix.M31 * matrix.M31 + matrix.M32 * matrix.M32 + matrix.M33 * matrix.M33;
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * (float)Math.Sqrt(Math.Max(sx, Math.Max(sy, sz))));
        }

        #region Creation

        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional)
        {
            Vector3 offset = additional.Center - original.Center;
            float dist = offset.Length();
            if (dist + additional.Radius <= original.Radius) return original;
            if (dist + original.Radius <= additional.Radius) return additional;
            float radius = (dist + original.Radius + additional.Radius) * 0.5f;
            return new BoundingSphere(original.Center + offset * ((radius - original.Radius) / dist), radius);
        }

        public static BoundingSphere CreateFromBoundingBox(BoundingBox box)
        {
            Vector3 center = (box.Min + box.Max) * 0.5f;
            return new BoundingSphere(center, Vector3.Distance(center, box.Max));
        }

        // Centred on the box around the points; the radius reaches the farthest point.
        public static BoundingSphere CreateFromPoints(IEnumerable<Vector3> points)
        {
            List<Vector3> list = new List<Vector3>(points);
            BoundingSphere sphere = CreateFromBoundingBox(BoundingBox.CreateFromPoints(list));
            sphere.Radius = 0;
            foreach (Vector3 p in list)
                sphere.Radius = Math.Max(sphere.Radius, Vector3.Distance(sphere.Center, p));
            return sphere;
        }

        #endregion

        #region Tests

        public ContainmentType Contains(Vector3 point) =>
            (point - Center).LengthSquared() <= Radius * Radius ? ContainmentType.Contains : ContainmentType.Disjoint;

        public ContainmentType Contains(BoundingSphere sphere)
        {
            float dist = Vector3.Distance(Center, sphere.Center);
            if (dist > Radius + sphere.Radius) return ContainmentType.Disjoint;
            return dist + sphere.Radius <= Radius ? ContainmentType.Contains : ContainmentType.Intersects;
        }

        public ContainmentType Contains(BoundingBox box)
        {
            if (!box.Intersects(this)) return ContainmentType.Disjoint;
            foreach (Vector3 corner in box.GetCorners())
                if (Contains(corner) == ContainmentType.Disjoint) return ContainmentType.Intersects;
            return ContainmentType.Contains;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            float r = Radius + sphere.Radius;
            return (Center - sphere.Center).LengthSquared() <= r * r;
        }

        public bool Intersects(BoundingBox box) => box.Intersects(this);
        public float? Intersects(Ray ray) => ray.Intersects(this);

        #endregion
    }
}
