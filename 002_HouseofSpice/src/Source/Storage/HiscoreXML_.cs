/*
 * Holds four ints, level1 to level4, each marked with ContentSerializer for XML serialization.
 */
using Microsoft.Xna.Framework.Content;

namespace House_of_Spice.Storage
{
    public class HiscoreXML 
    {
        [ContentSerializer]
        public int level1;

        [ContentSerializer]
        public int level2;

        [ContentSerializer]
        public int level3;

        [ContentSerializer]
        public int level4;

    }
}
