// Stand-in for the core and rendering types of the 3D engine library the viewer is built on;
// it is not that library. Only the types and members the viewer uses are here.
using System;
using SlimDX;

namespace VeltaZa.Core
{
    [Serializable]
    public class AxisAlignedBoundingBox
    {
        public AxisAlignedBoundingBox(Vector3 minimum, Vector3 maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public Vector3 Minimum { get; private set; }
        public Vector3 Maximum { get; private set; }
        public Vector3 Center { get { return Vector3.Lerp(Minimum, Maximum, 0.5f); } }
    }
}

namespace VeltaZa.Core.Rendering
{
    public enum RenderingMode
    {
        Wireframe = 0,
        Surfaces = 1,
        WireframeAndSurfaces = 2
    }
}

namespace VeltaZa.Rendering
{
    [Flags]
    public enum ReflectionType
    {
        None = 0,
        Diffuse = 1,
        Specular = 2,
        Environment = 4
    }
}

namespace VeltaZa.Rendering.DrawingEffects
{
    public interface IDrawingEffect
    {
    }

    /// <summary>The box drawn around the scene; a renderer is not rebuilt, so it only keeps its state.</summary>
    public class WorldBox : IDrawingEffect
    {
        public WorldBox()
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }
    }
}
