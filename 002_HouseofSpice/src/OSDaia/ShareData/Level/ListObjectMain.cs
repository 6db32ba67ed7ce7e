using Microsoft.Xna.Framework;

namespace OSDaia.ShareData.Level
{
    /// <summary>
    /// A level's object list: placed objects, its water and its main light.
    /// </summary>
    public class ListObjectMain
    {
        public ListObjectDetail[] listObjDetailList;
        public WaterEffectData waterEffectData;
        public LightMainData lightMainData;
    }

    // one placed object of the level
    public class ListObjectDetail
    {
        public int oID;         // DetailObjectDetail.oID
        public int lID;         // id of this placement
        public short groupID;   // instance group
        public float posX, posY, posZ;
        public float rotX, rotY, rotZ;
        public float scale;
        public bool isCastShadow;
    }

    // water plane y = waterHeight
    public class WaterEffectData
    {
        public float waterHeight;
        public float waterSize;     // width of the water model (x and z scale)
        public float waveLength;
        public float waveHeight;
        public float windForce;
        public Vector3 windDirection;
    }

    public class LightMainData
    {
        public float camFar;        // far plane of the game camera
    }
}
