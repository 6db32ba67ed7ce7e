using Microsoft.Xna.Framework;
using fernEngine.camera;
using House_of_Spice.GamePlay;

namespace House_of_Spice.cam
{
    /// <summary>
    /// The game camera: looks from cameraPosition at a target.
    /// </summary>
    public class myCamera : Camera
    {
        public Vector3 cameraUp;
        public Vector3 camVelocity;     // units per second, for the audio listener

        public myCamera(Game game, Vector3 position, Vector3 target, Vector3 up)
        {
            cameraUp = up;
            camVelocity = Vector3.Zero;
            SetView(position, target);
        }

        public void CreateProjection(float far)
        {
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                (float)GamePlayManager.screenWidth / (float)GamePlayManager.screenHeight, 1f, far);
            UpdateCameraSight();
        }

        // move the camera; view, frustum and position stay together
        public void SetView(Vector3 position, Vector3 target)
        {
            cameraPosition = position;
            view = Matrix.CreateLookAt(position, target, cameraUp);
            UpdateCameraSight();
        }

        #region Directions
        // view matrix columns: x right, y up, z back
        public Vector3 GetCameraDirection
        {
            get { return new Vector3(-view.M13, -view.M23, -view.M33); }
        }

        public Vector3 GetCameraUp
        {
            get { return new Vector3(view.M12, view.M22, view.M32); }
        }
        #endregion
    }
}
