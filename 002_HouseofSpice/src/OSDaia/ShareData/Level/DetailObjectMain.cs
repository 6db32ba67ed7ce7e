namespace OSDaia.ShareData.Level
{
    /// <summary>
    /// All object models that the levels place.
    /// </summary>
    public class DetailObjectMain
    {
        public DetailObjectDetail[] detailObjectList;
    }

    public class DetailObjectDetail
    {
        public int oID;
        public string objectName;       // Models\Level\Env\<objectName>
        public float objectFar;         // not drawn farther than this (0: always)
        public bool isUseAlpha;
        public bool isNotUseCullMode;
        public bool isIModel;           // may be drawn instanced
    }
}
