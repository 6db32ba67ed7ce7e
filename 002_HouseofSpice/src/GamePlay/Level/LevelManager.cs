/*
 * Builds and draws a level's static scenery from DataManager's object tables. The constructor
 * sizes an octree by GamePlayManager.LevelID. It then creates one FernInstance for each instanced
 * object type that has placements, and turns every placement into an EnvModel. That EnvModel
 * either joins its type's instance or goes into envList and the octree. Update resets draw flags
 * and runs shadow culling. Draw, the two refraction draws and DrawShawDow render the env models,
 * the instances and MainObject.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using fernEngine.camera;
using fernEngine.utils;
using OSDaia.ShareData.Level;
using House_of_Spice.GamePlay.Data;

namespace House_of_Spice.GamePlay.Level
{
    public class LevelManager
    {
        #region Declaration Section
        protected Game game;
        protected ContentManager gamePlayContent;
        private MainObject mainObject;
        List<EnvModel> envList;
        List<FernInstance> instanceList;
        OcTreeNode ocTree;
        int totalObject;
        int instanceCount;
        /// <summary>
        /// Static counter, reset at the start of each shadow pass and incremented by
        /// EnvModel.DrawShadowMap for each caster inside the light frustum.
        /// </summary>
        public static int totalDrawShadow;
        #endregion
        #region Constructor Region
        public LevelManager(Game game, ContentManager content)
        {
            this.game = game;
            gamePlayContent = content;
            mainObject = new MainObject(game, gamePlayContent);
            envList = new List<EnvModel>();
            instanceList = new List<FernInstance>();
            // Octree centred on the origin, with a size of 4500 for levels 1 and 2, 4000 for level
            // 3 and 3500 for any other level.
            if (GamePlayManager.LevelID == 1)
                ocTree = new OcTreeNode(game, Vector3.Zero, 4500f);
            else if (GamePlayManager.LevelID == 2)
            {
                ocTree = new OcTreeNode(game, Vector3.Zero, 4500f);
            }
            else if (GamePlayManager.LevelID == 3)
            {
                ocTree = new OcTreeNode(game, Vector3.Zero, 4000f);
            }
            else
            {
                ocTree = new OcTreeNode(game, Vector3.Zero, 3500f);
            }
            // Called last because it fills the lists and the octree created just above.
            InitData();
        }
        public void ClearData()
        {
            if(envList!=null)
                envList.Clear();
            if(instanceList!=null)
                instanceList.Clear();
        }
        #endregion
        #region Init Data Detail
        private void InitData()
        {
            //b4: add instance
            DetailObjectMain detailObjectMain = DataManager.mainObjectList;
            for (int j = 0; j < detailObjectMain.detailObjectList.Length; j++)
            {
                DetailObjectDetail detailObjectDetail = detailObjectMain.detailObjectList[j];
                // An instance is created only for types flagged isIModel that at least one
                // placement references. The existence check keeps it to one instance per oID.
                if (detailObjectDetail.isIModel)
                {
                    if (IsModelUseInstance(detailObjectDetail.oID) && !isInstanceListExits(detailObjectDetail.oID))
                    {
                        instanceList.Add(new FernInstance(game, detailObjectDetail, gamePlayContent, 1));
                    }
                }
            }

            //b5: add else not instance
            ListObjectMain listObjectMain = DataManager.listObjectMain;
            for (int i = 0; i < listObjectMain.listObjDetailList.Length; i++)
            {
                ListObjectDetail detail = listObjectMain.listObjDetailList[i];
                // The placement's detail supplies the oID for the instance lookup. An unknown oID
                // resolves to the first detail, so such a placement attaches to that type's
                // instance if one exists.
                DetailObjectDetail des = DataUtil.getDetailObjectDetail(detail.oID);
                // An EnvModel, with its loaded model, is built for every placement, including
                // those that end up inside an instance.
                EnvModel newMesh = new EnvModel(game, detail, GamePlayManager.fernMainLight, detail.lID);
                // Looks up the instance for this oID with groupID 1. A placement with no such
                // instance is drawn on its own and added to the octree.
                FernInstance oldInstance = GetFernInstanceByIDAndGroup(des.oID, 1);
                if (oldInstance != null)
                {
                    oldInstance.listEnv.Add(newMesh);
                }
                else
                {
                    envList.Add(newMesh);
                    ocTree.Add(newMesh);
                }
            }
            // These counts are cached here and bound every later loop over the two lists.
            totalObject = envList.Count;
            instanceCount = instanceList.Count;
            // Instances are initialised only after every placement has been attached to them.
            for(int i=0;i<instanceCount;i++)
            {
                instanceList[i].InitData();
            }
        }
        #endregion
        #region Some Util
        /// <summary>
        /// True when any placement in listObjectMain uses this oID.
        /// </summary>
        private bool IsModelUseInstance(int modelID)
        {
            ListObjectMain listObjectMain = DataManager.listObjectMain;
            for (int i = 0; i < listObjectMain.listObjDetailList.Length; i++)
            {
                ListObjectDetail detail = listObjectMain.listObjDetailList[i];
                if (detail.oID == modelID)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same scan as IsModelUseInstance, but the placement's groupID must match as well.
        /// </summary>
        private bool IsModelUseInstanceGroup(int modelID, short groupID)
        {
            ListObjectMain listObjectMain = DataManager.listObjectMain;
            for (int i = 0; i < listObjectMain.listObjDetailList.Length; i++)
            {
                ListObjectDetail detail = listObjectMain.listObjDetailList[i];
                if (detail.oID == modelID && detail.groupID == groupID)
                {
                    return true;
                }
            }
            return false;
        }
        private bool isInstanceListExits(int modelID)
        {
            for (int i = 0; i < instanceList.Count; i++)
            {
                if (instanceList[i].envID == modelID)
                    return true;
            }
            return false;
        }
        private FernInstance GetFernInstanceByIDAndGroup(int modelID, short groupID)
        {
            for (int i = 0; i < instanceList.Count; i++)
            {
                if (instanceList[i].envID == modelID && instanceList[i].groupID == groupID)
                    return instanceList[i];
            }
            return null;
        }
        #endregion
        #region Update Draw
        /// <summary>
        /// Each env model clears drawNormal and drawShadow, then gets drawShadow recomputed against
        /// the light frustum. UpdateDraw is not called here.
        /// </summary>
        public void Update(Camera camera)
        {
            for (int i = 0; i < totalObject; i++)
            {
                envList[i].ResetDraw();
            }
            for (int i = 0; i < totalObject; i++)
            {
                envList[i].UpdateShadowMap(camera, true);
            }
        }
        public void Update2(Camera camera)
        {
        }
        /// <summary>
        /// Env models cull themselves inside Draw. Instances are culled here against the camera
        /// frustum using their totalBB. The render state is reset to defaults before MainObject
        /// draws with shadows.
        /// </summary>
        public void Draw(GameTime gameTime, Camera camera)
        {
            for (int i = 0; i < totalObject; i++)
            {
                envList[i].Draw(camera);
            }
            for (int i = 0; i < instanceCount; i++)
            {
                ContainmentType cType = camera.cameraSight.Contains(instanceList[i].totalBB);
                if (cType != ContainmentType.Disjoint)
                {
                    instanceList[i].Draw(camera);
                }
            }
            FernRenderState.SetDefault3DFromAlphaBlenModel(game.GraphicsDevice);
            mainObject.DrawWithShadow(camera);
        }
        /// <summary>
        /// Draws only MainObject with the main camera. Env models and instances are not part of
        /// this pass.
        /// </summary>
        public void DrawRefraction(GameTime gameTime, Camera camera)
        {
            mainObject.Draw(camera);
        }
        /// <summary>
        /// Draws only MainObject, using a second view-projection and frustum.
        /// </summary>
        public void DrawRefrection(GameTime gameTime, Camera camera, ref Matrix viewProj, BoundingFrustum bf)
        {
            mainObject.Draw(camera, ref viewProj, bf);
        }
        /// <summary>
        /// Shadow pass. The cap is checked before each draw, and the counter only grows for casters
        /// inside the light frustum. Trace: at 10 the check passes, one more draw raises it to 11,
        /// and the next check breaks. So at most 11 env models cast shadows. Instances have no cap.
        /// </summary>
        public void DrawShawDow(GameTime gameTime, FernMainLight mainLight, Camera camera, bool pcs)
        {
            //ke thua drawshadow cua lop EnvModel
            totalDrawShadow = 0;
            for (int i = 0; i < totalObject; i++)
            {
                if (totalDrawShadow > 10)
                {
                    break;
                }
                envList[i].DrawShadowMap(camera, false);
            }
            for (int i = 0; i < instanceCount; i++)
            {
                ContainmentType cType = mainLight.lightFrustum.Contains(instanceList[i].totalBB);
                if (cType != ContainmentType.Disjoint)
                {
                    instanceList[i].DrawShadow(mainLight);
                }
            }
        }
        #endregion
    }
}
