/*
 * Builds a spatial tree of EnvModel objects over a cube and uses it to skip whole regions when
 * updating, shadow-mapping and drawing. Models enter through Add. A leaf keeps them in modelList
 * until it holds more than five and is wider than 100 units, then splits into eight half-size
 * children and pushes each model down to the one child that fully contains it. Models that cannot
 * be pushed down stay in the splitting node's modelList2. UpdateDraw and Draw test each node's box
 * against the camera's cameraSight, and UpdateShadowMap tests it against the light's lightFrustum.
 * A disjoint node is skipped with its whole subtree, a fully contained node lets its subtree skip
 * further tests, and an intersecting node makes each child test again.
 */
using System;
using System.Collections.Generic;
using fernEngine.physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using fernEngine;

namespace House_of_Spice.GamePlay.Level
{
    public class OcTreeNode
    {
        /// <summary>
        /// A leaf splits when it holds more than maxObjectsInNode models and its edge is longer
        /// than minSize. A node with an edge of 100 or less never splits, so its modelList can grow
        /// past five.
        /// </summary>
        const int maxObjectsInNode = 5;
        const float minSize = 100f;
        Game game;
        Vector3 center;
        /// <summary>
        /// size is the full edge length of the cube; the bounding box spans half of it on each side
        /// of center.
        /// </summary>
        float size;

        /// <summary>
        /// modelList holds the models of a node that has no children yet and is emptied when the
        /// node splits. modelList2 holds models that could not be handed to a single child, such as
        /// one overlapping two children or lying partly outside every child.
        /// </summary>
        List<EnvModel> modelList;
        List<EnvModel> modelList2;

        /// <summary>
        /// node tọa độ
        /// </summary>
        public BoundingBox nodeBoundingBox;

        /// <summary>
        /// 8 node con
        /// Eight children of an Octree node
        /// </summary>
        OcTreeNode nodeUFL;
        OcTreeNode nodeUFR;
        OcTreeNode nodeUBL;
        OcTreeNode nodeUBR;

        OcTreeNode nodeDFL;
        OcTreeNode nodeDFR;
        OcTreeNode nodeDBL;
        OcTreeNode nodeDBR;

        /// <summary>
        /// childList stays empty until CreateChildNodes runs. AddDrawableModel treats Count 0 as a
        /// leaf, and the traversal methods recurse through this list.
        /// </summary>
        List<OcTreeNode> childList;

        public OcTreeNode(Game game, Vector3 center, float size)
        {
            this.game = game;
            this.center = center;
            this.size = size;
            modelList = new List<EnvModel>();
            modelList2 = new List<EnvModel>();
            childList = new List<OcTreeNode>(8);

            // Example: center (0,0,0) with size 400 gives a box from (-200,-200,-200) to
            // (200,200,200).
            Vector3 localSize = new Vector3(size / 2.0f, size / 2.0f, size / 2.0f);
            nodeBoundingBox = new BoundingBox(center - localSize, center + localSize);
        }
        /// <summary>
        /// ada mot drawableModel vao node nay
        /// </summary>
        /// <param name="envModel"></param>
        public int Add(EnvModel envModel)
        {
            // Inserts the model, then returns the model's own modelID unchanged.
            AddDrawableModel(envModel);
            return envModel.modelID;
        }

        /// <summary>
        /// them mot model vao mot node cua Octree
        /// </summary>
        /// <param name="envModel"></param>
        private void AddDrawableModel(EnvModel envModel)
        {
            // A leaf stores the model directly. On the sixth model in a node wider than 100, the
            // node creates its children and re-sorts every stored model, then clears modelList.
            // From then on only modelList2 and the children hold this node's models.
            if (childList.Count == 0)
            {
                modelList.Add(envModel);//node Ngọn
                bool c1 = modelList.Count > maxObjectsInNode;//so luong model vuot qua maxObjectsInNode
                bool c2 = size > minSize;//chiều dài node lớn hơn chiều dài min
                if (c1 && c2)//so luong model vuot qua maxObjectsInNode va chiều dài node lớn hơn chiều dài min
                {
                    CreateChildNodes();//tao 8 node con
                    foreach (EnvModel m in modelList)
                    {
                        // Each re-sorted model goes to one child or stays here in modelList2. A
                        // child that receives more than five models can itself split during
                        // Distribute.
                        if (IsCanDistribute(m))
                            Distribute(m);
                        else
                            modelList2.Add(m);
                    }
                    modelList.Clear();
                }
            }
            else//phan nhánh
            {
                // Once a node has children it never stores into modelList again; new models go
                // down to a child or into modelList2.
                if (IsCanDistribute(envModel))
                    Distribute(envModel);//phan phoi d model vao cac node con
                else
                    modelList2.Add(envModel);
            }
        }

        /// <summary>
        /// kiểm tra model có thể dúng thành phần node lá phía dưới
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private bool IsCanDistribute(EnvModel model)
        {
            // Counts the children whose box intersects the model's transformed total box. More
            // than one means the model straddles a child boundary and must stay here. A count of
            // zero returns true; Distribute then finds no containing child and keeps the model in
            // modelList2. This reads all eight child fields, so it is only reached after
            // CreateChildNodes.
            int countCollide = 0;
            if (nodeUFL.nodeBoundingBox.Intersects(model.totalBBTran)) countCollide++;
            if (nodeUFR.nodeBoundingBox.Intersects(model.totalBBTran)) countCollide++;
            if (nodeUBL.nodeBoundingBox.Intersects(model.totalBBTran)) countCollide++;
            if (nodeUBR.nodeBoundingBox.Intersects(model.totalBBTran)) countCollide++;

            if (nodeDFL.nodeBoundingBox.Intersects(model.totalBBTran)) countCollide++;
            if (nodeDFR.nodeBoundingBox.Intersects(model.totalBBTran)) countCollide++;
            if (nodeDBL.nodeBoundingBox.Intersects(model.totalBBTran)) countCollide++;
            if (nodeDBR.nodeBoundingBox.Intersects(model.totalBBTran)) countCollide++;

            if (countCollide > 1) return false;
            return true;
        }

        /// <summary>
        /// tao tam node con trong phan node cha
        /// </summary>
        private void CreateChildNodes()
        {
            // Children have half the edge and sit a quarter edge from the parent center on each
            // axis. For size 400 they are 200 wide and centered at ±100 in x, y and z. By the
            // offsets, U/D is +Y/−Y, R/L is +X/−X, F is −Z and B is +Z.
            float lengthChild = size / 2.0f;
            float deltaLength = size / 4.0f;
            nodeUFR = new OcTreeNode(game, center + new Vector3(deltaLength, deltaLength, -deltaLength), lengthChild);
            nodeUFL = new OcTreeNode(game, center + new Vector3(-deltaLength, deltaLength, -deltaLength), lengthChild);
            nodeUBR = new OcTreeNode(game, center + new Vector3(deltaLength, deltaLength, deltaLength), lengthChild);
            nodeUBL = new OcTreeNode(game, center + new Vector3(-deltaLength, deltaLength, deltaLength), lengthChild);

            nodeDFR = new OcTreeNode(game, center + new Vector3(deltaLength, -deltaLength, -deltaLength), lengthChild);
            nodeDFL = new OcTreeNode(game, center + new Vector3(-deltaLength, -deltaLength, -deltaLength), lengthChild);
            nodeDBR = new OcTreeNode(game, center + new Vector3(deltaLength, -deltaLength, deltaLength), lengthChild);
            nodeDBL = new OcTreeNode(game, center + new Vector3(-deltaLength, -deltaLength, deltaLength), lengthChild);

            childList.Add(nodeUFR);
            childList.Add(nodeUFL);
            childList.Add(nodeUBR);
            childList.Add(nodeUBL);

            childList.Add(nodeDFR);
            childList.Add(nodeDFL);
            childList.Add(nodeDBR);
            childList.Add(nodeDBL);
        }
        /// <summary>
        /// phan phat model xuong node con
        /// </summary>
        /// <param name="dModel"></param>
        private void Distribute(EnvModel dModel)
        {
            // Requires full containment, not overlap, so a model that overlaps only one child but
            // reaches past the parent box fails every test and lands in modelList2. The first
            // containing child in this fixed order wins.
            if (nodeUFL.nodeBoundingBox.Contains(dModel.totalBBTran) == ContainmentType.Contains)
                nodeUFL.AddDrawableModel(dModel);
            else if (nodeUFR.nodeBoundingBox.Contains(dModel.totalBBTran) == ContainmentType.Contains)
                nodeUFR.AddDrawableModel(dModel);
            else if (nodeUBL.nodeBoundingBox.Contains(dModel.totalBBTran) == ContainmentType.Contains)
                nodeUBL.AddDrawableModel(dModel);
            else if (nodeUBR.nodeBoundingBox.Contains(dModel.totalBBTran) == ContainmentType.Contains)
                nodeUBR.AddDrawableModel(dModel);
            else if (nodeDFL.nodeBoundingBox.Contains(dModel.totalBBTran) == ContainmentType.Contains)
                nodeDFL.AddDrawableModel(dModel);
            else if (nodeDFR.nodeBoundingBox.Contains(dModel.totalBBTran) == ContainmentType.Contains)
                nodeDFR.AddDrawableModel(dModel);
            else if (nodeDBL.nodeBoundingBox.Contains(dModel.totalBBTran) == ContainmentType.Contains)
                nodeDBL.AddDrawableModel(dModel);
            else if (nodeDBR.nodeBoundingBox.Contains(dModel.totalBBTran) == ContainmentType.Contains)
                nodeDBR.AddDrawableModel(dModel);
            else
                modelList2.Add(dModel);
        }
        public void UpdateDraw(fernEngine.camera.Camera camera, bool bbCheck)
        {
            // A bbCheck of false skips the frustum test for this node and, through UpdateDraw2,
            // for its whole subtree.
            if (bbCheck == false)
            {
                UpdateDraw2(camera, false);
                return;
            }
            // The three outcomes are handled differently. Fully inside processes the subtree with
            // no further tests. Partly inside processes this node's models and makes each child
            // test itself. Disjoint matches neither branch, so nothing below this node is touched.
            ContainmentType containType = camera.cameraSight.Contains(nodeBoundingBox);
            if (containType == ContainmentType.Contains)
            {
                UpdateDraw2(camera, false);
            }
            else if (containType == ContainmentType.Intersects)
            {
                UpdateDraw2(camera, true);
            }
        }
        /// <summary>
        /// Visits both model lists, then forwards bbCheck to the children so the decision made in
        /// UpdateDraw carries down the tree. Each model is called with false.
        /// </summary>
        private void UpdateDraw2(fernEngine.camera.Camera camera, bool bbCheck)
        {
            foreach (EnvModel dModel in modelList)
            {
                dModel.UpdateDraw(camera, false);  
            }

            foreach (EnvModel dModel in modelList2)
            {
                dModel.UpdateDraw(camera, false);
            }
            foreach (OcTreeNode otNode in childList)
            {
                otNode.UpdateDraw(camera, bbCheck);
            }
        }

        /// <summary>
        /// load cac model de hien thi len shadow map
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="mainLight"></param>
        /// <param name="PCFSM"></param>
        /// <param name="bbCheck"></param>
        public void UpdateShadowMap(fernEngine.camera.Camera camera, FernMainLight mainLight, bool PCFSM, bool bbCheck)
        {
            if (bbCheck == false)
            {
                UpdateShadowMap2(camera, mainLight, PCFSM, false);
                return;
            }
            // Uses the same three-way culling as UpdateDraw, but against the light's frustum
            // rather than the camera's view.
            ContainmentType containType = mainLight.lightFrustum.Contains(nodeBoundingBox);
            if (containType == ContainmentType.Contains)
            {
                UpdateShadowMap2(camera, mainLight, PCFSM, false);
            }
            else if (containType == ContainmentType.Intersects)
            {
                UpdateShadowMap2(camera, mainLight, PCFSM, true);
            }
        }

        public void UpdateShadowMap2(fernEngine.camera.Camera camera, FernMainLight mainLight, bool PCFSM, bool bbCheck)
        {
            foreach (EnvModel dModel in modelList)
            {
                // Each model receives camera, not mainLight. mainLight and PCFSM are only carried
                // down to the children's frustum tests.
                dModel.UpdateShadowMap(camera, false);
            }
            foreach (EnvModel dModel in modelList2)
            {
                dModel.UpdateShadowMap(camera, false);
            }
            foreach (OcTreeNode otNode in childList)
            {
                otNode.UpdateShadowMap(camera, mainLight, PCFSM, bbCheck);
            }
        }

        /// <summary>
        /// vẽ theo từng group đến frustum của camera (FOV+Z_far)
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="bbCheck"></param>
        public void Draw(fernEngine.camera.Camera camera, bool bbCheck)
        {
            if (bbCheck == false)
            {
                Draw2(camera, false);
                return;
            }
            // Uses the same three-way test against cameraSight as UpdateDraw, so with the same
            // camera the same subtrees are skipped here.
            ContainmentType containType = camera.cameraSight.Contains(nodeBoundingBox);
            if (containType == ContainmentType.Contains)
            {
                Draw2(camera, false);
            }
            else if (containType == ContainmentType.Intersects)
            {
                Draw2(camera, true);
            }
        }

        /// <summary>
        /// vẽ từng body
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="bbCheck"></param>
        private void Draw2(fernEngine.camera.Camera camera, bool bbCheck)
        {
            foreach (EnvModel dModel in modelList)
            {
                dModel.Draw(camera);
            }
            foreach (EnvModel dModel in modelList2)
            {
                dModel.Draw(camera);
            }
            foreach (OcTreeNode otNode in childList)
            {
                otNode.Draw(camera, bbCheck);
            }
        }

        public void DrawShadowMap(fernEngine.camera.Camera camera, FernMainLight mainLight, bool PCFSM)
        {
        }
    }
}
