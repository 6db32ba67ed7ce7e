// Stand-in for XNA 3.1 (see README): Vector3. Written from the game's calls.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        #region Constants

        public static Vector3 Zero => new Vector3();
        public static Vector3 One => new Vector3(1f, 1f, 1f);
        public static Vector3 Up => new Vector3(0f, 1f, 0f);
        public static Vector3 Right => new Vector3(1f, 0f, 0f);
        public static Vector3 Left => new Vector3(-1f, 0f, 0f);
        public static Vector3 Forward => new Vector3(0f, 0f, -1f);

        #endregion

        #region Length and normal

        public float Length() => (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        public float LengthSquared() => X * X + Y * Y + Z * Z;

        public void Normalize()
        {
            float inv = 1f / Length();
            X *= inv; Y *= inv; Z *= inv;
        }

        public static Vector3 Normalize(Vector3 value)
        {
            value.Normalize();
            return value;
        }

        public static void Normalize(ref Vector3 value, out Vector3 result) => result = Normalize(value);

        public static float Distance(Vector3 value1, Vector3 value2) => (value1 - value2).Length();
        public static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        #endregion

        #region Interpolation

        public static Vector3 Lerp(Vector3 value1, Vector3 value2, float amount) => value1 + (value2 - value1) * amount;

        public static Vector3 CatmullRom(Vector3 value1, Vector3 value2, Vector3 value3, Vector3 value4, float amount)
        {
            float t2 = amount * amount, t3 = t2 * amount;
            return 0.5f * (2f * value2 + (value3 - value1) * amount
                + (2f * value1 - 5f * value2 + 4f * value3 - value4) * t2
                + (3f * value2 - value1 - 3f * value3 + value4) * t3);
        }

        #endregion

        #region Transform

        public static Vector3 Transform(Vector3 position, Matrix matrix) =>
            new Vector3(position.X * matrix.M11 + position.Y * matrix.M21 + position.Z * matrix.M31 + matrix.M41,
                        position.X * matrix.M12 + position.Y * matrix.M22 + position.Z * matrix.M32 + matrix.M42,
                        position.X * matrix.M13 + position.Y * matrix.M23 + position.Z * matrix.M33 + matrix.M43);

        public static void Transform(ref Vector3 position, ref Matrix matrix, out Vector3 result) => result = Transform(position, matrix);

        public static Vector3 TransformNormal(Vector3 normal, Matrix matrix) =>
            new Vector3(normal.X * matrix.M11 + normal.Y * matrix.M21 + normal.Z * matrix.M31,
                        normal.X * matrix.M12 + normal.Y * matrix.M22 + normal.Z * matrix.M32,
                        normal.X * matrix.M13 + normal.Y * matrix.M23 + normal.Z * matrix.M33);

        public static void TransformNormal(ref Vector3 normal, ref Matrix matrix, out Vector3 result) => result = TransformNormal(normal, matrix);

        #endregion

        #region Arithmetic

        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));

        public static Vector3 Add(Vector3 a, Vector3 b) => a + b;
        public static void Add(ref Vector3 a, ref Vector3 b, out Vector3 result) => result = a + b;
        public static Vector3 Subtract(Vector3 a, Vector3 b) => a - b;
        public static void Subtract(ref Vector3 a, ref Vector3 b, out Vector3 result) => result = a - b;
        public static Vector3 Multiply(Vector3 value, float scale) => value * scale;
        public static void Multiply(ref Vector3 value, float scale, out Vector3 result) => result = value * scale;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 v) => new Vector3(-v.X, -v.Y, -v.Z);
        public static Vector3 operator *(Vector3 a, Vector3 b) => new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
        public static Vector3 operator *(Vector3 v, float s) => new Vector3(v.X * s, v.Y * s, v.Z * s);
        public static Vector3 operator *(float s, Vector3 v) => new Vector3(v.X * s, v.Y * s, v.Z * s);
        public static Vector3 operator /(Vector3 a, Vector3 b) => new Vector3(a.X / b.X, a.Y / b.Y, a.Z / b.Z);
        public static Vector3 operator /(Vector3 v, float s) => new Vector3(v.X / s, v.Y / s, v.Z / s);
        public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        #endregion

        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        /// <summary>
        /// Formats with the invariant culture rather than the current culture XNA uses, so "{X:1.5
        /// Y:0 Z:2}" prints the same in every locale here.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X:{0} Y:{1} Z:{2}}}", X, Y, Z);
    }
}
