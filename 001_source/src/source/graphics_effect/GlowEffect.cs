using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using fernEngine.utils;

namespace fernEngine.MyEffect
{
    public class GlowEffect
    {
        RenderTarget2D renderTarget2;
        GraphicsDevice device;
        Effect GaussianBlur;
        Effect Combine;

        // 用 constructor 預先設定好 device
        public GlowEffect(Game game)
        {
            device = game.GraphicsDevice;
        }

        public void Initialize()
        {
            renderTarget2 = new RenderTarget2D(device, device.Viewport.Width, device.Viewport.Height, 
                                                1, device.DisplayMode.Format);
        }

        public void LoadContent(ContentManager content)
        {
            GaussianBlur = content.Load<Effect>("Effect/GaussianBlur");
            Combine = content.Load<Effect>("Effect/Combine");

        }

        public Texture2D GenGlowResult(SpriteBatch spriteBatch, float factor, 
                                        ResolveTexture2D resolveTarget, RenderTarget2D renderTarget1)
        {
            device.SetRenderTarget(0, renderTarget2);
            SetBlurEffectParameters(GaussianBlur, factor / device.Viewport.Width, 0);           
            SpriteBatchHelper.DrawQuad(spriteBatch, renderTarget1.GetTexture(), GaussianBlur);

            device.SetRenderTarget(0, renderTarget1);
            SetBlurEffectParameters(GaussianBlur, 0, factor / device.Viewport.Height);            
            SpriteBatchHelper.DrawQuad(spriteBatch, renderTarget2.GetTexture(), GaussianBlur);

            device.SetRenderTarget(0, renderTarget2);
            Combine.Parameters["glowFactor"].SetValue(factor);
            device.Textures[1] = renderTarget1.GetTexture();           
            SpriteBatchHelper.DrawQuad(spriteBatch, resolveTarget, Combine);
            device.SetRenderTarget(0, null);

            return renderTarget2.GetTexture();
        }        

        internal static void SetBlurEffectParameters(Effect GaussianBlur, float dx, float dy)
        {
            // Look up the sample weight and offset effect parameters.
            EffectParameter weightsParameter, offsetsParameter;

            weightsParameter = GaussianBlur.Parameters["SampleWeights"];
            offsetsParameter = GaussianBlur.Parameters["SampleOffsets"];

            // 取的 weightsParameter 的長度
            int sampleCount = weightsParameter.Elements.Count;

            // Create temporary arrays for computing our filter settings.
            float[] sampleWeights = new float[sampleCount];
            Vector2[] sampleOffsets = new Vector2[sampleCount];


            // The first sample always has a zero offset.
            sampleWeights[0] = ComputeGaussian(0);
            sampleOffsets[0] = new Vector2(0);

            // Maintain a sum of all the weighting values.
            float totalWeights = sampleWeights[0];

            // Add pairs of additional sample taps, positioned
            // along a line in both directions from the center.
            for (int i = 0; i < sampleCount / 2; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i+1);
                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;

                totalWeights += weight * 2;

                // To get the maximum amount of blurring from a limited number of
                // pixel shader samples, we take advantage of the bilinear filtering
                // hardware inside the texture fetch unit. If we position our texture
                // coordinates exactly halfway between two texels, the filtering unit
                // will average them for us, giving two samples for the price of one.
                // This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by
                // positioning us nicely in between two texels.
                float sampleOffset = i * 2 + 1.5f;

                // Store texture coordinate offsets for the positive and negative taps.
                Vector2 delta = new Vector2(dx, dy) * sampleOffset;
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < sampleWeights.Length; i++)
                sampleWeights[i] /= totalWeights;

            // Tell the effect about our new filter settings.
            weightsParameter.SetValue(sampleWeights);
            offsetsParameter.SetValue(sampleOffsets);
        }

        /// <summary>
        /// Evaluates a single point on the Gaussian falloff curve.
        /// Used for setting up the blur filter weightings.
        /// </summary>
        static float ComputeGaussian(float n)
        {
            float theta = 4;

            // Gaussian function
            return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) *
                           Math.Exp(-(n * n) / (2 * theta * theta)));
        }
    }
}
