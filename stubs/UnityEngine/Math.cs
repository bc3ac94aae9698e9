// Stands in for the Unity engine's vectors and rotations.
using System;
using Numerics = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 zero => new Vector2(0, 0);

    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 d = target - current;
        return d.magnitude <= maxDistanceDelta ? target : current + d.normalized * maxDistanceDelta;
    }

    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

// Euler angles in degrees, applied z, then x, then y.
public struct Quaternion
{
    Numerics.Quaternion q;

    Quaternion(Numerics.Quaternion q) => this.q = q;

    public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

    public static Quaternion Euler(Vector3 euler)
    {
        Vector3 r = euler * (MathF.PI / 180);
        return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(r.y, r.x, r.z));
    }

    public Vector3 eulerAngles
    {
        get
        {
            Vector3 forward = this * new Vector3(0, 0, 1), up = this * new Vector3(0, 1, 0), right = this * new Vector3(1, 0, 0);
            return new Vector3(Degrees(MathF.Asin(Math.Clamp(-forward.y, -1, 1))), Degrees(MathF.Atan2(forward.x, forward.z)), Degrees(MathF.Atan2(right.y, up.y)));
        }
    }

    static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(Numerics.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)));

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        var p = Numerics.Vector3.Transform(new Numerics.Vector3(point.x, point.y, point.z), rotation.q);
        return new Vector3(p.X, p.Y, p.Z);
    }
}
