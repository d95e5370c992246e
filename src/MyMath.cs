/*
 * Angle, vector and turning helpers plus random numbers and colors, all drawn from one shared
 * Random.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Head_Shot_2
{
    static class MyMath
    {
        private static Random randomize = new Random();

        /// <summary>
        /// Radians clockwise from straight up (negative Y): (0,-1) gives 0, (1,0) gives π/2.
        /// </summary>
        public static float GetAngle(Vector2 Vector)
        {
            return (float)Math.Atan2(Vector.X, -Vector.Y);
        }
        /// <summary>
        /// Inverse of GetAngle: 0 gives (0,-1), π/2 gives (1,0).
        /// </summary>
        public static Vector2 GetVector(float Angle)
        {
            return new Vector2((float)Math.Sin(Angle), -(float)Math.Cos(Angle));
        }
        public static Vector2 PointTo(Vector2 Source, Vector2 Target)
        {
            Target = Target - Source;
            // Equal points leave a zero vector, which normalizes to NaN components.
            Target.Normalize();
            return Target;
        }
        public static int GetRandomInteger(int Min,int Max)
        {
            // Adds one because Next excludes its upper bound, so (1, 6) yields 1 to 6.
            return randomize.Next(Min, Max + 1);
        }
        public static double GetRandomDouble()
        {
            return randomize.NextDouble();
        }
        public static float Lerp(float a, float b)
        {
            return MathHelper.Lerp(a, b, (float)randomize.NextDouble());
        }
        public static float WrapAngle360(float angle)
        {
            // One correction only: -30 becomes 330, but 800 becomes 440.
            if (angle < 0) angle += 360;
            if (angle >= 360)angle -= 360;
            return angle;
        }
        public static float Turn(float currentAngle, float desiredAngle, float turnSpeed)
        {
            // Steps at most turnSpeed the short way round: current 3, desired -3, speed 0.5 gives
            // a difference near 0.28, so the result is near -3.0.
            float wrappedAngle = MathHelper.WrapAngle(desiredAngle - currentAngle);
            wrappedAngle = MathHelper.Clamp(wrappedAngle, -turnSpeed, turnSpeed);
            return MathHelper.WrapAngle(currentAngle + wrappedAngle);
        }
        public static Color Color_Pastel()
        {
            return new Color((byte)randomize.Next(128, 256), (byte)randomize.Next(128, 256), (byte)randomize.Next(128, 256));
        }
        public static Color Color_All()
        {
            return new Color((byte)randomize.Next(0, 256), (byte)randomize.Next(0, 256), (byte)randomize.Next(0, 256));
        }
    }
}
