/*
 * Pairs an XACT cue with a world position and a play flag; it starts at the origin, not playing,
 * with no cue assigned.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace House_of_Spice.Sound
{
    public class Cue3D
    {
        public Cue Cue;
        public Vector3 position;

        public bool isPlay;

        public Cue3D()
        {
            position = Vector3.Zero;
            isPlay = false;
        }
    }
}
