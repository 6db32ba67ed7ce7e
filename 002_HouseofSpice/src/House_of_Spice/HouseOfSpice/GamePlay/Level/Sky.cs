using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace House_of_Spice.GamePlay.Level
{
    /// <summary>
    /// Sky dome (content type): a model and its texture, drawn around the viewer.
    /// </summary>
    public class Sky
    {
        public Model model;
        public Texture2D texture;

        public void Draw(Matrix view, Matrix projection)
        {
            // rotation only: the sky stays centred on the viewer
            view.M41 = 0;
            view.M42 = 0;
            view.M43 = 0;
            Matrix viewProjection = view * projection;

            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques["Sky"];
                    effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index]);
                    effect.Parameters["ViewProjection"].SetValue(viewProjection);
                    effect.Parameters["Texture"].SetValue(texture);
                }
                mesh.Draw();
            }
        }
    }
}
