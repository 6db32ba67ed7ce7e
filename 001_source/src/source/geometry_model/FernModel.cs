/*
 * Draws a static model with the technique chosen by TechniqueSelection, so every effect of every
 * mesh must carry a technique of that name. Both Draw overloads end in DrawMeshes, which combines
 * each mesh's bone transform with the world matrix and sets World and ViewProjection before
 * drawing. The reflection overload first culls the whole model against the given frustum, using
 * the base class's total bounding sphere.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using fernEngine.camera;
using fernEngine.utils;

namespace fernEngine.physics
{
    /// <summary>
    /// Static (not skinned) model drawn with one technique of its effects.
    /// </summary>
    public class FernModel : BasicModel
    {
        protected string techniqueName;

        public FernModel(Game game) : base(game)
        {
            TechniqueSelection(Technique.Basic);
        }

        // the effect's technique carries the enum member's name
        public void TechniqueSelection(Technique tech)
        {
            techniqueName = tech.ToString();
        }

        public override void Draw(Camera camera)
        {
            // cameraSight holds view * projection once the camera has refreshed it, so no product
            // is computed here.
            Matrix viewProjection = camera.cameraSight.Matrix;
            DrawMeshes(ref viewProjection);
        }

        /// <summary>
        /// Draw through another view (water reflection); skipped outside its frustum.
        /// </summary>
        public override void Draw(Camera camera, ref Matrix viewProjection, BoundingFrustum frustum)
        {
            BoundingSphere sphere = new BoundingSphere();
            XNAUtils.TransformBoundingSphere2(totalBoundingSphere, ref world, ref sphere);
            if (frustum.Contains(sphere) == ContainmentType.Disjoint)
                return;
            DrawMeshes(ref viewProjection);
        }

        void DrawMeshes(ref Matrix viewProjection)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                // modelTransforms comes from the base class's bone copy, so
                // InitTotalBoundingSphere must have run before drawing.
                Matrix.Multiply(ref modelTransforms[mesh.ParentBone.Index], ref world, out worldTransform);
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques[techniqueName];
                    effect.Parameters["World"].SetValue(worldTransform);
                    effect.Parameters["ViewProjection"].SetValue(viewProjection);
                }
                mesh.Draw();
            }
        }
    }
}
