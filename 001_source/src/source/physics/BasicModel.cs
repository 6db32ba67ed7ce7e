/*
 * Holds the world matrix, absolute bone transforms and a model-space bounding sphere for a loaded
 * model, and answers intersection questions with spheres and rays. InitCommonData, called after
 * model is set, makes the collision model the same object and fills the bone transforms and the
 * total sphere; collision and drawing code read both. Spheres reach world space through the bone
 * transform, then the world matrix. The base ray tests use mesh bounding spheres.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using fernEngine.camera;
using fernEngine.utils;

namespace fernEngine.physics
{
    /// <summary>
    /// Base of the engine's models: world matrix, bone transforms, bounding spheres and ray tests.
    /// </summary>
    public class BasicModel
    {
        protected Game game;
        protected Model model;
        protected Model collisModel;

        protected Matrix world = Matrix.Identity;
        protected Matrix[] modelTransforms;
        protected Matrix worldTransform;
        protected BoundingSphere totalBoundingSphere;

        public BasicModel(Game game)
        {
            this.game = game;
        }

        #region Init

        // bone transforms, collision model and total bounding sphere of the loaded model
        protected void InitCommonData()
        {
            collisModel = model;
            InitTotalBoundingSphere();
        }

        // merges the mesh spheres (in model space, through their bones)
        protected void InitTotalBoundingSphere()
        {
            modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            BoundingSphere sphere = new BoundingSphere();
            for (int i = 0; i < model.Meshes.Count; i++)
            {
                ModelMesh mesh = model.Meshes[i];
                XNAUtils.TransformBoundingSphere2(mesh.BoundingSphere, ref modelTransforms[mesh.ParentBone.Index], ref sphere);
                // The first mesh's sphere starts the merge; with no meshes the field keeps its
                // default zero sphere.
                totalBoundingSphere = i == 0 ? sphere : BoundingSphere.CreateMerged(totalBoundingSphere, sphere);
            }
        }

        public Matrix GetWorld()
        {
            return world;
        }

        #endregion

        #region Update Draw

        public virtual void Update(Camera camera, GameTime gameTime)
        {
        }

        public virtual void Draw(Camera camera)
        {
        }

        public virtual void Draw(Camera camera, ref Matrix viewProjection, BoundingFrustum frustum)
        {
        }

        public virtual void DrawShadowMap(Camera camera, bool PCFSM)
        {
        }

        #endregion

        #region Collision

        public bool RayBoundingSphereIntersection(Ray ray, float maxDistance, ref float distance)
        {
            BoundingSphere sphere = new BoundingSphere();
            XNAUtils.TransformBoundingSphere2(totalBoundingSphere, ref world, ref sphere);
            float? hit = ray.Intersects(sphere);
            // A miss gives null. A hit further than maxDistance along the ray also counts as a
            // miss, and distance is then left unchanged.
            if (hit == null || hit.Value > maxDistance)
                return false;
            distance = hit.Value;
            return true;
        }

        public bool RayBoundingSphereMeshIntersection(Ray ray, ModelMesh mesh, ref float distance)
        {
            float? hit = ray.Intersects(MeshSphere(mesh));
            if (hit == null)
                return false;
            distance = hit.Value;
            return true;
        }

        public bool MeshBoundingSphereCollidesSphere(BoundingSphere sphere)
        {
            foreach (ModelMesh mesh in collisModel.Meshes)
            {
                if (MeshSphere(mesh).Intersects(sphere))
                    return true;
            }
            return false;
        }

        // mesh sphere in world space: bone transform * world
        BoundingSphere MeshSphere(ModelMesh mesh)
        {
            // Order matters: the bone transform places the mesh in model space, then world moves
            // it into the world.
            Matrix transform = modelTransforms[mesh.ParentBone.Index] * world;
            BoundingSphere sphere = new BoundingSphere();
            XNAUtils.TransformBoundingSphere2(mesh.BoundingSphere, ref transform, ref sphere);
            return sphere;
        }

        // without triangle data the mesh sphere stands for the mesh
        public virtual bool MeshRayTriangleCollision(ModelMesh mesh, Ray ray, ref float distanceRet)
        {
            return RayBoundingSphereMeshIntersection(ray, mesh, ref distanceRet);
        }

        public virtual bool ModelRayTriangleCollision(Ray ray, ref float distanceRet)
        {
            distanceRet = 0;
            // Returns at the first mesh hit in mesh order, so distanceRet is that mesh's distance,
            // not necessarily the nearest.
            foreach (ModelMesh mesh in collisModel.Meshes)
            {
                if (MeshRayTriangleCollision(mesh, ray, ref distanceRet))
                    return true;
            }
            return false;
        }

        public virtual bool ModelRayTriangleCollision(Ray ray, ref float distanceRet, float distanceCover, ref bool rayTriNotCollis)
        {
            // rayTriNotCollis is always cleared here, and a hit only counts when its distance is
            // within distanceCover.
            rayTriNotCollis = false;
            return ModelRayTriangleCollision(ray, ref distanceRet) && distanceRet <= distanceCover;
        }

        /// <summary>
        /// Signed distance along the ray to the plane (negative: behind the ray).
        /// </summary>
        protected float RayPlaneIntersection(ref Ray ray, ref Plane plane)
        {
            // With the plane as N·X + D = 0, the ray point P + t·dir meets it at t = -(N·P + D) /
            // (N·dir). Example: plane y = 0 and a ray from (0, 5, 0) pointing down give -(5) /
            // (-1) = 5. A ray parallel to the plane divides by zero and yields an infinite or NaN
            // float, not an exception.
            float rayPointDist = -(Vector3.Dot(plane.Normal, ray.Position) + plane.D);
            return rayPointDist / Vector3.Dot(plane.Normal, ray.Direction);
        }

        /// <summary>
        /// Same-side test: p (on the triangle's plane) lies inside a, b, c.
        /// </summary>
        protected bool PointInsideTriangle(ref Vector3 a, ref Vector3 b, ref Vector3 c, ref Vector3 p)
        {
            // Each edge's cross product with the point must face the same way as the triangle's
            // normal; >= 0 lets points on an edge count as inside. Example: a = (0,0,0), b =
            // (1,0,0), c = (0,1,0) and p = (0.2,0.2,0) give dots of 0.2, 0.6 and 0.2.
            Vector3 normal = Vector3.Cross(b - a, c - a);
            return Vector3.Dot(Vector3.Cross(b - a, p - a), normal) >= 0
                && Vector3.Dot(Vector3.Cross(c - b, p - b), normal) >= 0
                && Vector3.Dot(Vector3.Cross(a - c, p - c), normal) >= 0;
        }

        #endregion
    }
}
