/*
 * Base model for weapon enemies: it loads the animation model named by the enemy data and culls
 * itself against the camera. Update moves the total bounding sphere into world space with the
 * current world matrix and tests it against the camera's view frustum. Draw renders only when the
 * last test found the sphere at least partly inside. MovingEnemyWeapon sets world before it calls
 * base Update, and it uses movingFactor to scale its steps.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using fernEngine.utils;
using fernEngine.partical;
using fernEngine.camera;
using fernEngine.physics;

namespace House_of_Spice.GamePlay.Enemy
{
    public class BaseEnemyWeapon : FernModel
    {
        /// <summary>
        /// Scale that MovingEnemyWeapon applies to waypoint speed times elapsed milliseconds.
        /// </summary>
        protected const float movingFactor = 0.062f;

        OSDaia.ShareData.AnimModel.EnemyAnimData enemyAnimData;
        protected ContentManager gamePlayContent;
        private BoundingSphere tranSphere;
        /// <summary>
        /// Starts false, so nothing is drawn until Update has run at least once.
        /// </summary>
        private bool insideCam;
        
        protected Matrix matRot = Matrix.Identity;
        protected Matrix matTran = Matrix.Identity;
      
        public BaseEnemyWeapon(Game game, OSDaia.ShareData.AnimModel.EnemyAnimData enemyAnimData, ContentManager content)
            : base(game)
        {
            this.enemyAnimData = enemyAnimData;
       
            LoadModel();
            base.TechniqueSelection(Technique.Custom);

            // The model loaded above comes from game.Content, not from this content manager.
            gamePlayContent = content;
   
            matRot = Matrix.Identity;
            matTran = Matrix.Identity;
        }

        public void SetWorld(Matrix world) // for testing
        {
            this.world = world;
        }

        public void LoadModel()
        {
            base.model = game.Content.Load<Model>(@"Models/Anim/" + enemyAnimData.enemyName);
            tranSphere = new BoundingSphere();
            InitCommonData();
        }

        public override void Update(Camera camera, GameTime gameTime)
        {
            BoundingFrustum viewFrustum = camera.cameraSight;
            // tranSphere is rebuilt every frame from world, so world must already hold this
            // frame's transform.
            XNAUtils.TransformBoundingSphere2(this.totalBoundingSphere, ref world, ref tranSphere);

            ContainmentType type = viewFrustum.Contains(tranSphere);
            // Intersecting and containing both count as visible; only a sphere wholly outside the
            // frustum hides the model.
            if (type == ContainmentType.Disjoint)
            {
                insideCam = false;
            }
            else
            {
                insideCam = true;
            }
        }

        public override void Draw(Camera camera)
        {
            if (!insideCam) { return; }
            base.Draw(camera);
        }
    }
}
