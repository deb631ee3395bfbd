// A plain stand-in for the Unity engine, not the engine: its value types, maths, random numbers and
// game time, with only the members that the scripts, the example and the tests call.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return System.Math.Abs(f); }
        public static float Round(float f) { return (float)System.Math.Round(f); }
        public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// The int form leaves max out.
        /// </summary>
        public static int Range(int min, int max) { return rng.Next(min, max); }

        /// <summary>
        /// The float form includes both ends.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (rng.Next(0x1000001) / (float)0x1000000);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }
}
