// Part of the XNA 3.1 stand-in (see README.md). Real work: the vector maths that the project's results
// depend on, handed to System.Numerics where it has the operation. Row vectors: v * M.
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(); } }
        public static Vector2 One { get { return new Vector2(1f, 1f); } }

        internal N.Vector2 ToN() { return new N.Vector2(X, Y); }
        internal static Vector2 From(N.Vector2 v) { return new Vector2(v.X, v.Y); }

        public float Length() { return ToN().Length(); }
        public float LengthSquared() { return ToN().LengthSquared(); }
        public void Normalize() { this = From(N.Vector2.Normalize(ToN())); }

        public static Vector2 Lerp(Vector2 value1, Vector2 value2, float amount)
        { return From(N.Vector2.Lerp(value1.ToN(), value2.ToN(), amount)); }
        public static Vector2 Transform(Vector2 position, Matrix matrix)
        { return From(N.Vector2.Transform(position.ToN(), matrix.ToN())); }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public bool Equals(Vector2 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
        /// <summary>
        /// HashCode.Combine is seeded per process, so these hash codes change from run to run,
        /// unlike XNA, whose vector hash depends only on the component values.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine(X, Y); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 Up { get { return new Vector3(0f, 1f, 0f); } }

        internal N.Vector3 ToN() { return new N.Vector3(X, Y, Z); }
        internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }


        public static Vector3 Lerp(Vector3 value1, Vector3 value2, float amount)
        { return From(N.Vector3.Lerp(value1.ToN(), value2.ToN(), amount)); }
        public static Vector3 Transform(Vector3 position, Matrix matrix)
        { return From(N.Vector3.Transform(position.ToN(), matrix.ToN())); }
        public static Vector3 TransformNormal(Vector3 normal, Matrix matrix)
        { return From(N.Vector3.TransformNormal(normal.ToN(), matrix.ToN())); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return From(a.ToN() + b.ToN()); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return From(a.ToN() - b.ToN()); }
        public static Vector3 operator *(Vector3 a, float s) { return From(a.ToN() * s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public bool Equals(Vector3 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + "}"; }
    }

    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Vector4(Vector3 value, float w) { X = value.X; Y = value.Y; Z = value.Z; W = w; }

        public static bool operator ==(Vector4 a, Vector4 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }
        public bool Equals(Vector4 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector4 && this == (Vector4)obj; }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z, W); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + " W:" + W + "}"; }
    }
}
