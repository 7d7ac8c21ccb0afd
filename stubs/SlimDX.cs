// Stand-in for SlimDX, the managed DirectX library the viewer's engine draws with; it is not
// that library. It holds only the vector and colour types the viewer and the other stand-ins
// use, and a device that draws nothing.
using System;
using System.Xml.Serialization;

namespace SlimDX
{
    [Serializable]
    public struct Vector3
    {
        [XmlAttribute] public float X;
        [XmlAttribute] public float Y;
        [XmlAttribute] public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }

        internal float Length() { return (float)Math.Sqrt(Dot(this, this)); }

        internal static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        internal static Vector3 Normalize(Vector3 v) { return v * (1f / v.Length()); }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float amount) { return a + (b - a) * amount; }

        /// <summary>Rotates v by angle (radians) around the unit axis (Rodrigues' formula).</summary>
        internal static Vector3 Rotate(Vector3 v, Vector3 axis, float angle)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            return v * cos + Cross(axis, v) * sin + axis * (Dot(axis, v) * (1 - cos));
        }

        internal float this[int axis] { get { return axis == 0 ? X : axis == 1 ? Y : Z; } }
    }

    public struct Color4
    {
        private readonly float red, green, blue;

        public Color4(float red, float green, float blue)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
        }
    }
}

namespace SlimDX.Direct3D9
{
    [Flags]
    public enum ClearFlags
    {
        Target = 1
    }

    /// <summary>A device is not rebuilt here: it draws nothing.</summary>
    public class Device
    {
        public void Clear(ClearFlags flags, int color, float z, int stencil)
        {
        }
    }
}
