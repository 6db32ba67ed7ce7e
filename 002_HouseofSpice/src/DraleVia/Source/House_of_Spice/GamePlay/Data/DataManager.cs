/*
 * Holds level and shared game data in static fields so gameplay code can read it without passing
 * it around. initData fills all seven fields from the content pipeline. Each field stays null
 * until initData runs, so it must be called before any of them is read.
 */
using Microsoft.Xna.Framework.Content;
using OSDaia.ShareData.AnimModel;
using OSDaia.ShareData.Level;
using OSDaia.ShareData.Particle;
using OSDaia.ShareData.Waypoint;
namespace House_of_Spice.GamePlay.Data
{
    public class DataManager
    {
        public static FlyingCamDataCollector flyingCamDataCollector;
        public static ListObjectMain listObjectMain;
        public static DetailObjectMain mainObjectList;
        public static WaveWaypoint waveWaypoint;
        public static EnemyAnimListData enemyAnimListData;
        public static ParticleDateCollector particleDataCollector;
        public static ParticleGroupDataCollector particleGroupDataCollector;

        /// <summary>
        /// load common data
        /// </summary>
        /// <param name="gamePlayContent"></param>
        public static void initData(ContentManager gamePlayContent, int levelID)
        {
            // The flying-camera, object-list and waypoint assets are picked per level by appending
            // levelID to the asset name, so levelID 3 loads "Data\\Level\\waypoint3". The detail
            // object list, the animation list and both particle tables use fixed names and are the
            // same for every level.
            flyingCamDataCollector = gamePlayContent.Load<FlyingCamDataCollector>("Data\\Flycam\\cam" + levelID);
            listObjectMain = gamePlayContent.Load<ListObjectMain>("Data\\Level\\objectlist" + levelID);
            mainObjectList = gamePlayContent.Load<DetailObjectMain>("Data\\Level\\objectlist");
            waveWaypoint = gamePlayContent.Load<WaveWaypoint>("Data\\Level\\waypoint" + levelID);

            enemyAnimListData = gamePlayContent.Load<EnemyAnimListData>("Data\\animList");
            particleDataCollector = gamePlayContent.Load<ParticleDateCollector>("Data\\paricleData");
            particleGroupDataCollector = gamePlayContent.Load<ParticleGroupDataCollector>("Data\\paricleGroupData");
        }
    }
}
