/*
 * Fits a directional-light shadow map to the nearby part of the camera's view. UpdateMainLight
 * combines the camera view with a short perspective (near 1, far 150) and rotates the eight
 * frustum corners into light space. It wraps them in a box and builds an orthographic light view
 * and projection over that box, also kept as lightFrustum. CreateShadowMapBegin and
 * CreateShadowMapEnd bracket the shadow pass: draws between them go to a 1024×1024 render target
 * with its own depth buffer, and End exposes the result as shadowMap.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using fernEngine.camera;
using fernEngine.utils;

namespace House_of_Spice.GamePlay.Level
{
    public class FernMainLight
    {
        const int shadowMapWidthHeight = 1024;

        public Vector3 lightPos, lightTarget;
        public Matrix lightViewProjection;

        private Vector3 lightDirection, iLightDirection;
        private Matrix lightRotation, iLightRotation, lightView;
        private Vector3 lightBoxPosition, myUp, lightBoxDir;

        private GraphicsDevice gd;
        private Game game;
        public RenderTarget2D shadowRenderTarget;
        public DepthStencilBuffer shadowDepthBuffer;
        private DepthStencilBuffer oldDepthBuffer;
        public Texture2D shadowMap;

        private Matrix projection;
        public BoundingFrustum lightAdjustBF, lightFrustum;
        private Vector3[] frustumCorners;
        private Matrix tempFrastrum = Matrix.Identity;
        private BoundingBox lightBox;
		private Vector3 boxSize, halfBoxSize;
	
        public Matrix lightProjection;

        public FernMainLight(Game game,GraphicsDevice gd)
        {
            this.game = game;
            this.gd = gd;

            this.lightPos = new Vector3(100, 10000, 100);
            this.lightTarget = Vector3.Zero;
            // Fixed unit-length direction (1/9 + 4/9 + 4/9 = 1); UpdateMainLight looks along its
            // negation.
            this.lightDirection = new Vector3(0.3333333F, 0.6666667F, -0.6666667F); // Directional light

            this.iLightDirection = -lightDirection;
            this.lightRotation = Matrix.Identity;
            this.iLightRotation = Matrix.Identity;
            this.myUp=Vector3.Up;
            this.lightBoxDir = Vector3.Zero;

            this.lightProjection = Matrix.Identity;

            //Setup ShadowMap renderTarget
            SurfaceFormat shadowFormat = unchecked((SurfaceFormat)(-1));
            // A 32-bit float target is tried first, then a 16-bit half float; if neither passes
            // the check, the value assigned above is kept.
            if (GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format,
                TextureUsage.Linear, QueryUsages.None, ResourceType.RenderTarget, SurfaceFormat.Single))
                shadowFormat = SurfaceFormat.Single;
            else if (GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format,
                TextureUsage.Linear, QueryUsages.None, ResourceType.RenderTarget, SurfaceFormat.HalfSingle))
                shadowFormat = SurfaceFormat.HalfSingle;

            PresentationParameters pp = gd.PresentationParameters;
            shadowRenderTarget = new RenderTarget2D(gd, shadowMapWidthHeight, shadowMapWidthHeight, 1, shadowFormat);
           
            // Sized to match the render target, because it replaces the device's own depth buffer
            // during the shadow pass.
            shadowDepthBuffer = new DepthStencilBuffer(gd, shadowMapWidthHeight, shadowMapWidthHeight, XNAUtils.SelectStencilMode());

            // Near 1 and far 150 limit the fitted region to the camera's first 150 units; on a
            // 1280×720 screen the aspect is 1.78.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, (float)GamePlayManager.screenWidth / (float)GamePlayManager.screenHeight, 1f, 150);
            lightAdjustBF = new BoundingFrustum(Matrix.Identity);
            lightFrustum = new BoundingFrustum(Matrix.Identity);
            frustumCorners = new Vector3[8];
      
            boxSize = Vector3.Zero;
            halfBoxSize = Vector3.Zero;
			
		
   
        }

        public void UpdateMainLight(Camera camera)
        {
            // Rotation into a frame that faces from the origin toward -lightDirection.
            Matrix.CreateLookAt(ref lightTarget, ref iLightDirection, ref myUp, out lightRotation);

            // main light view frustrum
            Matrix.Multiply(ref camera.view, ref projection, out tempFrastrum);
            lightAdjustBF.Matrix = tempFrastrum;

            lightAdjustBF.GetCorners(frustumCorners); //get camera frustrum corners

            // rotate to point to main light directional ray
            for (int i = 0; i < frustumCorners.Length; i++)
            {
                // Corners are overwritten in place, so the same array is reused on every call.
                Vector3.Transform(ref frustumCorners[i], ref lightRotation, out frustumCorners[i]);
            }

            // create bounding box to culling box light pos,
            lightBox = BoundingBox.CreateFromPoints(frustumCorners);

            Vector3.Subtract(ref lightBox.Max, ref lightBox.Min, out boxSize); // using box size vector
            Vector3.Multiply(ref boxSize, 0.5f, out halfBoxSize); // using half box size vector

            Vector3.Add(ref lightBox.Min, ref halfBoxSize, out lightBoxPosition); // box position center of x-z, y-min
            // Centre of the box in X and Y, placed on its minimum Z face.
            lightBoxPosition.Z = lightBox.Min.Z;

            // reset back to normal space.
            Matrix.Invert(ref lightRotation, out iLightRotation);
            Vector3.Transform(ref lightBoxPosition, ref iLightRotation, out lightBoxPosition);

            // The target is one unit along -lightDirection from the box position, so the view
            // faces the same way as the rotation above.
            Vector3.Subtract(ref lightBoxPosition, ref lightDirection, out lightBoxDir);
            Matrix.CreateLookAt(ref lightBoxPosition, ref lightBoxDir, ref myUp, out lightView);

            // Width and height are the box extents; depth runs from -1.5 × box depth to box depth,
            // so a box 40 deep gives near -60 and far 40.
            Matrix.CreateOrthographic(boxSize.X, boxSize.Y, -boxSize.Z*1.5f, boxSize.Z, out lightProjection);
        
            Matrix.Multiply(ref lightView, ref lightProjection, out tempFrastrum);
            lightFrustum.Matrix= tempFrastrum;
        }

        public void CreateShadowMapBegin()
        {
            gd.SetRenderTarget(0,shadowRenderTarget);
            oldDepthBuffer = gd.DepthStencilBuffer;
            gd.DepthStencilBuffer = shadowDepthBuffer;
            // White fills every texel that no caster overwrites during the pass.
            gd.Clear(Color.White);
        }

        public void CreateShadowMapEnd()
        {
            // Must follow CreateShadowMapBegin: it detaches the target, takes its texture and
            // restores the depth buffer saved there.
            gd.SetRenderTarget(0,null);
            shadowMap = shadowRenderTarget.GetTexture();
            gd.DepthStencilBuffer = oldDepthBuffer;
        }

    }
}
