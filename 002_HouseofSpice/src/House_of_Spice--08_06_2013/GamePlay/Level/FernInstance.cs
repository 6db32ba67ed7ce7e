/*
 * Groups environment models that share one instanced mesh so they can all be drawn with a single
 * instanced call. The constructor loads the mesh by the object name plus "-i". Callers then fill
 * listEnv, and InitData copies each model's world matrix into the transform array and merges their
 * transformed boxes into totalBB. Draw and DrawShadow set the cull mode from the dod flag and
 * submit every stored transform with either the camera matrix or the light matrix. ClearLink only
 * empties listEnv, so the transforms stay as they were until InitData runs again.
 */
using System.Collections.Generic;
using fernEngine.camera;
using fernEngine.physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using OSDaia;
using OSDaia.ShareData.Level;

namespace House_of_Spice.GamePlay.Level
{
    public class FernInstance
    {
        private Game game;
        private DetailObjectDetail dod;
        public int envID;
        public InstancedModel instancedModel;
        public List<EnvModel> listEnv;
        public short groupID;
        public BoundingBox totalBB;
        private Matrix[] instanceTransforms;

        public FernInstance(Game game, DetailObjectDetail dod, ContentManager gamePlayContent, short groupID)
        {
            this.game = game;


            envID = dod.oID;
            this.groupID = groupID;

            this.dod = dod;
            this.instancedModel = gamePlayContent.Load<InstancedModel>("Models\\Level\\Env\\Instance\\" + dod.objectName + "-i");
            // Initialize is called only when groupID is 1.
            if (groupID == 1)
                this.instancedModel.Initialize(game.GraphicsDevice);
            this.listEnv = new List<EnvModel>();
        }

        public void InitData()
        {
            // Resizing a null array creates it. If listEnv is empty the array becomes empty and
            // totalBB keeps its previous value.
            System.Array.Resize<Matrix>(ref instanceTransforms, listEnv.Count);
            for (int i = 0; i < listEnv.Count; i++)
            {
                instanceTransforms[i] = listEnv[i].GetWorld();
                // The first box seeds totalBB, because merging with a default box would stretch
                // the result to include the origin.
                if (i == 0)
                    totalBB = listEnv[i].totalBBTran;
                else
                    totalBB = BoundingBox.CreateMerged(totalBB, listEnv[i].totalBBTran);
            }
        }


        public void ClearLink()
        {
            listEnv.Clear();
        }

        public void Draw(Camera cameara)
        {
            if (this.dod.isNotUseCullMode)
            {
                this.game.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.None;
            }
            else
            {
                this.game.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.CullCounterClockwiseFace;
            }
            // Both draw paths share the same transforms; they differ only in the matrix and the
            // final flag.
            this.instancedModel.DrawInstances(instanceTransforms, cameara.cameraSight.Matrix, false);
        }
        public void DrawShadow(FernMainLight mainLight)
        {
            if (this.dod.isNotUseCullMode)
            {
                this.game.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.None;
            }
            else
            {
                this.game.GraphicsDevice.RenderState.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.CullCounterClockwiseFace;
            }
            this.instancedModel.DrawInstances(instanceTransforms, mainLight.lightFrustum.Matrix, true);
        }
    }
}
