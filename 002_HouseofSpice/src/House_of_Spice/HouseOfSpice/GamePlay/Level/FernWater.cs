using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using fernEngine.camera;
using fernEngine.utils;
using OSDaia.ShareData.Level;

namespace House_of_Spice.GamePlay.Level
{
    /// <summary>
    /// The water plane y = waterHeight: reflection and refraction maps, then the water model.
    /// </summary>
    public class FernWater
    {
        #region Declaration Section
        private GraphicsDevice gd;
        private FernMainLight mainLight;
        private WaterEffectData waterData;
        private Model waterModel;
        private Matrix[] modelTransforms;
        private Matrix world;

        private RenderTarget2D refractionRT, reflectionRT;
        private Texture2D refractionMap, reflectionMap;

        public Matrix reflectionViewMatrix;
        public Matrix reflectionViewProjection;
        public BoundingFrustum waterBf;
        #endregion

        public FernWater(Game game, FernMainLight mainLight, WaterEffectData waterEffectData)
        {
            gd = game.GraphicsDevice;
            this.mainLight = mainLight;
            waterData = waterEffectData;

            waterModel = game.Content.Load<Model>("Models\\Level\\Water\\water");
            modelTransforms = new Matrix[waterModel.Bones.Count];
            waterModel.CopyAbsoluteBoneTransformsTo(modelTransforms);
            world = Matrix.CreateScale(new Vector3(waterData.waterSize, 1, waterData.waterSize))
                * Matrix.CreateTranslation(0, waterData.waterHeight, 0);

            PresentationParameters pp = gd.PresentationParameters;
            refractionRT = GfxComponent.CreateRenderTarget(gd, 1, pp.BackBufferFormat);
            reflectionRT = GfxComponent.CreateRenderTarget(gd, 1, pp.BackBufferFormat);
            waterBf = new BoundingFrustum(Matrix.Identity);
        }

        #region Update
        public void Update(Camera camera, GameTime gameTime)
        {
            // camera mirrored in the water plane: eye below it, forward and up with y flipped
            Vector3 eye = camera.cameraPosition;
            eye.Y = 2 * waterData.waterHeight - eye.Y;
            Vector3 forward = new Vector3(-camera.view.M13, camera.view.M23, -camera.view.M33);
            Vector3 up = new Vector3(camera.view.M12, -camera.view.M22, camera.view.M32);
            reflectionViewMatrix = Matrix.CreateLookAt(eye, eye + forward, up);

            Matrix.Multiply(ref reflectionViewMatrix, ref camera.projection, out reflectionViewProjection);
            waterBf.Matrix = reflectionViewProjection;
        }
        #endregion

        #region Reflection Refraction Maps
        public void DrawRefractionMapBegin(Camera camera)
        {
            gd.SetRenderTarget(0, refractionRT);
            gd.Clear(Color.Black);
        }

        public void DrawRefractionMapEnd(Camera camera)
        {
            gd.SetRenderTarget(0, null);
            refractionMap = refractionRT.GetTexture();
        }

        public void DrawReflectionMapBegin(Camera camera)
        {
            gd.SetRenderTarget(0, reflectionRT);
            gd.Clear(Color.Black);
        }

        public void DrawReflectionMapBeginEnd(Camera camera)
        {
            gd.SetRenderTarget(0, null);
            reflectionMap = reflectionRT.GetTexture();
        }
        #endregion

        #region Draw
        public void DrawWater(Camera camera, float time)
        {
            foreach (ModelMesh mesh in waterModel.Meshes)
            {
                Matrix worldTransform = modelTransforms[mesh.ParentBone.Index] * world;
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques["Water"];
                    effect.Parameters["World"].SetValue(worldTransform);
                    effect.Parameters["ViewProjection"].SetValue(camera.cameraSight.Matrix);
                    effect.Parameters["ReflectionViewProjection"].SetValue(reflectionViewProjection);
                    effect.Parameters["ReflectionMap"].SetValue(reflectionMap);
                    effect.Parameters["RefractionMap"].SetValue(refractionMap);
                    effect.Parameters["CameraPosition"].SetValue(camera.cameraPosition);
                    effect.Parameters["Time"].SetValue(time);
                    effect.Parameters["WaveLength"].SetValue(waterData.waveLength);
                    effect.Parameters["WaveHeight"].SetValue(waterData.waveHeight);
                    effect.Parameters["WindForce"].SetValue(waterData.windForce);
                    effect.Parameters["WindDirection"].SetValue(waterData.windDirection);
                    effect.Parameters["ShadowMap"].SetValue(mainLight.shadowMap);
                    effect.Parameters["LightViewProj"].SetValue(mainLight.lightFrustum.Matrix);
                }
                mesh.Draw();
            }
        }
        #endregion
    }
}
