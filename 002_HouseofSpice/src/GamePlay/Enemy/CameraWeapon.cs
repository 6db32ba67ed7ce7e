/*
 * Tests each frame whether enemy weapons or enemies touch a sphere of radius 8 centred on the
 * camera, and sets HudGamePlay.isHit when any of them does. The two lists are held by reference,
 * but their counts are read once in the constructor, so each Update scans only that many entries.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using fernEngine.physics;
using fernEngine.camera;
using House_of_Spice.GamePlay.Weapon;
namespace House_of_Spice.GamePlay.Enemy
{
    public class CameraWeapon
    {
        Game game;
        List<MovingEnemyWeapon> movingEnemyWeapon;
        List<MovingEnemy> movingEnemy;
        BoundingSphere bs;
        int totalEnemy;
        int totalEnemyWeapon;
        public CameraWeapon(Game game, List<MovingEnemyWeapon> movingEnemyWeapon, List<MovingEnemy> movingEnemy)
        {
            this.game = game;
            this.movingEnemyWeapon = movingEnemyWeapon;
            this.movingEnemy = movingEnemy;
            bs = new BoundingSphere();
            bs.Radius = 8f;
            totalEnemy = movingEnemy.Count;
            totalEnemyWeapon = movingEnemyWeapon.Count;
        }

        public void Update(GameTime gameTime, Camera camera)
        {
            // The sphere follows the camera, so it is recentred before any test in this frame.
            bs.Center = camera.cameraPosition;
            for (int j = 0; j < totalEnemyWeapon; j++)
            {
                if (movingEnemyWeapon[j].isDead)
                    continue;
                if (!movingEnemyWeapon[j].IsAbleToCheckCollis())
                    continue;
                if (movingEnemyWeapon[j].MeshBoundingSphereCollidesSphere(bs))
                {
                    // This method only ever sets the flag to true; it never clears it.
                    HudGamePlay.isHit = true;
                }
            }
            for (int j = 0; j < totalEnemy; j++)
            {
                // Only enemies whose waypoint movingType is 1 are tested for contact. Every other
                // enemy is skipped before the dead check and the collision-ready check.
                if (movingEnemy[j].enemyWaypoint.movingType != 1)
                    continue;
                if (movingEnemy[j].isDead)
                    continue;
                if (!movingEnemy[j].IsAbleToCheckCollis())
                    continue;
                if (movingEnemy[j].MeshBoundingSphereCollidesSphere(bs))
                    HudGamePlay.isHit = true;
            }
        }
    }
}
