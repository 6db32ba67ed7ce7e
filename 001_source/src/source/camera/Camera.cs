using Microsoft.Xna.Framework;

namespace fernEngine.camera
{
    /// <summary>
    /// Base camera: view, projection, the frustum they make and the eye position.
    /// </summary>
    public class Camera
    {
        #region Camera Fields

        public Matrix view = Matrix.Identity;
        public Matrix projection = Matrix.Identity;
        public BoundingFrustum cameraSight = new BoundingFrustum(Matrix.Identity);
        public Vector3 cameraPosition;

        #endregion

        // keep the frustum in step with view * projection
        protected void UpdateCameraSight()
        {
            cameraSight.Matrix = view * projection;
        }
    }
}
