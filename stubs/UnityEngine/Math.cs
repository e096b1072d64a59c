// Stand-in for the Unity engine: the vector, rotation and colour values that the game's scripts use.
using System;

namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 forward => new(0, 0, 1);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude < 1e-5f ? default : this * (1 / magnitude);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public override string ToString() => $"({x:0.#}, {y:0.#}, {z:0.#})";
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new(0, 0, 0, 1);
        internal Quaternion inverse => new(-x, -y, -z, w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        // Turns forward (0, 0, 1) to the direction with world up: a turn about y after a tilt about x.
        internal static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            float tilt = -MathF.Asin(Math.Clamp(f.y, -1, 1)) / 2, turn = MathF.Atan2(f.x, f.z) / 2;
            return new Quaternion(0, MathF.Sin(turn), 0, MathF.Cos(turn)) * new Quaternion(MathF.Sin(tilt), 0, 0, MathF.Cos(tilt));
        }
    }

    /// <summary>
    /// Unlike Unity's Color, which also carries alpha, this stub holds only red, green and blue.
    /// </summary>
    public record struct Color(float r, float g, float b)
    {
        public static Color red => new(1, 0, 0);
        public static Color white => new(1, 1, 1);
    }

    /// <summary>
    /// Unity's Ray normalizes the direction it is given; this stub keeps it as passed, and
    /// Physics.Raycast here normalizes it itself.
    /// </summary>
    public record struct Ray(Vector3 origin, Vector3 direction);

    public struct RaycastHit
    {
        public Collider collider;
    }
}
