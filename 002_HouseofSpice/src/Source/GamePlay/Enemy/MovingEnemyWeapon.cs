/*
 * Weapon enemy that follows a waypoint path on a timeline. Each Update adds the frame's
 * milliseconds to curTime, and nothing moves or draws before delayTime. The weapon dies after
 * endTime, at the end of a non-looping path, or on activation if its parent MovingEnemy is already
 * dead. In between it walks from waypoint curIndex toward curIndex + 1 in speed-scaled steps and
 * snaps to the next waypoint when a step would pass it. Restart rewinds to the first segment.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using OSDaia.ShareData.Waypoint;
using fernEngine.camera;

namespace House_of_Spice.GamePlay.Enemy
{
    public class MovingEnemyWeapon : BaseEnemyWeapon
    {
        private const int numExplotion = 30, numExplotionSmoke = 20;
      
        private EnemyWaypoint enemyWaypoint;
        MovingEnemy movingEnemy;

        /// <summary>
        /// Start of the current segment, which runs from waypoint curIndex to curIndex + 1.
        /// </summary>
        int curIndex;


        /// <summary>
        /// Milliseconds since construction or Restart, compared against delayTime and endTime.
        /// </summary>
        public float curTime;
        Vector3 curPos, nextPos;
        Vector3 direction;

        public bool isDead, startFire;
        float mulFactor;
        int waypointLen;

        public MovingEnemyWeapon(Game game, OSDaia.ShareData.AnimModel.EnemyAnimData enemyData, ContentManager content)
            : base(game, enemyData, content)
        {
        }

        public void Restart()
        {
            curIndex = 0;
            curTime = 0;
            // Needs at least two waypoints, because the segment end is read at curIndex + 1.
            GetPosition(curIndex, ref curPos);
            GetPosition(curIndex + 1, ref nextPos);
            isDead = false;
            startFire = false;
        }

        public MovingEnemyWeapon(Game game, EnemyWaypoint enemyWaypoint, 
            OSDaia.ShareData.AnimModel.EnemyAnimData enemyData, 
            ContentManager content, MovingEnemy movingEnemy)
            : base(game, enemyData, content)
        {
            this.enemyWaypoint = enemyWaypoint;
       
            curIndex = 0;
            curTime = 0;
            GetPosition(curIndex, ref curPos);
            GetPosition(curIndex + 1, ref nextPos);

            isDead = false;
            startFire = false;

            this.movingEnemy = movingEnemy;

            waypointLen = enemyWaypoint.waypointList.Length;
        }

        /// <summary>
        /// Returns true only while the weapon is alive and its delay has passed.
        /// </summary>
        public bool IsAbleToCheckCollis()
        {
            bool enabled = true;
            if (isDead) enabled = false;
            else if (curTime < enemyWaypoint.delayTime) enabled = false;
            return enabled;
        }

        private void GetPosition(int index,ref Vector3 pos)
        {
            pos.X = enemyWaypoint.waypointList[index].posX;
            pos.Y = enemyWaypoint.waypointList[index].posY;
            pos.Z = enemyWaypoint.waypointList[index].posZ;
        }
        
        public override void Update(Camera camera, GameTime gameTime)
        {
            if (isDead) { return; }

            // TimeSpan.Milliseconds is just the millisecond part (0 to 999) of the frame time,
            // which equals the whole elapsed time for any frame under one second.
            curTime += (float)(gameTime.ElapsedGameTime.Milliseconds);
            if (curTime < enemyWaypoint.delayTime) { return; }

            if (!startFire) // right after delaytime, start fire
            {
                // The parent's death is checked only on this first active frame; if the parent
                // dies later, the weapon keeps going.
                if (movingEnemy.isDead)
                    isDead = true;

                startFire = true;
            }

            if (curTime > enemyWaypoint.endTime)
            {
                isDead = true;
                return;
            }

            direction.X = nextPos.X - curPos.X;
            direction.Y = nextPos.Y - curPos.Y;
            direction.Z = nextPos.Z - curPos.Z;
         
            // When one step's speed exceeds the remaining distance, the weapon jumps to the next
            // waypoint instead of stepping; for example, speed 5 with 3 units left snaps to the
            // next point.
            if (enemyWaypoint.waypointList[curIndex].speed > direction.Length())
            {
                // waypointLen - 2 is the start of the last segment; when looping, startIndex must
                // be at most waypointLen - 2 so that startIndex + 1 exists.
                if (curIndex == (waypointLen - 2))
                {
                    if (enemyWaypoint.isLooping)
                    {
                        curIndex = enemyWaypoint.startIndex;
                    }
                    else
                    {
                        isDead = true;
                    }
                }
                else
                {
                    curIndex=curIndex+1;
                }
               
                // curPos snaps onto the new segment start, so a loop moves the weapon straight to
                // the startIndex waypoint.
                GetPosition(curIndex, ref curPos);
                GetPosition(curIndex + 1, ref nextPos);
            }
            else
            {
                direction.Normalize();
                direction.Normalize();

                // Step length is speed × elapsed ms × 0.062; speed 2 over a 16 ms frame moves 2 ×
                // 16 × 0.062 = 1.984 units.
                mulFactor=(float)enemyWaypoint.waypointList[curIndex].speed * gameTime.ElapsedGameTime.Milliseconds * movingFactor;
                curPos.X = curPos.X + direction.X * mulFactor;
                curPos.Y = curPos.Y + direction.Y * mulFactor;
                curPos.Z = curPos.Z + direction.Z * mulFactor;
            }
           
            // World is rebuilt from the translation alone, so no rotation is applied here;
            // base.Update then culls using it.
            Matrix.CreateTranslation(ref curPos, out this.world);
            base.Update(camera, gameTime);
        }

        public override void Draw(Camera camera)
        {
            if (isDead) { return; }

            if ( (curTime < enemyWaypoint.delayTime) ) { return; } // draw only after delay time

            base.Draw(camera);
        }

    }
}
