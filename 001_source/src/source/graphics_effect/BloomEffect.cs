/*
 * Produces a bloomed copy of a resolved scene with sprite quads. Pixels above a threshold go to a
 * half-size target, are blurred horizontally into a second half-size target, then vertically back
 * into the first. The blur is then combined with the original scene into a full-size result.
 * Initialize creates the targets and LoadContent the three effects; both must run before
 * GenBloomResult. The chosen preset sets the threshold and the combine intensities and
 * saturations.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using fernEngine.utils;

namespace fernEngine.MyEffect
{
    /// <summary>
    /// Bloom post effect: bright parts extracted, blurred at half size, combined with the scene.
    /// </summary>
    public class BloomEffect
    {
        GraphicsDevice device;
        Effect bloomExtractEffect;
        public Effect gaussianBlurEffect;
        Effect bloomCombineEffect;

        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;
        RenderTarget2D resultTarget;

        #region Presets

        // threshold, bloom intensity, base intensity, bloom saturation, base saturation
        static readonly float[][] presets =
        {
            new float[] { 0.3f, 1.2f, 1, 1, 1 },    // 0 normal
            new float[] { 0.1f, 1, 1, 1, 1 },       // 1 soft
            new float[] { 0.2f, 2, 1, 1.2f, 1 },    // 2 strong
            new float[] { 0.5f, 1.5f, 1, 0, 1 },    // 3 grey glow
            new float[] { 0, 1, 0.3f, 1, 1 },       // 4 hazy
            new float[] { 0.5f, 1, 1, 1, 1 }        // 5 subtle
        };
        float[] setting = presets[0];

        #endregion

        public BloomEffect(Game game)
        {
            device = game.GraphicsDevice;
        }

        public void Initialize()
        {
            PresentationParameters pp = device.PresentationParameters;
            // These are integer halves: a 1280x720 back buffer gives 640x360 blur targets, so the
            // blur works on a quarter of the pixels.
            int width = pp.BackBufferWidth / 2;
            int height = pp.BackBufferHeight / 2;
            renderTarget1 = new RenderTarget2D(device, width, height, 1, pp.BackBufferFormat);
            renderTarget2 = new RenderTarget2D(device, width, height, 1, pp.BackBufferFormat);
            resultTarget = GfxComponent.CreateRenderTarget(device, 1, pp.BackBufferFormat);
        }

        public void LoadContent(ContentManager content)
        {
            bloomExtractEffect = content.Load<Effect>("Effect/BloomExtract");
            gaussianBlurEffect = content.Load<Effect>("Effect/GaussianBlur");
            bloomCombineEffect = content.Load<Effect>("Effect/BloomCombine");
        }

        public void SetBloomSetting(int preset)
        {
            // The index picks a row of presets; anything outside 0 to 5 throws
            // IndexOutOfRangeException.
            setting = presets[preset];
        }

        public Texture2D GenBloomResult(SpriteBatch spriteBatch, ResolveTexture2D resolvedScene)
        {
            // bright parts
            device.SetRenderTarget(0, renderTarget1);
            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(setting[0]);
            SpriteBatchHelper.DrawQuad(spriteBatch, resolvedScene, bloomExtractEffect);

            // horizontal then vertical blur
            device.SetRenderTarget(0, renderTarget2);
            // Offsets are one texel of the half-size target, e.g. 1/640 for a 640-wide target. The
            // zero component limits this blur pass to one axis.
            SetBlurEffectParameters(1.0f / renderTarget1.Width, 0);
            SpriteBatchHelper.DrawQuad(spriteBatch, renderTarget1.GetTexture(), gaussianBlurEffect);

            device.SetRenderTarget(0, renderTarget1);
            SetBlurEffectParameters(0, 1.0f / renderTarget1.Height);
            SpriteBatchHelper.DrawQuad(spriteBatch, renderTarget2.GetTexture(), gaussianBlurEffect);

            // blurred bloom over the scene (sampler 1)
            device.SetRenderTarget(0, resultTarget);
            EffectParameterCollection parameters = bloomCombineEffect.Parameters;
            parameters["BloomIntensity"].SetValue(setting[1]);
            parameters["BaseIntensity"].SetValue(setting[2]);
            parameters["BloomSaturation"].SetValue(setting[3]);
            parameters["BaseSaturation"].SetValue(setting[4]);
            // The combine effect reads the unblurred scene from sampler 1, while the quad's own
            // texture, the blur, goes to sampler 0 through SpriteBatch.
            device.Textures[1] = resolvedScene;
            SpriteBatchHelper.DrawQuad(spriteBatch, renderTarget1.GetTexture(), bloomCombineEffect);
            // Target 0 goes back to the back buffer before the result's texture is taken.
            device.SetRenderTarget(0, null);

            return resultTarget.GetTexture();
        }

        public void SetBlurEffectParameters(float dx, float dy)
        {
            // The blur weights and offsets are computed by GlowEffect's static helper on this
            // class's blur effect.
            GlowEffect.SetBlurEffectParameters(gaussianBlurEffect, dx, dy);
        }
    }
}
