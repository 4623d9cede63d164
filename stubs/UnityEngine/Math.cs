// Stand-in for the Unity engine's math (UnityEngine): Vector3, Quaternion, Color, Mathf, Random; plain real math.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3 (0f, 0f, 1f); } }
        public static Vector3 up { get { return new Vector3 (0f, 1f, 0f); } }

        public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
        /// <summary>
        /// Only an exact zero length gives zero here, while Unity also returns zero for lengths
        /// below about 1e-5.
        /// </summary>
        public Vector3 normalized { get { float m = magnitude; return m > 0f ? this / m : zero; } }

        public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

        public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator * (float d, Vector3 a) { return a * d; }
        public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion (0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis (float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            float half = angle * Mathf.Deg2Rad / 2f, s = (float)Math.Sin (half);
            return new Quaternion (n.x * s, n.y * s, n.z * s, (float)Math.Cos (half));
        }

        // Unity's order: z, then x, then y.
        public static Quaternion Euler (float x, float y, float z)
        {
            return AngleAxis (y, Vector3.up) * AngleAxis (x, new Vector3 (1f, 0f, 0f)) * AngleAxis (z, Vector3.forward);
        }
        public static Quaternion Euler (Vector3 euler) { return Euler (euler.x, euler.y, euler.z); }

        public Vector3 eulerAngles {
            get {
                float sin_x = Mathf.Clamp (2f * (w * x - y * z), -1f, 1f);
                return new Vector3 (Degrees (Math.Asin (sin_x)),
                    Degrees (Math.Atan2 (2f * (w * y + x * z), 1f - 2f * (x * x + y * y))),
                    Degrees (Math.Atan2 (2f * (w * z + x * y), 1f - 2f * (x * x + z * z))));
            }
        }

        static float Degrees (double radians)
        {
            float d = (float)(radians * Mathf.Rad2Deg) % 360f;
            return d < 0f ? d + 360f : d;
        }

        public static Quaternion LookRotation (Vector3 forward)
        {
            Vector3 f = forward.normalized;
            float yaw = (float)Math.Atan2 (f.x, f.z) * Mathf.Rad2Deg;
            float pitch = -(float)Math.Asin (Mathf.Clamp (f.y, -1f, 1f)) * Mathf.Rad2Deg;
            return Euler (pitch, yaw, 0f);
        }

        public static Quaternion Inverse (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }

        public static Quaternion Lerp (Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01 (t);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
            Quaternion q = new Quaternion (a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float m = (float)Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion (q.x / m, q.y / m, q.z / m, q.w / m);
        }

        public static Quaternion operator * (Quaternion a, Quaternion b)
        {
            return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator * (Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3 (q.x, q.y, q.z);
            Vector3 t = Vector3.Cross (u, v) * 2f;
            return v + t * q.w + Vector3.Cross (u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color (1f, 1f, 1f); } }
        public static Color black { get { return new Color (0f, 0f, 0f); } }
        public static Color blue { get { return new Color (0f, 0f, 1f); } }

        public static Color Lerp (Color a, Color b, float t)
        {
            t = Mathf.Clamp01 (t);
            return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator * (Color a, Color b) { return new Color (a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Abs (float f) { return Math.Abs (f); }
        public static float Sin (float f) { return (float)Math.Sin (f); }
        public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
        public static float Round (float f) { return (float)Math.Round (f, MidpointRounding.ToEven); }
        public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }
        public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01 (float value) { return Clamp (value, 0f, 1f); }
        public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random ();

        public static void InitState (int seed) { generator = new System.Random (seed); }
        /// <summary>
        /// The result lies in [min, max) because NextDouble never reaches 1, while Unity's float
        /// Range can also return max.
        /// </summary>
        public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }
        public static int Range (int min, int max) { return max > min ? generator.Next (min, max) : min; }
    }
}
