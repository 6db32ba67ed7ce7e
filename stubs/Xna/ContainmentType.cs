// Stand-in for XNA 3.1 (see README): ContainmentType and PlaneIntersectionType. Written from the game's calls.
namespace Microsoft.Xna.Framework
{
    public enum ContainmentType { Disjoint, Contains, Intersects }

    public enum PlaneIntersectionType { Front, Back, Intersecting }
}
