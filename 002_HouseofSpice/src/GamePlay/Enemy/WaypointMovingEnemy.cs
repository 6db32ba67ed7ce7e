/*
 * Builds and drives the waypoint-following enemies listed in DataManager.waveWaypoint. Each wave
 * entry with more than one waypoint becomes either a MovingEnemy or, for weapon-type entries, a
 * MovingEnemyWeapon tied to the MovingEnemy whose mID equals its pID. LoadAllData runs once from
 * the constructor and creates the non-weapon enemies first, so each weapon can find its parent.
 * Update, Draw, DrawShadow and Restart walk both lists up to the static totals. Update2 advances
 * only the CameraWeapon that shares those lists.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using House_of_Spice.GamePlay.Data;
using fernEngine.camera;
using fernEngine.physics;

namespace House_of_Spice.GamePlay.Enemy
{
    public class WaypointMovingEnemy
    {
        Game game;
        ContentManager gamePlayContent;
        public List<MovingEnemy> movingEnemies;
        public List<MovingEnemyWeapon> movingEnemyWeapon;
        /// <summary>
        /// Static, so every instance shares these counts and sees the values from the latest
        /// LoadAllData; the loops below use them rather than the list counts.
        /// </summary>
        public static int totalEnemy, totalEnemyWeapon, shadowDrawCount;
        private CameraWeapon cameraWeapon;

        public WaypointMovingEnemy(Game game, ContentManager gamePlayContent)
        {
            this.game = game;
            this.gamePlayContent = gamePlayContent;
            movingEnemies = new List<MovingEnemy>();
            movingEnemyWeapon = new List<MovingEnemyWeapon>();
            LoadAllData();
            // CameraWeapon receives the two list objects themselves, so it sees the same entries
            // this class updates and draws.
            cameraWeapon = new CameraWeapon(game, movingEnemyWeapon, movingEnemies);
        }

        public void Restart()
        {
            for (int i = 0; i < totalEnemy; i++)
            {
                movingEnemies[i].Restart();
            }

            for (int i = 0; i < totalEnemyWeapon; i++)
            {
                movingEnemyWeapon[i].Restart();
            }
        }
        
        private void LoadAllData()
        {
            movingEnemies.Clear();
  
            for (int i = 0; i < DataManager.waveWaypoint.waveList.Length; i++)
            {
                if (DataManager.waveWaypoint.waveList[i].waypointList == null)
                    continue;

                // Entries with a single waypoint are skipped, because movement always needs a
                // current point and a next point.
                if (DataManager.waveWaypoint.waveList[i].waypointList.Length > 1)
                {
                    OSDaia.ShareData.AnimModel.EnemyAnimData enemyAnimData = DataUtil.GetEnemyData(i);
                    if (enemyAnimData == null)
                        return;

                    // This first pass takes only non-weapon entries, so every possible parent
                    // already exists before the weapon pass looks it up.
                    if (enemyAnimData.enemyType != (short)OSDaia.ShareData.AnimModel.EnemyAnimData.Type.TYPE_WEAPON)
                    {
                        MovingEnemy meEnemy = new MovingEnemy(game, DataManager.waveWaypoint.waveList[i], enemyAnimData, gamePlayContent);
                        movingEnemies.Add(meEnemy);
                    }
                }
            }

            for (int i = 0; i < DataManager.waveWaypoint.waveList.Length; i++)
            {
                if (DataManager.waveWaypoint.waveList[i].waypointList == null)
                    continue;

                if (DataManager.waveWaypoint.waveList[i].waypointList.Length > 1)
                {
                    OSDaia.ShareData.AnimModel.EnemyAnimData enemyAnimData = DataUtil.GetEnemyData(i);
                    if (enemyAnimData == null)
                        return;

                    if (enemyAnimData.enemyType == (short)OSDaia.ShareData.AnimModel.EnemyAnimData.Type.TYPE_WEAPON)
                    {
                        // The weapon entry's pID names the mID of the MovingEnemy it belongs to.
                        MovingEnemy meEnemy = GetMovingEnemyByID(DataManager.waveWaypoint.waveList[i].pID);

                        MovingEnemyWeapon meEnemyWeapon = new MovingEnemyWeapon(game, DataManager.waveWaypoint.waveList[i], enemyAnimData, gamePlayContent, meEnemy);
                        movingEnemyWeapon.Add(meEnemyWeapon);
                    }
                }
            }

            totalEnemy = movingEnemies.Count;
            totalEnemyWeapon = movingEnemyWeapon.Count;
        }

        private MovingEnemy GetMovingEnemyByID(int id)
        {
            for (int i = 0; i < movingEnemies.Count; i++)
            {
                if (movingEnemies[i].enemyWaypoint.mID == id)
                    return movingEnemies[i];
            }
            // If no enemy's mID matches, the first enemy in the list becomes the parent.
            return movingEnemies[0];
        }

        /// <summary>
        /// Advances only CameraWeapon; the enemies and weapons themselves move in Update.
        /// </summary>
        public void Update2(Camera camera, GameTime gameTime)
        {
            cameraWeapon.Update(gameTime, camera);
        }

        public void Update(Camera camera, GameTime gameTime)
        {
            for (int i = 0; i < totalEnemy; i++)
            {
                movingEnemies[i].Update(camera, gameTime);
            }

            for (int i = 0; i < totalEnemyWeapon; i++)
            {
                movingEnemyWeapon[i].Update(camera, gameTime);
            }
        }

        public void DrawShadow(Camera camera, GameTime gameTime)
        {
            shadowDrawCount = 0;
            for (int i = 0; i < totalEnemy; i++)
            {
                // The shared counter is checked before each enemy, so shadow drawing stops once it
                // is above 3; any rise made during DrawShadowMap counts at the next check.
                if (shadowDrawCount > 3) return;
                movingEnemies[i].DrawShadowMap(camera, false);
            }
        }
        
        public void Draw(Camera camera, GameTime gameTime)
        {
            for (int i = 0; i < totalEnemy; i++)
            {
                movingEnemies[i].Draw(camera);
            }

            for (int i = 0; i < totalEnemyWeapon; i++)
            {
                movingEnemyWeapon[i].Draw(camera);
            }
        }
    }
}
