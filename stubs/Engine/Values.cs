// Stand-in for the Unity engine's value types (Vector2, Vector3, Quaternion, Color): not Unity's
// code; written from the game's scripts. Quaternion.Euler uses Unity's convention (degrees,
// rotation about Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine;

/// <summary>
/// Fmt formats each float with the invariant culture and joins them with ", ", and every ToString
/// here puts that list in parentheses; Euler multiplies three single-axis quaternions, and
/// eulerAngles reads the angles back from the rotation matrix.
/// </summary>
static class Fmt
{
    public static string Join(string format, params float[] values) =>
        string.Join(", ", Array.ConvertAll(values, v => v.ToString(format, CultureInfo.InvariantCulture)));
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public override string ToString() => "(" + Fmt.Join("F2", x, y) + ")";
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0.0f, 1.0f);
    public override string ToString() => "(" + Fmt.Join("F2", x, y, z) + ")";
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // Hamilton product: applying b, then a.
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    // Degrees; the result rotates about Z first, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

    static Quaternion Axis(float ax, float ay, float az, float degrees)
    {
        double half = degrees * Math.PI / 360.0;
        float s = (float)Math.Sin(half);
        return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
    }

    // Degrees in 0..360, the inverse of Euler (rotation matrix R = Ry * Rx * Rz).
    public Vector3 eulerAngles
    {
        get
        {
            double m02 = 2 * (x * z + y * w), m22 = 1 - 2 * (x * x + y * y);
            double m10 = 2 * (x * y + z * w), m11 = 1 - 2 * (x * x + z * z);
            double m12 = 2 * (y * z - x * w), m00 = 1 - 2 * (y * y + z * z), m20 = 2 * (x * z - y * w);
            double ex = Math.Asin(Math.Clamp(-m12, -1.0, 1.0));
            if (Math.Abs(m12) > 0.9999999) // looking straight up or down: z is taken as 0
                return new Vector3(Degrees(ex), Degrees(Math.Atan2(-m20, m00)), 0);
            return new Vector3(Degrees(ex), Degrees(Math.Atan2(m02, m22)), Degrees(Math.Atan2(m10, m11)));
        }
    }

    static float Degrees(double radians)
    {
        float d = (float)(radians * 180.0 / Math.PI % 360.0);
        d = d < 0 ? d + 360.0f : d;
        return d >= 360.0f ? 0.0f : d;
    }

    public override string ToString() => "(" + Fmt.Join("F5", x, y, z, w) + ")";
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1.0f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color white => new Color(1, 1, 1);
    public static Color black => new Color(0, 0, 0);
    public static Color green => new Color(0, 1, 0);
    public static Color red => new Color(1, 0, 0);
    public override string ToString() => "RGBA(" + Fmt.Join("F3", r, g, b, a) + ")";
}
