/*
 * Wraps one placed level object. It loads the object's model by the name in its
 * DetailObjectDetail, builds a world matrix from the placement's scale, rotations and position,
 * and keeps a world-space bounding box for culling. Each frame the caller resets the draw flags.
 * UpdateDraw and UpdateShadowMap then set drawNormal, drawRefrection or drawShadow after frustum
 * and distance tests. Draw and DrawShadowMap do their own culling instead of reading those flags.
 * Only the refraction Draw depends on its flag. An objectFar of zero or less turns distance
 * culling off.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using OSDaia.ShareData.Level;
using fernEngine.camera;
using fernEngine.physics;
using fernEngine.utils;
using House_of_Spice.GamePlay.Data;

namespace House_of_Spice.GamePlay.Level
{
    public class EnvModel:FernModel
    {
        #region Declaration Section
        public Vector3 pos;
        FernMainLight mainLight;
        public ListObjectDetail objectDetail;
        public DetailObjectDetail detailObjectDetail;
        /// <summary>
        /// Scratch offset from the camera to pos, overwritten by every distance test.
        /// </summary>
        Vector3 disVec;
        public int modelID;
        /// <summary>
        /// The model's bounding box after transformation by world. Every frustum test uses it, so
        /// it has to be recomputed whenever world changes.
        /// </summary>
        public BoundingBox totalBBTran;
        public bool drawRefrection;
        public bool drawShadow;
        public bool drawNormal;
        #endregion
        #region Constructor Region
        /// <summary>
        /// detailObjectDetail is looked up before LoadModel because LoadModel reads its objectName.
        /// An unknown oID resolves to the first object detail.
        /// </summary>
        public EnvModel(Game game, ListObjectDetail objectDetail,FernMainLight mainLight, int newModelID)
            : base(game)
        {
            this.mainLight = mainLight;
            this.objectDetail = objectDetail;
            pos = Vector3.Zero;
            // get detail
            detailObjectDetail = DataUtil.getDetailObjectDetail(objectDetail.oID);

            // load model
            LoadModel();
            modelID = newModelID;
            TechniqueSelection(Technique.TextureColorLitMLT_Arr1);
            drawNormal = false;
            drawRefrection = false;
            drawShadow = false;
            disVec = Vector3.Zero;
        }
        /// <summary>
        /// ResetDraw clears the normal and shadow flags but leaves drawRefrection alone. ResetDraw2
        /// clears the refraction and shadow flags but leaves drawNormal alone.
        /// </summary>
        public void ResetDraw()
        {
            drawNormal = false;
            drawShadow = false;
        }
        public void ResetDraw2()
        {
            drawRefrection = false;
            drawShadow = false;
        }
        #endregion
        #region Some Util
        public void LoadModel()
        {
            // The asset must exist under Models\Level\Env with the detail's objectName.
            model = game.Content.Load<Model>("Models\\Level\\Env\\" + detailObjectDetail.objectName);
            InitCommonData();
            // This box is in model space. It is replaced further down by its transform through
            // world.
            totalBBTran = XNAUtils.GetmodelBB(model, true);
            pos.X = objectDetail.posX;
            pos.Y = objectDetail.posY;
            pos.Z = objectDetail.posZ;
            // With XNA's row-vector matrices, vertices are scaled first, then rotated about Z, Y
            // and X in that order, and translated last.
            world = Matrix.CreateScale(objectDetail.scale) * Matrix.CreateRotationZ(objectDetail.rotZ)
            * Matrix.CreateRotationY(objectDetail.rotY) * Matrix.CreateRotationX(objectDetail.rotX) * Matrix.CreateTranslation(pos);
            totalBBTran = XNAUtils.TransformBoundingBox(totalBBTran, world);
        }
        #endregion
        #region Update Something
        public override void Update(Camera camera, GameTime gameTime)
        {
        }
        /// <summary>
        /// Passing bbCheck false skips the camera frustum test. Both early returns leave drawNormal
        /// as it was, so it only ends up false if it was reset before this call.
        /// </summary>
        public void UpdateDraw(Camera camera,bool bbCheck)
        {
            if (bbCheck)
            {
                BoundingFrustum bfCheck = camera.cameraSight;
                ContainmentType cType = bfCheck.Contains(totalBBTran);
                if (cType == ContainmentType.Disjoint)
                {
                    return;
                }
            }
            // Example: with objectFar 500, an object 600 units from the camera returns here
            // without setting drawNormal.
            Vector3.Subtract(ref pos,ref camera.cameraPosition,out disVec);
            if (detailObjectDetail.objectFar > 0)
            {
                if (disVec.Length() > detailObjectDetail.objectFar)
                {
                    return;
                }
            }      
            drawNormal = true;
        }
        /// <summary>
        /// Culls against the supplied frustum bf2 instead of the camera's, then applies the same
        /// objectFar limit before setting drawRefrection.
        /// </summary>
        public void UpdateDraw(Camera camera, ref Matrix viewProjection2, BoundingFrustum bf2)
        {
            ContainmentType cType = bf2.Contains(totalBBTran);
            if (cType == ContainmentType.Disjoint)
            {
                return;
            }
            Vector3.Subtract(ref pos, ref camera.cameraPosition, out disVec);
            if (detailObjectDetail.objectFar > 0)
            {
                if (disVec.Length() > detailObjectDetail.objectFar) return;
            }
            drawRefrection = true;
        }
   
        /// <summary>
        /// Objects without isCastShadow never get drawShadow. With bbCheck, the test uses the main
        /// light's frustum, not the camera's.
        /// </summary>
        public void UpdateShadowMap(Camera camera, bool bbCheck)
        {
            //draw shadow
            if (!objectDetail.isCastShadow)
                return;
            if (bbCheck)
            {
                BoundingFrustum bfCheck = mainLight.lightFrustum;
                ContainmentType cType = bfCheck.Contains(totalBBTran);
                if (cType == ContainmentType.Disjoint)
                {
                    return;
                }
            }
            drawShadow = true;
        }
        #endregion
        #region Draw Something
        /// <summary>
        /// Repeats the distance test and the camera frustum test here, so drawing does not rely on
        /// drawNormal.
        /// </summary>
        public override void Draw(Camera camera)
        {
            Vector3.Subtract(ref pos, ref camera.cameraPosition, out disVec);
            if (detailObjectDetail.objectFar > 0)
            {
                if (disVec.Length() > detailObjectDetail.objectFar)
                {
                    return;
                }
            }
            ContainmentType cType = camera.cameraSight.Contains(totalBBTran);
            if (cType == ContainmentType.Disjoint)
            {
                return;
            }
            // Technique and cull mode are set per object because they are shared device state.
            // After an alpha-blended object, the default 3D render state is restored so the
            // objects drawn next do not inherit it.
            if (detailObjectDetail.isUseAlpha)
                TechniqueSelection(Technique.TextureColorLitMLT_Arr1_AlphaBlen_NotRS);
            else
                TechniqueSelection(Technique.TextureColorLitMLT_Arr1);
            if (detailObjectDetail.isNotUseCullMode)
            {
                game.GraphicsDevice.RenderState.CullMode = CullMode.None;
            }
            else
            {
                game.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            }
            base.Draw(camera);
            if (detailObjectDetail.isUseAlpha)
                FernRenderState.SetDefault3DFromAlphaBlenModel(game.GraphicsDevice);
        }
        public override void Draw(Camera camera, ref Matrix viewProjection2, BoundingFrustum bf2)
        {
            // Draws only when UpdateDraw with a frustum set the flag earlier in this frame.
            if (!drawRefrection) 
                return; 
            base.Draw(camera, ref viewProjection2, bf2);
        }
        /// <summary>
        /// Skips the object when its box is outside the light frustum. Otherwise it pairs each
        /// mesh's bone transform with world into worldTransform, and switches every part's effect
        /// to the ShadowMap technique with the light's view-projection before drawing.
        /// </summary>
        public override void DrawShadowMap(Camera camera, bool psc)
        {
            ContainmentType cType = mainLight.lightFrustum.Contains(totalBBTran);
            if (cType == ContainmentType.Disjoint)
            {
                return;
            }
            // LevelManager.DrawShawDow reads this counter to stop its loop.
            LevelManager.totalDrawShadow++;
            foreach (ModelMesh mesh in model.Meshes)
            {
                Matrix.Multiply(ref  modelTransforms[mesh.ParentBone.Index],ref  world, out worldTransform);
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    Effect effect = meshPart.Effect;
                    effect.CurrentTechnique = effect.Techniques["ShadowMap"];
                    effect.Parameters["LightViewProj"].SetValue(mainLight.lightFrustum.Matrix);
                    effect.Parameters["World"].SetValue(worldTransform);
                }
                mesh.Draw();
            }
        }
        #endregion
    }
}
