// Stand-in for XNA 3.1 (see README): Color (bytes R, G, B, A). Written from the game's calls.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }

        // Components 0..1, clamped.
        public Color(Vector4 vector) : this(ToByte(vector.X), ToByte(vector.Y), ToByte(vector.Z), ToByte(vector.W)) { }

        static byte ToByte(float value) => (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);

        public Vector4 ToVector4() => new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);

        public static Color Lerp(Color value1, Color value2, float amount) =>
            new Color(Vector4.Lerp(value1.ToVector4(), value2.ToVector4(), amount));

        public static Color White => new Color(255, 255, 255, 255);
        public static Color Black => new Color(0, 0, 0, 255);

        public override string ToString() => $"{{R:{R} G:{G} B:{B} A:{A}}}";
    }
}
