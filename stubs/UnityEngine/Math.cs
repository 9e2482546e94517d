// Stand-in for the Unity engine: the math types (vectors, rotation about z, colours, Mathf,
// Random, Bounds, AnimationCurve).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 up => new Vector2(0, 1);

        public static Vector2 left => new Vector2(-1, 0);

        public static Vector2 right => new Vector2(1, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 one => new Vector3(1, 1, 1);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    /// <summary>
    /// A rotation about z, the only axis a 2D game turns about.
    /// </summary>
    public struct Quaternion
    {
        float m_Angle;

        public static Quaternion identity => default;

        public Vector3 eulerAngles => new Vector3(0, 0, (m_Angle % 360 + 360) % 360);

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { m_Angle = z };

        public static Quaternion Inverse(Quaternion rotation) => Euler(0, 0, -rotation.m_Angle);

        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, 0, a.m_Angle + b.m_Angle);

        public static Vector3 operator *(Quaternion rotation, Vector3 v)
        {
            double radians = rotation.m_Angle * Math.PI / 180;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public static Color black => new Color(0, 0, 0);

        /// <summary>
        /// Pure yellow here; Unity's Color.yellow is RGBA(1, 0.92, 0.016, 1).
        /// </summary>
        public static Color yellow => new Color(1, 1, 0);

        public static Color clear => new Color(0, 0, 0, 0);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;

        public static float Abs(float f) => Math.Abs(f);

        public static float Max(float a, float b) => Math.Max(a, b);

        public static int Max(int a, int b) => Math.Max(a, b);

        public static float Min(float a, float b) => Math.Min(a, b);

        public static int Min(int a, int b) => Math.Min(a, b);

        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);

        /// <summary>
        /// For a negative t the % remainder is negative, so results differ from Unity, which wraps
        /// t with Repeat first: PingPong(-0.5, 1) gives -0.5 here and 0.5 in Unity.
        /// </summary>
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);

        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static void InitState(int seed) => s_Random = new System.Random(seed);

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive) => s_Random.Next(minInclusive, maxExclusive);
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }
    }

    public class AnimationCurve
    {
        float m_TimeStart, m_ValueStart, m_TimeEnd, m_ValueEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve { m_TimeStart = timeStart, m_ValueStart = valueStart, m_TimeEnd = timeEnd, m_ValueEnd = valueEnd };

        public float Evaluate(float time) => Mathf.Lerp(m_ValueStart, m_ValueEnd, (time - m_TimeStart) / (m_TimeEnd - m_TimeStart));
    }
}
