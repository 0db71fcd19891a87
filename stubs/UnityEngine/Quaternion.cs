// Stand-in for Unity's UnityEngine.Quaternion: rotations with Unity's Euler order (Z, then X, then Y).
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion
    {
        const float kEpsilon = 0.000001f;
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double h = angle * Mathf.Deg2Rad * 0.5;
            float s = (float)System.Math.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)System.Math.Cos(h));
        }

        /// <summary>Rotates z degrees about z, then x about x, then y about y.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        /// <summary>The angles Euler would take to make this rotation, each in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double X = x, Y = y, Z = z, W = w, m02 = 2.0 * (X * Z + W * Y), m22 = 1.0 - 2.0 * (X * X + Y * Y);
                double cx = System.Math.Sqrt(m02 * m02 + m22 * m22), ex = System.Math.Atan2(2.0 * (W * X - Y * Z), cx), ey, ez = 0.0;
                if (cx > 0.00001)
                {
                    ey = System.Math.Atan2(m02, m22);
                    ez = System.Math.Atan2(2.0 * (X * Y + W * Z), 1.0 - 2.0 * (X * X + Z * Z));
                }
                else // x is +-90: only y and z together are known, so z is taken as 0
                    ey = System.Math.Atan2(2.0 * (W * Y - X * Z), 1.0 - 2.0 * (Y * Y + Z * Z));
                return new Vector3(Positive(ex), Positive(ey), Positive(ez));
            }
        }

        /// <summary>Radians to degrees in [0, 360), as Unity gives them (a hair below 0 stays).</summary>
        static float Positive(double rad)
        {
            const float flip = -0.0001f * Mathf.Rad2Deg;
            float a = (float)(rad * Mathf.Rad2Deg);
            return a < flip ? a + 360f : a > 360f + flip ? a - 360f : a;
        }

        /// <summary>The shortest rotation turning fromDirection into toDirection.</summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 f = fromDirection.normalized, t = toDirection.normalized;
            float d = Vector3.Dot(f, t);
            if (d < -0.999999f)
            {
                // Half turn: Unity's axis is the one most nearly square to "from", crossed with it.
                float ax = System.Math.Abs(f.x), ay = System.Math.Abs(f.y), az = System.Math.Abs(f.z);
                Vector3 pick = ax < ay ? (ax < az ? Vector3.right : Vector3.forward) : (ay < az ? Vector3.up : Vector3.forward);
                Vector3 axis = Vector3.Cross(pick, f).normalized;
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }
            Vector3 c = Vector3.Cross(f, t);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
        }

        /// <summary>
        /// Private here and without a zero check, unlike Unity's public Quaternion.Normalize, which
        /// returns identity for a near-zero quaternion. Its only caller, FromToRotation, passes a w
        /// of 1 + d, and d is at least -0.999999 on that path, so the magnitude never reaches zero.
        /// </summary>
        static Quaternion Normalize(Quaternion q)
        {
            float m = (float)System.Math.Sqrt(Dot(q, q));
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion operator *(Quaternion l, Quaternion r) => new Quaternion(
            l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y,
            l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
            l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x,
            l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z), t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1f - kEpsilon;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        public override bool Equals(object o) => o is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
        public override int GetHashCode() => System.HashCode.Combine(x, y, z, w);
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }
}
