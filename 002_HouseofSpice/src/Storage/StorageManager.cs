/*
 * Holds the saved settings, a sound switch and one player record for each of four players, each
 * field marked for content serialization.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using House_of_Spice.MyGamePad;

namespace House_of_Spice.Storage
{
    public class MyGameConfigXML
    {
        /// <summary>
        /// LevelSelectScreen plays its menu song only when this is true.
        /// </summary>
        [ContentSerializer]
        public bool SoundEnable;

        [ContentSerializer]
        public PlayerDataXML player1;

        [ContentSerializer]
        public PlayerDataXML player2;

        [ContentSerializer]
        public PlayerDataXML player3;

        [ContentSerializer]
        public PlayerDataXML player4;
    }
}
