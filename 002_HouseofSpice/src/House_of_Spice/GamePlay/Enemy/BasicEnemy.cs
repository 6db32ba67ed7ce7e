/*
 * Animated skinned enemy that stays wherever its world matrix puts it and decides each frame
 * whether it and its shadow need drawing. LoadModelData must run before Update or drawing, because
 * it loads the model and builds the animation player that those steps use. Update advances the
 * animation and moves the model's bounding sphere into world space. It then tests that sphere
 * against the camera frustum and the main light's frustum, and Draw and DrawShadowMap return early
 * when the matching flag is false. A caller (SetWorld) or a subclass sets the world matrix before
 * this Update runs.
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
    public class BasicEnemy : FernAnimModel
    {
        #region Variable Declaration
        /// <summary>
        /// Converts waypoint speed times elapsed milliseconds into distance; only MovingEnemy uses
        /// it.
        /// </summary>
        protected const float movingFactor = 0.062f;


        /// <summary>
        /// World-space copy of the model's total bounding sphere, rewritten in place on every
        /// Update and tested against both frustums.
        /// </summary>
        private BoundingSphere tranSphere;

        public EnemyAnimData enemyData;

        /// <summary>
        /// Built once from enemyData.scale and put in front of the world matrix in Update, so the
        /// scale acts in model space.
        /// </summary>
        protected Matrix scale;
        protected Matrix matRot;
        protected Matrix matTran;

        protected ContentManager gamePlayContent;

        /// <summary>
        /// False only when the transformed sphere lies wholly outside the camera frustum.
        /// </summary>
        protected bool insideCam;

        protected bool insideShadow;

        /// <summary>
        /// Copied from GamePlayManager at construction, so if that static is reassigned later, this
        /// enemy keeps the old light.
        /// </summary>
        protected FernMainLight fernMainLight;
        #endregion

        #region Constructor
        public BasicEnemy(Game game, EnemyAnimData enemyData, ContentManager content)
            : base(game)
        {
            gamePlayContent = content;

            this.enemyData = enemyData;

            tranSphere = new BoundingSphere();

            scale = Matrix.CreateScale(enemyData.scale);
            matRot = Matrix.Identity;
            matTran = Matrix.Identity;

            fernMainLight = GamePlayManager.fernMainLight;
        }
        #endregion

        #region Loading Data
        public void LoadLocalClip(int start, int end, bool isLooping)
        {
            animationPlayer.LoadLocalClip(start, end, isLooping);
        }

        /// <summary>
        /// Initialize model Data
        /// </summary>
        public void LoadModelData(string modelName)
        {
            model = gamePlayContent.Load<Model>("Models\\Anim\\" + modelName); // enemy

            collisModel = model;

            //loading animation
            SkinningData skinningData = model.Tag as SkinningData;

            // The animation player needs the skinning data stored in the model's Tag, so a model
            // without it fails here and never half-loads.
            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");

            animationPlayer = new AnimationPlayer(skinningData); // start animation

            // The model must contain a clip named "Take 001", or this dictionary lookup throws.
            AnimationClip clip =
                skinningData.AnimationClips["Take 001"];

            animationPlayer.StartClip(clip);

            InitTotalBoundingSphere();
        }
        #endregion

        #region SetWorld Matrix
        public void SetWorld(Matrix world)
        {
            this.world = world;
        }
        #endregion

        #region Update 2
        public void Update2(Camera camera, GameTime gameTime)
        {

        }
        #endregion

        #region Update
        public override void Update(Camera camera, GameTime gameTime)
        {

            // animation update
            animationPlayer.Update(gameTime.ElapsedGameTime, true, Matrix.Identity);


            //no movement process, just check frustum
            BoundingFrustum frustum = camera.cameraSight;

            // Replaces world with scale × world, so the scale applies first; DrawShadowMap uses
            // this scaled world.
            Matrix.Multiply(ref scale, ref world, out world);
            XNAUtils.TransformBoundingSphere2(totalBoundingSphere, ref world, ref  tranSphere);
            // Only Disjoint counts as hidden, so a partly visible enemy still draws.
            ContainmentType result1 = frustum.Contains(tranSphere);
            if (result1 == ContainmentType.Disjoint)
            {
                insideCam = false;
            }
            else
            {
                insideCam = true;
            }


            // process shadow
            result1 = fernMainLight.lightFrustum.Contains(tranSphere);
            if (result1 == ContainmentType.Disjoint)
            {
                insideShadow = false;
            }
            else
            {
                insideShadow = true;
            }


            base.Update(camera, gameTime); // update total bounding sphere
        }

        #endregion

        #region DrawShadowMap
        public override void DrawShadowMap(Camera camera, bool PCFSM)
        {
            if (!insideShadow)
                return;

            Matrix[] bones = animationPlayer.GetSkinTransforms();

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Each mesh effect must provide a CustomColor technique and Bones, World and
                    // ViewProjection parameters; the light frustum's matrix replaces the camera's,
                    // so the mesh renders from the light's view.
                    effect.CurrentTechnique = effect.Techniques["CustomColor"];
                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["World"].SetValue(world);
                    effect.Parameters["ViewProjection"].SetValue(fernMainLight.lightFrustum.Matrix);

                }

                mesh.Draw();
            }
        }
        #endregion

        #region Draw
        public override void Draw(Camera camera)
        {
            if (!insideCam)
                return;

            // The technique is set again on every draw because DrawShadowMap switches each effect
            // to CustomColor.
            TechniqueSelection(ModelAnimTechnique.vertexLighting);
            base.Draw(camera);
        }
        #endregion

    }
}
