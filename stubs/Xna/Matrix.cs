// Stand-in for XNA 3.1 (see README): Matrix (row vectors, v * M; right-handed). Written from the game's calls.
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Only the members the game calls are here. XNA's Matrix also has equality operators,
    /// Transpose, Decompose and quaternion and yaw-pitch-roll constructors, which this lacks, so
    /// comparing two matrices with Equals falls back to the default struct comparison.
    /// </summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        public static Matrix Identity => new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);

        #region Basis properties

        public Vector3 Translation
        {
            get => new Vector3(M41, M42, M43);
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }

        public Vector3 Right
        {
            get => new Vector3(M11, M12, M13);
            set { M11 = value.X; M12 = value.Y; M13 = value.Z; }
        }

        public Vector3 Up
        {
            get => new Vector3(M21, M22, M23);
            set { M21 = value.X; M22 = value.Y; M23 = value.Z; }
        }

        public Vector3 Forward
        {
            get => new Vector3(-M31, -M32, -M33);
            set { M31 = -value.X; M32 = -value.Y; M33 = -value.Z; }
        }

        #endregion

        #region Creation

        public static Matrix CreateTranslation(Vector3 position) => CreateTranslation(position.X, position.Y, position.Z);
        public static void CreateTranslation(ref Vector3 position, out Matrix result) => result = CreateTranslation(position);

        public static Matrix CreateTranslation(float x, float y, float z) =>
            new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1);

        public static Matrix CreateScale(float scale) => CreateScale(new Vector3(scale, scale, scale));

        public static Matrix CreateScale(Vector3 scales) =>
            new Matrix(scales.X, 0, 0, 0, 0, scales.Y, 0, 0, 0, 0, scales.Z, 0, 0, 0, 0, 1);

        public static Matrix CreateRotationX(float radians)
        {
            float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
            return new Matrix(1, 0, 0, 0, 0, c, s, 0, 0, -s, c, 0, 0, 0, 0, 1);
        }

        public static Matrix CreateRotationY(float radians)
        {
            float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
            return new Matrix(c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1);
        }

        public static Matrix CreateRotationZ(float radians)
        {
            float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
            return new Matrix(c, s, 0, 0, -s, c, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
        }

        // View matrix: the camera looks down its -Z.
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 z = Vector3.Normalize(cameraPosition - cameraTarget);
            Vector3 x = Vector3.Normalize(Vector3.Cross(cameraUpVector, z));
            Vector3 y = Vector3.Cross(z, x);
            return new Matrix(x.X, y.X, z.X, 0, x.Y, y.Y, z.Y, 0, x.Z, y.Z, z.Z, 0,
                -Vector3.Dot(x, cameraPosition), -Vector3.Dot(y, cameraPosition), -Vector3.Dot(z, cameraPosition), 1);
        }

        public static void CreateLookAt(ref Vector3 cameraPosition, ref Vector3 cameraTarget, ref Vector3 cameraUpVector, out Matrix result) =>
            result = CreateLookAt(cameraPosition, cameraTarget, cameraUpVector);

        // Projections map view depth -near..-far to 0..1.
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            // XNA throws ArgumentOutOfRangeException for a field of view outside 0 to Pi, for a
            // near or far distance that is not positive, and for a near distance not below the far
            // one. Nothing is checked here.
            float yScale = 1f / (float)Math.Tan(fieldOfView * 0.5f);
            float range = nearPlaneDistance - farPlaneDistance;
            return new Matrix(yScale / aspectRatio, 0, 0, 0, 0, yScale, 0, 0, 0, 0, farPlaneDistance / range, -1,
                0, 0, nearPlaneDistance * farPlaneDistance / range, 0);
        }

        public static Matrix CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane)
        {
            float range = zNearPlane - zFarPlane;
            return new Matrix(2f / width, 0, 0, 0, 0, 2f / height, 0, 0, 0, 0, 1f / range, 0, 0, 0, zNearPlane / range, 1);
        }

        public static void CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane, out Matrix result) =>
            result = CreateOrthographic(width, height, zNearPlane, zFarPlane);

        #endregion

        #region Operations

        public static Matrix Invert(Matrix matrix)
        {
            N.Matrix4x4.Invert(ToNumerics(matrix), out N.Matrix4x4 r);
            return new Matrix(r.M11, r.M12, r.M13, r.M14, r.M21, r.M22, r.M23, r.M24,
                              r.M31, r.M32, r.M33, r.M34, r.M41, r.M42, r.M43, r.M44);
        }

        public static void Invert(ref Matrix matrix, out Matrix result) => result = Invert(matrix);

        public static Matrix Multiply(Matrix a, Matrix b) => new Matrix(
            a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
            a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
            a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
            a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,
            a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
            a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
            a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
            a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,
            a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
            a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
            a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
            a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,
            a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
            a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
            a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
            a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44);

        // The ref/out forms copy their inputs first, so the result may be one of them.
        public static void Multiply(ref Matrix a, ref Matrix b, out Matrix result) => result = Multiply(a, b);

        public static Matrix Multiply(Matrix m, float s) =>
            new Matrix(m.M11 * s, m.M12 * s, m.M13 * s, m.M14 * s, m.M21 * s, m.M22 * s, m.M23 * s, m.M24 * s,
                       m.M31 * s, m.M32 * s, m.M33 * s, m.M34 * s, m.M41 * s, m.M42 * s, m.M43 * s, m.M44 * s);

        public static void Multiply(ref Matrix m, float s, out Matrix result) => result = Multiply(m, s);

        public static Matrix Add(Matrix a, Matrix b) =>
            new Matrix(a.M11 + b.M11, a.M12 + b.M12, a.M13 + b.M13, a.M14 + b.M14,
                       a.M21 + b.M21, a.M22 + b.M22, a.M23 + b.M23, a.M24 + b.M24,
                       a.M31 + b.M31, a.M32 + b.M32, a.M33 + b.M33, a.M34 + b.M34,
                       a.M41 + b.M41, a.M42 + b.M42, a.M43 + b.M43, a.M44 + b.M44);

        public static void Add(ref Matrix a, ref Matrix b, out Matrix result) => result = Add(a, b);

        public static Matrix Lerp(Matrix a, Matrix b, float amount) => Add(a, Multiply(Add(b, Multiply(a, -1f)), amount));

        public static Matrix operator *(Matrix a, Matrix b) => Multiply(a, b);
        public static Matrix operator *(Matrix m, float s) => Multiply(m, s);
        public static Matrix operator +(Matrix a, Matrix b) => Add(a, b);

        #endregion

        static N.Matrix4x4 ToNumerics(Matrix m) =>
            new N.Matrix4x4(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                            m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
    }
}
