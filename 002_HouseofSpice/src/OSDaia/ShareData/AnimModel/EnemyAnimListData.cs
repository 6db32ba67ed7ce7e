namespace OSDaia.ShareData.AnimModel
{
    /// <summary>
    /// The enemy models and their animation keys.
    /// </summary>
    public class EnemyAnimListData
    {
        public EnemyAnimData[] enemyList;
    }

    public class EnemyAnimData
    {
        public enum Type : short
        {
            TYPE_NORMAL = 0,
            TYPE_FLY = 1,
            TYPE_LIFE = 2,      // gives a life when shot
            TYPE_WEAPON = 3,    // thrown by another enemy
        }

        public int enemyID;
        public string enemyName;    // Models\Anim\<enemyName>
        public short enemyType;
        public float scale;
        public KeyFrameData[] keyFrameData;
    }

    // part of the "Take 001" clip
    public class KeyFrameData
    {
        public int keyStart;
        public int keyEnd;
        public bool isLooping;
    }
}
