/*
 * Holds a bool, a float and a short, each marked with ContentSerializer.
 */
using Microsoft.Xna.Framework.Content;

namespace House_of_Spice.Storage
{
    public class PlayerDataXML
    {
        [ContentSerializer]
        public bool isInvert;

        [ContentSerializer]
        public float curSpeed;

        [ContentSerializer]
        public short curIndex;
    }
}
