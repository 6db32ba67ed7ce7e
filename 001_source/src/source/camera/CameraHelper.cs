/*
 * Turns a cursor position in viewport pixels into a world-space picking ray, and also hands back
 * the two points the ray was built from.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace fernEngine.camera
{
    public static class CameraHelper
    {
        /// <summary>
        /// Pick ray from the camera through a screen point (cursor in viewport pixels).
        /// </summary>
        public static void GetRayPointInModel(GraphicsDevice device, Camera camera, ref Ray ray,
                                              ref Vector3 nearPoint, ref Vector3 farPoint, ref Vector2 cursor)
        {
            Viewport viewport = device.Viewport;
            // Depth 0 and depth 1 unproject to the near and far clip planes. The identity world
            // matrix keeps both points in world space.
            nearPoint = viewport.Unproject(new Vector3(cursor.X, cursor.Y, 0f), camera.projection, camera.view, Matrix.Identity);
            farPoint = viewport.Unproject(new Vector3(cursor.X, cursor.Y, 1f), camera.projection, camera.view, Matrix.Identity);

            ray.Position = nearPoint;
            ray.Direction = Vector3.Normalize(farPoint - nearPoint);
        }
    }
}
