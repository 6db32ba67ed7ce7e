using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OSDaia
{
    /// <summary>
    /// Content type: one model drawn at many world transforms.
    /// </summary>
    public class InstancedModel
    {
        public Model model;
        private Matrix[] boneTransforms;

        public void Initialize(GraphicsDevice device)
        {
            boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);
        }

        public void DrawInstances(Matrix[] instanceTransforms, Matrix viewProjection, bool shadow)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques[shadow ? "ShadowMap" : "TextureColorLitMLT_Arr1"];
                    effect.Parameters[shadow ? "LightViewProj" : "ViewProjection"].SetValue(viewProjection);
                }
                for (int i = 0; i < instanceTransforms.Length; i++)
                {
                    foreach (Effect effect in mesh.Effects)
                        effect.Parameters["World"].SetValue(boneTransforms[mesh.ParentBone.Index] * instanceTransforms[i]);
                    mesh.Draw();
                }
            }
        }
    }
}
