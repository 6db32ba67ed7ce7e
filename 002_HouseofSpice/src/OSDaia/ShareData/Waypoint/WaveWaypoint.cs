namespace OSDaia.ShareData.Waypoint
{
    /// <summary>
    /// The enemies of a level, each on its own waypoints.
    /// </summary>
    public class WaveWaypoint
    {
        public EnemyWaypoint[] waveList;
    }

    public class EnemyWaypoint
    {
        public int mID;             // id of this enemy
        public int pID;             // a weapon's owner (mID)
        public int model;           // EnemyAnimData.enemyID
        public short movingType;    // 1: flies at the camera
        public float delayTime;     // ms before it appears
        public float endTime;       // ms when it leaves
        public bool isLooping;
        public int startIndex;      // waypoint to loop back to
        public WaypointData[] waypointList;
    }

    public class WaypointData
    {
        public float posX, posY, posZ;
        public float rotX, rotY, rotZ;
        public float speed;
        public int anim;            // index into EnemyAnimData.keyFrameData
    }
}
