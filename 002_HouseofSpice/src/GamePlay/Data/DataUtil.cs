/*
 * Looks up static game data held on DataManager: an object's detail by oID, particle settings by
 * name, and the enemy model name, animation data and key frames for one wave entry. Each lookup is
 * a linear scan of the matching table. When nothing matches, each method falls back in its own
 * way: the first object detail, a freshly built ParticleData, the first enemy entry, or null.
 */
using System;
using OSDaia.ShareData.Level;
using OSDaia.ShareData.Particle;
using OSDaia.ShareData.AnimModel;
using House_of_Spice.GamePlay.Data;

namespace House_of_Spice.GamePlay.Data
{
    public class DataUtil
    {
        /// <summary>
        /// Returns the first entry whose oID matches. With no match it returns element 0 rather
        /// than null, so an unknown id quietly yields the first object's detail, and an empty list
        /// throws.
        /// </summary>
        public static DetailObjectDetail getDetailObjectDetail(int oID)
        {
            DetailObjectMain detailObjectMain = DataManager.mainObjectList;
            for (int i = 0; i < detailObjectMain.detailObjectList.Length; i++)
            {
                if (detailObjectMain.detailObjectList[i].oID == oID)
                {
                    return detailObjectMain.detailObjectList[i];
                }
            }
            return detailObjectMain.detailObjectList[0];
        }
        /// <summary>
        /// Starts from a new ParticleData, so an unmatched name returns that default rather than
        /// null. The loop stops at the first name match.
        /// </summary>
        public static ParticleData getParDataByName(String name)
        {
            ParticleData par = new ParticleData();
            ParticleDateCollector particleData = DataManager.particleDataCollector;
            for (int i = 0; i < particleData.particleData.Length; i++)
            {
                if (particleData.particleData[i].name == name)
                {
                    par = particleData.particleData[i];
                    break;
                }
            }
            return par;
        }
        /// <summary>
        /// index selects an entry in DataManager.waveWaypoint.waveList, and that entry's model
        /// value is compared with each enemyID. The loop never breaks, so if several enemies share
        /// an id the last one wins. With no match the result is null.
        /// </summary>
        public static string GetModelName(int index)
        {
            string modelName=null;
            EnemyAnimListData enemyAnimListData = DataManager.enemyAnimListData;
            for (int i = 0; i < enemyAnimListData.enemyList.Length; i++)
            {
                if (DataManager.waveWaypoint.waveList[index].model == enemyAnimListData.enemyList[i].enemyID)
                {
                    modelName = enemyAnimListData.enemyList[i].enemyName;
                }
            }
            return modelName;
        }
        public static EnemyAnimData GetEnemyData(int index)
        {
            // Seeded with the first enemy, so an unmatched model still returns data. As in
            // GetModelName, the last matching entry wins.
            EnemyAnimData enemyAnimData = DataManager.enemyAnimListData.enemyList[0];
            for (int i = 0; i < DataManager.enemyAnimListData.enemyList.Length; i++)
            {
                if (DataManager.waveWaypoint.waveList[index].model == DataManager.enemyAnimListData.enemyList[i].enemyID)
                {
                    enemyAnimData = DataManager.enemyAnimListData.enemyList[i];
                }
            }
            return enemyAnimData;
        }
        public static KeyFrameData[] GetModelKeyFrame(int index)
        {
            // Stays null when no enemyID equals the wave entry's model.
            KeyFrameData[] modelKeyFrameData=null;
            for (int i = 0; i < DataManager.enemyAnimListData.enemyList.Length; i++)
            {
                if (DataManager.waveWaypoint.waveList[index].model == DataManager.enemyAnimListData.enemyList[i].enemyID)
                {
                    modelKeyFrameData = DataManager.enemyAnimListData.enemyList[i].keyFrameData;
                }
            }
            return modelKeyFrameData;
        }
	
    }
}
