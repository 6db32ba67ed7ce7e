// Stand-in for XNA 3.1 (see README): MathHelper. Written from the game's calls.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Holds only part of XNA's MathHelper, with no ToRadians, Distance or SmoothStep.
    /// </summary>
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2);
        public const float PiOver4 = (float)(Math.PI / 4);
        public const float TwoPi = (float)(Math.PI * 2);

        public static float Lerp(float value1, float value2, float amount) => value1 + (value2 - value1) * amount;
        public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);
        public static float Min(float value1, float value2) => value1 < value2 ? value1 : value2;
        public static float Max(float value1, float value2) => value1 > value2 ? value1 : value2;

    }
}
