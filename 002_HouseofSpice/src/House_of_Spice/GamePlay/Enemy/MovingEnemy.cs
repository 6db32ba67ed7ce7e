/*
 * Enemy that follows a list of waypoints after a start delay, and dies when its end time passes or
 * a non-looping path ends. Each Update adds elapsed milliseconds to curTime and moves curPos
 * toward nextPos at the current waypoint's speed. Once the enemy is close enough, it switches to
 * the next segment along with that segment's animation clip and rotation. The world matrix is
 * rebuilt from that rotation and position, then passed to BasicEnemy.Update for animation and
 * culling. Drawing, shadow drawing and collision checks are all suppressed while the enemy is dead
 * or still waiting out its delay.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using fernEngine.physics;
using fernEngine.physics.skinnedModel;
using fernEngine.utils;
using fernEngine.camera;

using OSDaia.ShareData.AnimModel;
using OSDaia.ShareData.Waypoint;

using House_of_Spice.GamePlay.Level;

namespace House_of_Spice.GamePlay.Enemy
{
    public class MovingEnemy : BasicEnemy
    {
        #region Variable Declaration
        
        public EnemyWaypoint enemyWaypoint;
        protected KeyFrameData[] keyFrameData;

        /// <summary>
        /// Index of the waypoint where the current segment starts; the segment runs to curIndex +
        /// 1.
        /// </summary>
        private int curIndex;
        /// <summary>
        /// An animation index of -1 matches no waypoint, so the first LoadingCurKeyFrame always
        /// loads a clip.
        /// </summary>
        private int curAnim;
        /// <summary>
        /// Milliseconds since construction or Restart, compared with the waypoint set's delayTime
        /// and endTime.
        /// </summary>
        public float curTime;

        private Vector3 curPos;
        private Vector3 nextPos;

        private Vector3 direction;

        private Matrix rotageMat;

        private float mulFactor;

        public bool isDead;

        private int waypointLen;
        #endregion

        #region Constructor
        public MovingEnemy(Game game, EnemyWaypoint enemyWaypoint, EnemyAnimData enemyData, ContentManager gamePlayContent)
            : base(game, enemyData, gamePlayContent)
        {
            // Must run first, because it creates the animation player that LoadingCurKeyFrame
            // below relies on.
            LoadModelData(enemyData.enemyName);
            
            this.enemyWaypoint = enemyWaypoint;
            keyFrameData = enemyData.keyFrameData;

            curIndex = 0;
            curTime = 0;
            curAnim = -1;

            // Reading indices 0 and 1 means the waypoint list needs at least two entries.
            GetPosition(curIndex, ref curPos);
            GetPosition(curIndex + 1, ref nextPos);
            LoadingCurKeyFrame(curIndex);

            isDead = false;

            TechniqueSelection(ModelAnimTechnique.vertexLighting);
            UpdateRotationMatrix(curIndex);
            // The last segment starts at waypointLen - 2, which Update uses to detect the end of
            // the path.
            waypointLen = enemyWaypoint.waypointList.Length;
        }
        #endregion

        #region Restart Level
        /// <summary>
        /// Returns movement, timing and animation to the constructor's starting state; the loaded
        /// model and waypointLen are kept.
        /// </summary>
        public void Restart()
        {
            curIndex = 0;
            curTime = 0;
            curAnim = -1;

            GetPosition(curIndex, ref curPos);
            GetPosition(curIndex + 1, ref nextPos);
            LoadingCurKeyFrame(curIndex);

            isDead = false;

            UpdateRotationMatrix(curIndex);
        }
        #endregion

        #region Utilities
        private void UpdateRotationMatrix(int index)
        {
            // XNA multiplies row vectors, so the model is rotated about Z first, then Y, then X.
            rotageMat = Matrix.CreateRotationZ(enemyWaypoint.waypointList[index].rotZ) *
                        Matrix.CreateRotationY(enemyWaypoint.waypointList[index].rotY) *
                        Matrix.CreateRotationX(enemyWaypoint.waypointList[index].rotX);
        }

        private void GetPosition(int index, ref Vector3 pos)
        {
            pos.X = enemyWaypoint.waypointList[index].posX;
            pos.Y = enemyWaypoint.waypointList[index].posY;
            pos.Z = enemyWaypoint.waypointList[index].posZ;
        }

        private void LoadingCurKeyFrame(int index)
        {
            // Consecutive waypoints with the same anim leave the running clip untouched.
            if (enemyWaypoint.waypointList[index].anim == curAnim)
                return;

            curAnim = enemyWaypoint.waypointList[index].anim;

            LoadLocalClip(keyFrameData[curAnim].keyStart, keyFrameData[curAnim].keyEnd, keyFrameData[curAnim].isLooping);
        }

        public bool IsAbleToCheckCollis()
        {
            bool ret = true;

            if (isDead)
                ret = false;
            else if (curTime < enemyWaypoint.delayTime)
                ret = false;

            return ret;
        }
        #endregion

        #region Update
        public override void Update(Camera camera, GameTime gameTime)
        {
            if (isDead)
                return;

            // Milliseconds is only the 0–999 component of the elapsed time; it is added even while
            // the enemy waits out the delay.
            curTime += gameTime.ElapsedGameTime.Milliseconds;

            if (curTime < enemyWaypoint.delayTime)
                return;

            // Past endTime the enemy dies, wherever it is on the path.
            if (curTime > enemyWaypoint.endTime)
            {
                isDead = true;
                return;
            }

            direction.X = nextPos.X - curPos.X;
            direction.Y = nextPos.Y - curPos.Y;
            direction.Z = nextPos.Z - curPos.Z;

            // The arrival threshold is the waypoint's speed value itself. For example, with speed
            // 2 and 1.5 units left, the enemy jumps to the next segment this frame and the
            // leftover distance is dropped.
            if (enemyWaypoint.waypointList[curIndex].speed > direction.Length())
            {
                // This is the last segment. A looping path restarts at startIndex; otherwise the
                // enemy is marked dead but still finishes this frame's update.
                if (curIndex == waypointLen - 2)// -2 due index uncludes first data 
                {
                    // one loop process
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
                    curIndex++;
                }

                // curPos snaps exactly to the new segment's start waypoint.
                GetPosition(curIndex, ref curPos);
                GetPosition(curIndex + 1, ref nextPos);
                LoadingCurKeyFrame(curIndex);
                UpdateRotationMatrix(curIndex);
            }
            else
            {
                direction.Normalize();

                // For example, speed 2 over 16 ms gives 2 × 16 × 0.062 ≈ 1.98 units this frame.
                mulFactor = enemyWaypoint.waypointList[curIndex].speed * gameTime.ElapsedGameTime.Milliseconds * movingFactor;

                curPos.X += direction.X * mulFactor;
                curPos.Y += direction.Y * mulFactor;
                curPos.Z += direction.Z * mulFactor;
            }

            Matrix.CreateTranslation(ref curPos, out matTran);
            // World is rotation then translation; BasicEnemy.Update then puts the scale in front.
            Matrix.Multiply(ref rotageMat, ref matTran, out world);

            base.Update(camera, gameTime); // update total bounding sphere
        }
        #endregion

        #region Draw
        public override void Draw(Camera camera)
        {
            if (isDead)
                return;

            if (curTime < enemyWaypoint.delayTime)
                return;

            base.Draw(camera);
        }
        #endregion

        #region DrawShadowMap
        public override void DrawShadowMap(Camera camera, bool PCFSM)
        {
            if (isDead)
                return;

            if (curTime < enemyWaypoint.delayTime)
                return;

            // Counted before BasicEnemy's light-frustum check, so the count includes enemies that
            // check then skips.
            WaypointMovingEnemy.shadowDrawCount++;

            base.DrawShadowMap(camera, PCFSM);
        }
        #endregion
    }
}
