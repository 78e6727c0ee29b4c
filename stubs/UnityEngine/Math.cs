// Stand-in for the engine's math types (Vector2, Vector3, Quaternion, Plane, Ray, Mathf, Random),
// handing the arithmetic to System.Numerics.
using System;
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Vector3(Num.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal Num.Vector3 N => new(x, y, z);

        public static Vector3 zero => default;
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 forward => new(0, 0, 1);
        public float magnitude => N.Length();
        public float sqrMagnitude => N.LengthSquared();
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => Num.Vector3.Dot(a.N, b.N);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.N - b.N);
        public static Vector3 operator *(Vector3 a, float d) => new(a.N * d);
        public static Vector3 operator *(float d, Vector3 a) => new(a.N * d);
        public static Vector3 operator /(Vector3 a, float d) => new(a.N / d);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        internal Quaternion(Num.Quaternion q)
        {
            x = q.X;
            y = q.Y;
            z = q.Z;
            w = q.W;
        }

        internal Num.Quaternion N => new(x, y, z, w);

        public static Quaternion identity => new(Num.Quaternion.Identity);

        /// <summary>
        /// Degrees, applied about Z, then X, then Y, as the engine does.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) =>
            new(Num.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

        /// <summary>
        /// Turns +Z to forward with +Y toward up; a zero forward gives identity.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            if (forward.sqrMagnitude < 1e-10f)
            {
                return identity;
            }
            Num.Vector3 f = Num.Vector3.Normalize(forward.N);
            Num.Vector3 r = Num.Vector3.Normalize(Num.Vector3.Cross(up.N, f));
            Num.Vector3 u = Num.Vector3.Cross(f, r);
            return new(Num.Quaternion.CreateFromRotationMatrix(
                new Num.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        /// <summary>
        /// Inverse is internal in this stub, where Unity's is public.
        /// </summary>
        internal static Quaternion Inverse(Quaternion q) => new(Num.Quaternion.Inverse(q.N));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.N * b.N);
        public static Vector3 operator *(Quaternion q, Vector3 v) => new(Num.Vector3.Transform(v.N, q.N));
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Plane
    {
        /// <summary>
        /// The normal and distance are private here, unlike Unity's Plane, which exposes them as
        /// public properties.
        /// </summary>
        Vector3 normal;
        float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        /// <summary>
        /// True when the ray meets the plane ahead of its origin; enter is the distance along it.
        /// </summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            enter = Math.Abs(along) < 1e-6f ? 0 : (-Vector3.Dot(ray.origin, normal) - distance) / along;
            return enter > 0;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Random
    {
        static System.Random random = new();

        /// <summary>
        /// Seeds the generator, for repeatable runs.
        /// </summary>
        public static void InitState(int seed) => random = new(seed);

        /// <summary>
        /// The upper bound is excluded.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// Unity documents both bounds of its float Range as inclusive; here max comes back only
        /// when the cast of NextDouble to float rounds up to 1.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (point.sqrMagnitude > 1);
                return point;
            }
        }
    }
}
