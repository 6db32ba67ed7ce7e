using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace fernEngine.utils
{
    public static class XNAUtils
    {
        static Vector3[] corners;
        static readonly DepthFormat[] depthFormats =
            { DepthFormat.Depth24Stencil8, DepthFormat.Depth24Stencil4, DepthFormat.Depth24, DepthFormat.Depth16 };

        // shared buffers of the transforms below (call before a level loads)
        public static void Init()
        {
            corners = new Vector3[8];
        }

        /// <summary>
        /// Best depth/stencil format that the adapter matches with its display format.
        /// </summary>
        public static DepthFormat SelectStencilMode()
        {
            GraphicsAdapter adapter = GraphicsAdapter.DefaultAdapter;
            SurfaceFormat format = adapter.CurrentDisplayMode.Format;
            foreach (DepthFormat depthFormat in depthFormats)
            {
                if (adapter.CheckDepthStencilMatch(DeviceType.Hardware, format, format, depthFormat))
                    return depthFormat;
            }
            return DepthFormat.Depth16;
        }

        #region Bounding Volumes

        /// <summary>
        /// Box around the meshes' bounding spheres (through their bone transforms when useBones).
        /// </summary>
        public static BoundingBox GetmodelBB(Model model, bool useBones)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            BoundingBox box = new BoundingBox();
            BoundingSphere sphere = new BoundingSphere();
            for (int i = 0; i < model.Meshes.Count; i++)
            {
                ModelMesh mesh = model.Meshes[i];
                sphere = mesh.BoundingSphere;
                if (useBones)
                    TransformBoundingSphere2(mesh.BoundingSphere, ref transforms[mesh.ParentBone.Index], ref sphere);
                BoundingBox meshBox = BoundingBox.CreateFromSphere(sphere);
                box = i == 0 ? meshBox : BoundingBox.CreateMerged(box, meshBox);
            }
            return box;
        }

        // box around the eight transformed corners
        public static BoundingBox TransformBoundingBox(BoundingBox box, Matrix transform)
        {
            box.GetCorners(corners);
            for (int i = 0; i < corners.Length; i++)
                Vector3.Transform(ref corners[i], ref transform, out corners[i]);
            return BoundingBox.CreateFromPoints(corners);
        }

        // centre transformed, radius scaled by the largest axis scale
        public static void TransformBoundingSphere2(BoundingSphere sphere, ref Matrix transform, ref BoundingSphere result)
        {
            float scaleX = new Vector3(transform.M11, transform.M12, transform.M13).LengthSquared();
            float scaleY = new Vector3(transform.M21, transform.M22, transform.M23).LengthSquared();
            float scaleZ = new Vector3(transform.M31, transform.M32, transform.M33).LengthSquared();
            result.Radius = sphere.Radius * (float)Math.Sqrt(Math.Max(scaleX, Math.Max(scaleY, scaleZ)));
            result.Center = Vector3.Transform(sphere.Center, transform);
        }

        #endregion
    }
}
