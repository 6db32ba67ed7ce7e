using Microsoft.Xna.Framework;
using House_of_Spice.GamePlay;

namespace OSDaia.ShareData.Level
{
    /// <summary>
    /// The camera path of a level: the camera flies from point to point.
    /// </summary>
    public class FlyingCamDataCollector
    {
        public FlyingCamData[] flyingCamList;
    }

    public class FlyingCamData
    {
        public Vector3 position;
        public Vector3 target;
        public float time;                  // ms to reach this point from the previous one
        public MovingCamType movingCamType; // how that stretch is flown
    }
}
