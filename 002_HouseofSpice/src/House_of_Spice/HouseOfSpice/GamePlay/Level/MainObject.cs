using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using fernEngine.camera;
using fernEngine.physics;

namespace House_of_Spice.GamePlay.Level
{
    /// <summary>
    /// The level's main model (ground and walls), receives the main light's shadow.
    /// </summary>
    public class MainObject : FernModel
    {
        public MainObject(Game game, ContentManager content)
            : base(game)
        {
            model = content.Load<Model>("Models\\Level\\Main\\main" + GamePlayManager.LevelID);
            InitCommonData();
            TechniqueSelection(Technique.TextureColorLitMLT_Arr1);
        }

        public void DrawWithShadow(Camera camera)
        {
            FernMainLight mainLight = GamePlayManager.fernMainLight;
            foreach (ModelMesh mesh in model.Meshes)
            {
                Matrix.Multiply(ref modelTransforms[mesh.ParentBone.Index], ref world, out worldTransform);
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques["ShadowedScene"];
                    effect.Parameters["World"].SetValue(worldTransform);
                    effect.Parameters["ViewProjection"].SetValue(camera.cameraSight.Matrix);
                    effect.Parameters["LightViewProj"].SetValue(mainLight.lightFrustum.Matrix);
                    effect.Parameters["ShadowMap"].SetValue(mainLight.shadowMap);
                }
                mesh.Draw();
            }
        }
    }
}
