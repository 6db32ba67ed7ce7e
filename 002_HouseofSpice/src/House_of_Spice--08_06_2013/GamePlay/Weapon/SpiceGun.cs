/*
 * Drives one hand's gun for one player from the gamepad. It moves an on-screen cursor, fires
 * pooled bullets along a ray through that cursor, advances them, tests them against enemies, and
 * queues explosion and blood effects. UpdateReload is the input step (cursor, firing, reload
 * request), Update moves bullets and particles, and Draw renders them. Ammo, reload flags, points
 * and lives are static HudGamePlay values shared with the other hand. Hits push effect positions
 * into three queues, which Update drains under a shared budget of 15 per call so bursts are spread
 * over frames.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using fernEngine.camera;
using House_of_Spice.GamePlay.Data;
using House_of_Spice.GamePlay.Particle;
using House_of_Spice.MyGamePad;
using House_of_Spice.Screen;
using House_of_Spice.GamePlay.Enemy;
using House_of_Spice.Storage;

namespace House_of_Spice.GamePlay.Weapon {
    public class SpiceGun : BasicWeapon {
        #region DATA

        /// <summary>
        /// Size of the bullet pool. One lock object is created per slot, and every pool loop runs
        /// to this count.
        /// </summary>
        const short bulletNum = 15;
        /// <summary>
        /// Milliseconds a bullet lives. UpdateMovingBullet subtracts elapsed time and detonates the
        /// bullet once the value drops below zero.
        /// </summary>
        const float lifeTime = 1000;
        /// <summary>
        /// Distance added along the bullet direction on every update call; it is not scaled by
        /// elapsed time.
        /// </summary>
        const float shotSpeed = 30f;
        /// <summary>
        /// Milliseconds between shots. It is also reused as the vibration duration and as the
        /// minimum gap between "No_Bullet" cues.
        /// </summary>
        const int shotDelay = 100;
        /// <summary>
        /// AddBomb pushes this many positions into smokeQueue, while numExplotionSmoke sets how
        /// many go into bombQueue.
        /// </summary>
        const int numExplotion = 15;
        const int numExplotionSmoke = 10;
        const int numBlood = 15;

        /// <summary>
        /// Firing is allowed only while this is zero or below; AddShot resets it to shotDelay.
        /// </summary>
        int shotCountdown = 0;
        /// <summary>
        /// Separate throttles per hand for the empty-gun sound, so holding the trigger does not
        /// replay it every frame.
        /// </summary>
        int leftReloadCountdown = 0;
        int rightReloadCountdown = 0;
        /// <summary>
        /// Pick ray through the cursor, refilled by CameraHelper on every shot; its origin and
        /// direction seed the new bullet.
        /// </summary>
        Ray pointerRay;

        public PlayerIndex playerIndex;
        WeaponInHand weaponHand;

        Vector3 nearScreenPoint;
        Vector3 farScreenPoint;
        public Vector2 curSor;
        public float speed;
        public Color myColor;

        public PlayerDataXML playerData;

        #region Particle

        /// <summary>
        /// Source rectangle of a 44-pixel-wide cursor frame. UpdateReload sets X to curIndex times
        /// 44, so curIndex 2 selects X = 88.
        /// </summary>
        public Rectangle cursorRec;

        SpiceBullet[] bulletList;
        /// <summary>
        /// Index 0 spawns from smokeQueue and index 1 from bombQueue. bloodParticle 0 to 2 are
        /// picked at random on a hit, and index 4 spawns from bloodQueue.
        /// </summary>
        protected CustomEffect01[] explotionParticle;
        protected CustomEffect01[] bloodParticle;
        protected CustomEffect01 tailParticle;

        #endregion

        #region data Caculate
        /// <summary>
        /// Scratch values reused across calls instead of locals. Because the counters i, j, k and
        /// drawI are fields, the methods that use them must not run inside one another's loops.
        /// </summary>
        float disToEnemy;
        float distanceCovered2;

        Vector3 direction2;
        Ray pointerRay2;

        bool triNoColis;
        int xSpeed;
        int i;
        int j;
        int k;
        int drawI;
        /// <summary>
        /// Taken from the game's gameplay manager in the constructor, so that manager must already
        /// exist when the gun is built.
        /// </summary>
        WaypointMovingEnemy waypointEnemy;
        public Queue<Vector3> bloodQueue;
        public Queue<Vector3> bombQueue;
        public Queue<Vector3> smokeQueue;
        /// <summary>
        /// Remaining spawn budget inside one UpdateAdParticle call.
        /// </summary>
        short roundAddParticle;
        Vector3 position;
        /// <summary>
        /// One lock per bullet slot, held while a slot is spawned in AddShot or advanced in
        /// UpdateMovingBullet.
        /// </summary>
        object[] lockObject;
        #endregion
        #endregion

        #region Init

        /// <summary>
        /// Requires game to be a Game1, since the enemy list is reached through that cast. All
        /// pooled bullets share the single tailParticle effect.
        /// </summary>
        public SpiceGun(Game game, ContentManager gamePlayContent, PlayerIndex playerIndex, WeaponInHand weapondHand, VibrationManager vibration)
            : base(game, gamePlayContent,vibration) {
            this.playerIndex = playerIndex;
            pointerRay = new Ray();
            nearScreenPoint = Vector3.Zero;
            farScreenPoint = Vector3.Zero;
            curSor = Vector2.Zero;

            cursorRec = new Rectangle(0, 0, 44, 48);
            tailParticle = new CustomEffect01(game, gamePlayContent, DataUtil.getParDataByName("nut1"));
            explotionParticle = new CustomEffect01[2];
            explotionParticle[0] = new CustomEffect01(game, gamePlayContent, DataUtil.getParDataByName("nut2"));
            explotionParticle[1] = new CustomEffect01(game, gamePlayContent, DataUtil.getParDataByName("nut3"));
            bloodParticle = new CustomEffect01[5];
            bloodParticle[0] = new CustomEffect01(game, gamePlayContent, DataUtil.getParDataByName("os1"));
            bloodParticle[1] = new CustomEffect01(game, gamePlayContent, DataUtil.getParDataByName("os2"));
            bloodParticle[2] = new CustomEffect01(game, gamePlayContent, DataUtil.getParDataByName("os3"));
            bloodParticle[3] = new CustomEffect01(game, gamePlayContent, DataUtil.getParDataByName("os4"));
            bloodParticle[4] = new CustomEffect01(game, gamePlayContent, DataUtil.getParDataByName("ee"));
            bulletList = new SpiceBullet[bulletNum];
            for (i = 0; i < bulletNum; i++) {
                bulletList[i] = new SpiceBullet(game, gamePlayContent, tailParticle);
            }
            lockObject = new object[bulletNum];
            for (i = 0; i < bulletNum; i++) {
                lockObject[i] = new object(); ;
            }
            weaponHand = weapondHand;
            waypointEnemy = ((Game1)game).screenManager.gamePlayScreen.gamePlayMenager.waypointMovingEnemy;
            direction2 = Vector3.Zero;
            distanceCovered2 = 0f;
            pointerRay2 = new Ray();
            disToEnemy = 0;
            // Cursor speed multiplier; 1 means no face button is held.
            xSpeed = 1;
            position = Vector3.Zero;
            bloodQueue = new Queue<Vector3>();
            smokeQueue = new Queue<Vector3>();
            bombQueue = new Queue<Vector3>();
        }

        /// <summary>
        /// Restarts each pooled bullet and clears the screen points. The effect queues, countdowns
        /// and HUD values are left unchanged.
        /// </summary>
        public void Restart() {
            for (int i = 0; i < bulletNum; i++) {
                bulletList[i].Restart();
            }
            nearScreenPoint = Vector3.Zero;
            farScreenPoint = Vector3.Zero;
        }
        #endregion

        #region AddShot

        /// <summary>
        /// Casts a ray through the cursor and spawns at most one bullet into the first dead slot.
        /// If all 15 slots are alive, no bullet is created, yet the cooldown still resets and
        /// UpdateFire still spends one round.
        /// </summary>
        protected void AddShot(Camera camera) {
            CameraHelper.GetRayPointInModel(game.GraphicsDevice, camera, ref pointerRay,
                ref nearScreenPoint, ref farScreenPoint, ref this.curSor);
            for (k = 0; k < bulletNum; k++) {
                if (!bulletList[k].isAlive) {
                    lock (lockObject[k]) {
                        vibration.SetVibration(0.3f, 0.3f, shotDelay, shotDelay);
                        bulletList[k].isAlive = true;
                        bulletList[k].curPos.X = pointerRay.Position.X;
                        bulletList[k].curPos.Y = pointerRay.Position.Y;
                        bulletList[k].curPos.Z = pointerRay.Position.Z;
                        bulletList[k].direction.X = pointerRay.Direction.X;
                        bulletList[k].direction.Y = pointerRay.Direction.Y;
                        bulletList[k].direction.Z = pointerRay.Direction.Z;
                        // lastPos starts at the ray origin. UpdateMovingBullet copies curPos into
                        // it before each step, so the first hit test covers the first full stride.
                        bulletList[k].lastPos.X = pointerRay.Position.X;
                        bulletList[k].lastPos.Y = pointerRay.Position.Y;
                        bulletList[k].lastPos.Z = pointerRay.Position.Z;
                        bulletList[k].timeLife = lifeTime;
                        bulletList[k].isDraw = false;
                        bulletList[k].distanceToMainWall = 0f;
                        bulletList[k].isNeverHitWall = false;
                        ScreenManager.audioManager.Play3DCueCopy("Shoot p2", bulletList[k].lastPos);
                    }
                    // Stops the scan so one trigger pull uses only one slot.
                    break;
                }
            }
            shotCountdown = shotDelay;
        }

        #endregion

        #region UpdateAdParticle
        /// <summary>
        /// Drains the queues in a fixed order (bomb, then smoke, then blood) under one budget of
        /// 15. For example, after one AddBomb the first call spawns 10 bomb and 5 smoke particles,
        /// and the next call spawns the remaining 10 smoke particles plus up to 5 queued blood
        /// particles.
        /// </summary>
        public void UpdateAdParticle() {
           
            roundAddParticle = 15;
            while (bombQueue.Count > 0) {
                position = bombQueue.Dequeue();               
                explotionParticle[1].AddParticle(position, Vector3.Zero);
                roundAddParticle--;
                if (roundAddParticle == 0) return;
            }
            while (smokeQueue.Count > 0) {
                position = smokeQueue.Dequeue();
                explotionParticle[0].AddParticle(position, Vector3.Zero);
                roundAddParticle--;
                if (roundAddParticle == 0) return;
            }
            while (bloodQueue.Count > 0) {
                position = bloodQueue.Dequeue();
                bloodParticle[4].AddParticle(position, Vector3.Zero);
                roundAddParticle--;
                if (roundAddParticle == 0) return;
            }
        }
        /// <summary>
        /// Spawns one particle right away in a random one of bloodParticle 0 to 2 (Next(3) gives 0,
        /// 1 or 2). It also queues numBlood positions for bloodParticle 4 to emit over later
        /// frames.
        /// </summary>
        public void  AddBlood(ref Vector3 pos) {
            bloodParticle[Game1.random.Next(3)].AddParticle(pos, Vector3.Zero);
            for (int i = 0; i < numBlood; i++) {
                bloodQueue.Enqueue(pos);
            }
        }
        /// <summary>
        /// Only queues the positions; the "Bomb" cue, however, plays immediately at pos.
        /// </summary>
        public void AddBomb(ref Vector3 pos) {
           
            for (int i = 0; i < numExplotion; i++) {
                smokeQueue.Enqueue(pos);
            }
            for (int i = 0; i < numExplotionSmoke; i++) {
                bombQueue.Enqueue(pos);
            }
             ScreenManager.audioManager.Play3DCueCopy("Bomb", pos);
        }
        #endregion

        #region UpDateMovingBullet
        /// <summary>
        /// Tests the segment the bullet moved this step, from lastPos to curPos, against enemies.
        /// It stops at the first hit and kills the bullet.
        /// </summary>
        protected void UpdateBulletHitEnemy(GameTime gameTime, SpiceBullet bullet) {
            if (!bullet.isAlive) return;

            // Segment length for this step, used to reject triangle hits that lie beyond where the
            // bullet actually reached.
            direction2.X = bullet.curPos.X - bullet.lastPos.X;
            direction2.Y = bullet.curPos.Y - bullet.lastPos.Y;
            direction2.Z = bullet.curPos.Z - bullet.lastPos.Z;
            distanceCovered2 = direction2.Length();

            pointerRay2.Position.X = bullet.lastPos.X;
            pointerRay2.Position.Y = bullet.lastPos.Y;
            pointerRay2.Position.Z = bullet.lastPos.Z;
            pointerRay2.Direction.X = bullet.direction.X;
            pointerRay2.Direction.Y = bullet.direction.Y;
            pointerRay2.Direction.Z = bullet.direction.Z;

            // Enemy projectiles are checked first with a sphere test up to 1500 units. There is no
            // segment-length check here, so a hit can lie farther than this step's travel. Each
            // hit scores 1 point and detonates at the intersection point.
            for (j = 0; j < WaypointMovingEnemy.totalEnemyWeapon; j++) {
                if (!waypointEnemy.movingEnemyWeapon[j].IsAbleToCheckCollis()) {
                    continue;
                }
                disToEnemy = 0f;
                if (waypointEnemy.movingEnemyWeapon[j].RayBoundingSphereIntersection(pointerRay2, 1500, ref disToEnemy)) {
                    waypointEnemy.movingEnemyWeapon[j].isDead = true;
                    bullet.isAlive = false;
                    // Moves the ray origin to the hit point, origin plus direction times distance,
                    // so the effect appears where the bullet struck.
                    pointerRay2.Position.X = pointerRay2.Position.X +
                        (pointerRay2.Direction.X) * disToEnemy;
                    pointerRay2.Position.Y = pointerRay2.Position.Y +
                        (pointerRay2.Direction.Y) * disToEnemy;
                    pointerRay2.Position.Z = pointerRay2.Position.Z +
                        (pointerRay2.Direction.Z) * disToEnemy;
                    AddBomb(ref pointerRay2.Position);
                    HudGamePlay.AddPoint(1);
                    return;
                }
            }

            for (j = 0; j < WaypointMovingEnemy.totalEnemy; j++) {
                if (!waypointEnemy.movingEnemies[j].IsAbleToCheckCollis()) {
                    continue;
                }

                disToEnemy = 0f;
                if (waypointEnemy.movingEnemies[j].ModelRayTriangleCollision(pointerRay2,
                   ref disToEnemy, distanceCovered2, ref triNoColis)) {
                    // Accepts the hit only inside this step's travel. For example, with a stride
                    // of 30, a triangle 45 units ahead is left for the next step.
                    if (disToEnemy <= distanceCovered2) {
                        pointerRay2.Position.X = pointerRay2.Position.X +
                            (pointerRay2.Direction.X) * disToEnemy;
                        pointerRay2.Position.Y = pointerRay2.Position.Y +
                            (pointerRay2.Direction.Y) * disToEnemy;
                        pointerRay2.Position.Z = pointerRay2.Position.Z +
                            (pointerRay2.Direction.Z) * disToEnemy;
                        waypointEnemy.movingEnemies[j].isDead = true;
                        bullet.isAlive = false;
                        HudGamePlay.AddPoint(2);
                        // Every enemy hit scores 2 points. Type 2 enemies add one life and 5 more
                        // points, for 7 in total, and play "shoot" without blood; other types
                        // bleed and play "cock die".
                        if (waypointEnemy.movingEnemies[j].enemyData.enemyType == 2) {
                            HudGamePlay.life++;
                            HudGamePlay.AddPoint(5);
                            ScreenManager.audioManager.Play3DCueCopy("shoot", pointerRay2.Position);
                        }
                        else {
                            AddBlood(ref pointerRay2.Position);
                            ScreenManager.audioManager.Play3DCueCopy("cock die", pointerRay2.Position);
                        }
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// For each live bullet, spends elapsed lifetime, then either detonates it or advances it
        /// one stride and hit-tests the new segment. At 16 ms per frame, a 1000 ms life gives 62
        /// strides; on the 63rd update the value reaches -8 and the bullet explodes at curPos.
        /// </summary>
        protected void UpdateMovingBullet(Camera camera, GameTime gameTime) {
            for (int i = 0; i < bulletNum; i++) {
                if (bulletList[i].isAlive) {
                    lock (lockObject[i]) {
                        bulletList[i].timeLife -= gameTime.ElapsedGameTime.Milliseconds;
                        if (bulletList[i].timeLife < 0) {
                            AddBomb(ref bulletList[i].curPos);
                            bulletList[i].isAlive = false;
                        }
                        else {
                            // The old position must be saved before moving, or
                            // UpdateBulletHitEnemy would test a zero-length segment.
                            bulletList[i].lastPos.X = bulletList[i].curPos.X;
                            bulletList[i].lastPos.Y = bulletList[i].curPos.Y;
                            bulletList[i].lastPos.Z = bulletList[i].curPos.Z;

                            bulletList[i].curPos.X = bulletList[i].curPos.X +
                                (bulletList[i].direction.X) * shotSpeed;
                            bulletList[i].curPos.Y = bulletList[i].curPos.Y +
                                (bulletList[i].direction.Y) * shotSpeed;
                            bulletList[i].curPos.Z = bulletList[i].curPos.Z +
                                (bulletList[i].direction.Z) * shotSpeed;

                            bulletList[i].Update(camera, gameTime);//Update result position
                            UpdateBulletHitEnemy(gameTime, bulletList[i]);
                        }
                    }
                }
            }
        }
        #endregion

        #region UpdateFire

        /// <summary>
        /// Decides whether this hand fires or plays the empty cue. In single mode the left hand
        /// answers only the left trigger and the right hand only the right trigger; in other modes
        /// either trigger drives this hand. A shot needs rounds left and no reload in progress.
        /// Otherwise, a held trigger plays "No_Bullet" at most once per shotDelay.
        /// </summary>
        protected void UpdateFire(Camera camera, GameTime gameTime) {
            if (shotCountdown <= 0) {
                if (GamePlayManager.gamePlayMode == GamePlayMode.single) {
                    if (weaponHand == WeaponInHand.left
                   && GamePadManager.IsPressLT2(playerIndex) && HudGamePlay.LeftBullet > 0
                        && !HudGamePlay.leftReload) {
                        AddShot(camera);
                        HudGamePlay.LeftBullet--;
                    }
                    else if (weaponHand == WeaponInHand.right
                        && GamePadManager.IsPressRT2(playerIndex) && HudGamePlay.rightBullet > 0
                        && !HudGamePlay.rightReload) {
                        AddShot(camera);
                        HudGamePlay.rightBullet--;
                    }
                    else if (weaponHand == WeaponInHand.left
                        && GamePadManager.IsPressLT2(playerIndex) && (HudGamePlay.LeftBullet == 0 || HudGamePlay.leftReload)) {
                        if (leftReloadCountdown <= 0) {
                            ScreenManager.audioManager.Play2DCueGamePlay("No_Bullet");
                            leftReloadCountdown = shotDelay;
                        }
                    }
                    else if (weaponHand == WeaponInHand.right
                        && GamePadManager.IsPressRT2(playerIndex) && (HudGamePlay.rightBullet == 0 || HudGamePlay.rightReload)) {
                        if (rightReloadCountdown <= 0) {
                            ScreenManager.audioManager.Play2DCueGamePlay("No_Bullet");
                            rightReloadCountdown = shotDelay;
                        }
                    }
                }
                else {
                    if (weaponHand == WeaponInHand.left
                        && (GamePadManager.IsPressLT2(playerIndex) || GamePadManager.IsPressRT2(playerIndex))
                        && HudGamePlay.LeftBullet > 0 && !HudGamePlay.leftReload) {
                        AddShot(camera);
                        HudGamePlay.LeftBullet--;
                    }
                    else if (weaponHand == WeaponInHand.right
                        &&(GamePadManager.IsPressLT2(playerIndex) || GamePadManager.IsPressRT2(playerIndex))
                         && HudGamePlay.rightBullet > 0 && !HudGamePlay.rightReload) {
                        AddShot(camera);
                        HudGamePlay.rightBullet--;
                    }
                    else if (weaponHand == WeaponInHand.left
                        && (GamePadManager.IsPressLT2(playerIndex) || GamePadManager.IsPressRT2(playerIndex))
                        && (HudGamePlay.LeftBullet == 0 || HudGamePlay.leftReload)) {
                        if (leftReloadCountdown <= 0) {
                            ScreenManager.audioManager.Play2DCueGamePlay("No_Bullet");
                            leftReloadCountdown = shotDelay;
                        }
                    }
                    else if (weaponHand == WeaponInHand.right
                        && (GamePadManager.IsPressLT2(playerIndex) || GamePadManager.IsPressRT2(playerIndex))
                        && (HudGamePlay.rightBullet == 0 || HudGamePlay.rightReload)) {
                        if (rightReloadCountdown <= 0) {
                            ScreenManager.audioManager.Play2DCueGamePlay("No_Bullet");
                            rightReloadCountdown = shotDelay;
                        }
                    }
                }
                
            }
            else
                shotCountdown -= gameTime.ElapsedGameTime.Milliseconds;
            // The empty-sound throttles count down every frame, whether or not the gun is cooling
            // down.
            if (leftReloadCountdown > 0)
                leftReloadCountdown -= gameTime.ElapsedGameTime.Milliseconds;
            if (rightReloadCountdown > 0)
                rightReloadCountdown -= gameTime.ElapsedGameTime.Milliseconds;
        }
        #endregion

        #region UpdateReload

        /// <summary>
        /// Per-frame input step. It picks the cursor frame, moves the cursor, handles firing, then
        /// raises the reload flag when a shoulder button is pressed. Button mapping follows the
        /// same single-mode rule as UpdateFire. This class only sets the flag and never clears it.
        /// playerData must be assigned before the first call.
        /// </summary>
        public void UpdateReload(Camera camera, GameTime gameTime) {
            cursorRec.X = playerData.curIndex * 44;
            UpdateCursur();
            UpdateFire(camera, gameTime);
            if (GamePlayManager.gamePlayMode == GamePlayMode.single) {
                if (weaponHand == WeaponInHand.left && !HudGamePlay.leftReload
                    && GamePadManager.IsPressLB2(playerIndex)) {
                    HudGamePlay.leftReload = true;
                }
                else if (weaponHand == WeaponInHand.right
                    && GamePadManager.IsPressRB2(playerIndex) && !HudGamePlay.rightReload) {
                    HudGamePlay.rightReload = true;
                }
            }
            else {
                if (weaponHand == WeaponInHand.left
                    && (GamePadManager.IsPressLB2(playerIndex)|| GamePadManager.IsPressRB2(playerIndex)) && !HudGamePlay.leftReload) {
                    HudGamePlay.leftReload = true;
                   
                }
                else if (weaponHand == WeaponInHand.right
                    && (GamePadManager.IsPressLB2(playerIndex)|| GamePadManager.IsPressRB2(playerIndex))&& !HudGamePlay.rightReload) {
                    HudGamePlay.rightReload = true;
                    
                }
            }
        }

        #endregion

        #region Main Funtion

        /// <summary>
        /// Bullets move first, so effects queued by this frame's hits start draining in the same
        /// Update.
        /// </summary>
        public override void Update(Camera camera, GameTime gameTime) {
            UpdateMovingBullet(camera, gameTime);
            UpdateAdParticle();

            tailParticle.Update(gameTime);
            for (int i = 0; i < explotionParticle.Length; i++) {
                explotionParticle[i].Update(gameTime);
            }
            for (int i = 0; i < bloodParticle.Length; i++) {
                bloodParticle[i].Update(gameTime);
            }
        }

        /// <summary>
        /// Draws live bullets, then each particle effect after giving it the current view and
        /// projection.
        /// </summary>
        public override void Draw(Camera camera, GameTime gameTime) {
            //Draw effect
            for (drawI = 0; drawI < bulletNum; drawI++) {
                if (bulletList[drawI].isAlive)
                    bulletList[drawI].Draw(camera);
            }

            tailParticle.SetCamera(camera.view, camera.projection);
            tailParticle.Draw(gameTime);
            for (int i = 0; i < explotionParticle.Length; i++) {
                explotionParticle[i].SetCamera(camera.view, camera.projection);
                explotionParticle[i].Draw(gameTime);
            }
            for (int i = 0; i < bloodParticle.Length; i++) {
                bloodParticle[i].SetCamera(camera.view, camera.projection);
                bloodParticle[i].Draw(gameTime);
            }
        }

        #endregion

        #region Update Cursur

        /// <summary>
        /// A gives 2, X gives 4 and Y gives 6, checked in that order, so A wins when several are
        /// held.
        /// </summary>
        void setXSpeed() {
            xSpeed = 1;
            if (GamePadManager.IsPressA2(playerIndex)) {
                xSpeed = 2;
            }
            else if (GamePadManager.IsPressX2(playerIndex)) {
                xSpeed = 4;
            }
            else if (GamePadManager.IsPressY2(playerIndex)) {
                xSpeed = 6;
            }
        }
        /// <summary>
        /// Moves the cursor by stick value times 7 times curSpeed times xSpeed, then clamps it to
        /// the screen. For example, full deflection with curSpeed 1 and X held moves it 28 pixels
        /// per frame.
        /// </summary>
        void UpdateCursur() {
            setXSpeed();
            curSor.X += GamePadManager.getThumbStickLeftStickMoveX(playerIndex) * 7f * playerData.curSpeed * xSpeed;
            if (curSor.X < 0f)
                curSor.X = 0f;
            else if (curSor.X > GamePlayManager.screenWidth)
                curSor.X = GamePlayManager.screenWidth;
            // isInvert flips the sign of vertical movement; both directions use the same clamp to
            // 0..screenHeight.
            if (playerData.isInvert) {
                curSor.Y += GamePadManager.getThumbStickLeftStickMoveY(playerIndex) * 7f * playerData.curSpeed * xSpeed;
            }
            else {
                curSor.Y -= GamePadManager.getThumbStickLeftStickMoveY(playerIndex) * 7f * playerData.curSpeed * xSpeed;
            }
            if (curSor.Y < 0f)
                curSor.Y = 0f;
            else if (curSor.Y > GamePlayManager.screenHeight)
                curSor.Y = GamePlayManager.screenHeight;

        }
        #endregion

    }
}
