// Stand-in for the Unity engine: vector, quaternion, colour and random math.
using System;
namespace UnityEngine {
public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    public static Vector3 up { get { return new Vector3(0, 1, 0); } }
    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
    public static Vector3 right { get { return new Vector3(1, 0, 0); } }
    public float sqrMagnitude { get { return x * x + y * y + z * z; } }
    public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
    public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta) {
        Vector3 d = target - current; float m = d.magnitude;
        if (m <= maxDelta || m == 0f) return target;
        return current + d / m * maxDelta;
    }
}

public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero { get { return new Vector2(0, 0); } }
    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
}

public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
    // Product of (w1, u1) and (w2, u2): scalar part w1w2 - u1.u2, vector part w1u2 + w2u1 + u1 x u2.
    public static Quaternion operator *(Quaternion a, Quaternion b) {
        Vector3 u1 = new Vector3(a.x, a.y, a.z), u2 = new Vector3(b.x, b.y, b.z);
        Vector3 u = u2 * a.w + u1 * b.w + Vector3.Cross(u1, u2);
        return new Quaternion(u.x, u.y, u.z, a.w * b.w - Vector3.Dot(u1, u2));
    }
    // v turned by (w, u): v + 2w(u x v) + 2u x (u x v).
    public static Vector3 operator *(Quaternion q, Vector3 v) {
        Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2f;
        return v + t * q.w + Vector3.Cross(u, t);
    }
    // The same rotation but for float rounding (q and -q turn alike).
    public static bool operator ==(Quaternion a, Quaternion b) { return Angle(a, b) < 1e-3f; }
    /// <summary>
    /// Like ==, this rests on Angle, which treats q and -q as the same rotation. Unity's operators
    /// compare the plain dot product against a threshold just under 1, so there q and -q count as
    /// unequal.
    /// </summary>
    public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
    public override bool Equals(object o) { return o is Quaternion && this == (Quaternion)o; }
    /// <summary>
    /// Unity's Quaternion combines the hashes of its four components instead of returning a
    /// constant.
    /// </summary>
    public override int GetHashCode() { return 0; } // nearly equal rotations must share a hash, so all do
    public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
    static Quaternion Norm(Quaternion q) { float m = (float)Math.Sqrt(Dot(q, q)); return m < 1e-8f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m); }
    public Quaternion normalized { get { return Norm(this); } }
    public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return n < 1e-12f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
    public static Quaternion AngleAxis(float angle, Vector3 axis) {
        axis = axis.normalized; if (axis.sqrMagnitude == 0f) return identity;
        double h = angle * Mathf.Deg2Rad * 0.5; float s = (float)Math.Sin(h);
        return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
    }
    // Unity order: rotate around z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) { return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward); }
    public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
    public Vector3 eulerAngles {
        get {
            Quaternion q = Norm(this);
            float sinX = 2f * (q.w * q.x - q.y * q.z); float ex, ey, ez;
            if (Math.Abs(sinX) > 0.99999f) { // gimbal lock: put everything into y
                ex = (float)Math.Sign(sinX) * 90f; ez = 0f;
                ey = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z)) * Mathf.Rad2Deg;
            } else {
                ex = (float)Math.Asin(sinX) * Mathf.Rad2Deg;
                ey = (float)Math.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y)) * Mathf.Rad2Deg;
                ez = (float)Math.Atan2(2f * (q.w * q.z + q.x * q.y), 1f - 2f * (q.x * q.x + q.z * q.z)) * Mathf.Rad2Deg;
            }
            return new Vector3(Turn(ex), Turn(ey), Turn(ez));
        }
        set { this = Euler(value); }
    }
    // An angle in degrees as 0 up to (not including) 360.
    static float Turn(float deg) { deg %= 360f; if (deg < 0f) deg += 360f; return deg >= 360f ? 0f : deg; }
    public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
    public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
        // A zero forward gives identity silently in this stub. Unity also returns identity but
        // logs that the look rotation viewing vector is zero.
        Vector3 f = forward.normalized; if (f.sqrMagnitude == 0f) return identity;
        Vector3 r = Vector3.Cross(up, f).normalized;
        if (r.sqrMagnitude == 0f) r = Vector3.Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f).normalized;
        Vector3 u = Vector3.Cross(f, r);
        float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
        float tr = m00 + m11 + m22; Quaternion q;
        if (tr > 0f) { float s = (float)Math.Sqrt(tr + 1f) * 2f; q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s); }
        else if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f; q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
        else if (m11 > m22) { float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f; q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s); }
        else { float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f; q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s); }
        return Norm(q);
    }
    // The turn that takes a to b, in a's own frame.
    static Quaternion Between(Quaternion a, Quaternion b) { return Inverse(Norm(a)) * Norm(b); }
    // Degrees of the smallest turn from a to b: twice the half-angle held in the turn between them.
    public static float Angle(Quaternion a, Quaternion b) {
        Quaternion d = Between(a, b);
        double side = Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        return (float)(2.0 * Math.Atan2(side, Math.Abs(d.w))) * Mathf.Rad2Deg;
    }
    // Turns from toward to by at most maxDegreesDelta, about the axis of the turn between them.
    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta) {
        float angle = Angle(from, to);
        if (angle <= maxDegreesDelta) return to;
        Quaternion d = Between(from, to);
        Vector3 axis = d.w < 0f ? new Vector3(-d.x, -d.y, -d.z) : new Vector3(d.x, d.y, d.z);
        return Norm(from) * AngleAxis(maxDegreesDelta, axis);
    }
}

public static class Mathf {
    public const float PI = (float)Math.PI, Infinity = float.PositiveInfinity;
    public const float Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
    public static float Min(float a, float b) { return a < b ? a : b; }
    public static float Max(float a, float b) { return a > b ? a : b; }
    public static int Max(int a, int b) { return a > b ? a : b; }
    public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    public static float Floor(float f) { return (float)Math.Floor(f); }
    public static float Ceil(float f) { return (float)Math.Ceiling(f); }
    public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
    public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
    // Equal but for float rounding (the callers compare whole numbers).
    public static bool Approximately(float a, float b) { return Math.Abs(a - b) < 1e-5f; }
}

public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    public static Color white { get { return new Color(1, 1, 1, 1); } }
    public static Color red { get { return new Color(1, 0, 0, 1); } }
    public static Color green { get { return new Color(0, 1, 0, 1); } }
}

public static class Random {
    static System.Random rng = new System.Random();
    public static void InitState(int seed) { rng = new System.Random(seed); }
    /// <summary>Integer range: min inclusive, max exclusive (min when max &lt;= min).</summary>
    public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    /// <summary>Float range: both ends inclusive.</summary>
    public static float Range(float min, float max) { return min + (max - min) * value; }
    public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
}
}
