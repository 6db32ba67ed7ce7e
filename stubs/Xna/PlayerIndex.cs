// Stand-in for XNA 3.1 (see README): PlayerIndex.
namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }
}
