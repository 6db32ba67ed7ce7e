// Stand-in for XNA 3.1 (see README): BoundingFrustum. Written from the game's calls.
namespace Microsoft.Xna.Framework
{
    // Planes come from a view-projection matrix (clip space: -w <= x, y <= w, 0 <= z <= w);
    // their normals point out of the frustum.
    public class BoundingFrustum
    {
        Matrix matrix;
        readonly Plane[] planes = new Plane[6];
        readonly Vector3[] corners = new Vector3[8];

        public BoundingFrustum(Matrix value) { Matrix = value; }

        public Matrix Matrix
        {
            get => matrix;
            set
            {
                matrix = value;
                Matrix m = value;
                planes[0] = Outward(-m.M13, -m.M23, -m.M33, -m.M43);                                       // near: z >= 0
                planes[1] = Outward(m.M13 - m.M14, m.M23 - m.M24, m.M33 - m.M34, m.M43 - m.M44);           // far: z <= w
                planes[2] = Outward(-m.M11 - m.M14, -m.M21 - m.M24, -m.M31 - m.M34, -m.M41 - m.M44);       // left: x >= -w
                planes[3] = Outward(m.M11 - m.M14, m.M21 - m.M24, m.M31 - m.M34, m.M41 - m.M44);           // right: x <= w
                planes[4] = Outward(m.M12 - m.M14, m.M22 - m.M24, m.M32 - m.M34, m.M42 - m.M44);           // top: y <= w
                planes[5] = Outward(-m.M12 - m.M14, -m.M22 - m.M24, -m.M32 - m.M34, -m.M42 - m.M44);       // bottom: y >= -w
                corners[0] = Meet(Near, Left, Top);
                corners[1] = Meet(Near, Right, Top);
                corners[2] = Meet(Near, Right, Bottom);
                corners[3] = Meet(Near, Left, Bottom);
                corners[4] = Meet(Far, Left, Top);
                corners[5] = Meet(Far, Right, Top);
                corners[6] = Meet(Far, Right, Bottom);
                corners[7] = Meet(Far, Left, Bottom);
            }
        }

        public Plane Near => planes[0];
        public Plane Far => planes[1];
        public Plane Left => planes[2];
        public Plane Right => planes[3];
        public Plane Top => planes[4];
        public Plane Bottom => planes[5];

        static Plane Outward(float a, float b, float c, float d) => Plane.Normalize(new Plane(a, b, c, d));

        static Vector3 Meet(Plane p1, Plane p2, Plane p3)
        {
            Vector3 c23 = Vector3.Cross(p2.Normal, p3.Normal);
            return (-p1.D * c23 - p2.D * Vector3.Cross(p3.Normal, p1.Normal) - p3.D * Vector3.Cross(p1.Normal, p2.Normal))
                / Vector3.Dot(p1.Normal, c23);
        }

        // Near 4 then far 4, each: top-left, top-right, bottom-right, bottom-left.
        public Vector3[] GetCorners() => (Vector3[])corners.Clone();
        public void GetCorners(Vector3[] corners) => this.corners.CopyTo(corners, 0);

        #region Tests

        public ContainmentType Contains(Vector3 point)
        {
            foreach (Plane p in planes)
                if (p.DotCoordinate(point) > 0) return ContainmentType.Disjoint;
            return ContainmentType.Contains;
        }

        public ContainmentType Contains(BoundingSphere sphere)
        {
            ContainmentType result = ContainmentType.Contains;
            foreach (Plane p in planes)
            {
                float dist = p.DotCoordinate(sphere.Center);
                if (dist > sphere.Radius) return ContainmentType.Disjoint;
                if (dist > -sphere.Radius) result = ContainmentType.Intersects;
            }
            return result;
        }

        public ContainmentType Contains(BoundingBox box)
        {
            ContainmentType result = ContainmentType.Contains;
            foreach (Plane p in planes)
            {
                PlaneIntersectionType side = p.Intersects(box);
                if (side == PlaneIntersectionType.Front) return ContainmentType.Disjoint;
                if (side == PlaneIntersectionType.Intersecting) result = ContainmentType.Intersects;
            }
            return result;
        }

        public bool Intersects(BoundingSphere sphere) => Contains(sphere) != ContainmentType.Disjoint;
        public bool Intersects(BoundingBox box) => Contains(box) != ContainmentType.Disjoint;

        #endregion
    }
}
