// Stand-in for the scene graph, camera and picking of the 3D engine library the viewer is built
// on; it is not that library. The scene is held and the camera moves for real; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SlimDX;
using VeltaZa.Core;
using VeltaZa.Core.Rendering;
using VeltaZa.Rendering;
using VeltaZa.Rendering.DrawingEffects;

namespace VeltaZa.Scene
{
    public class DrawingObject
    {
        internal DrawingObject(int id, AxisAlignedBoundingBox box)
        {
            ID = id;
            AABB = box;
            Visible = true;
        }

        public int ID { get; private set; }
        public bool Visible { get; set; }
        public AxisAlignedBoundingBox AABB { get; private set; }
    }

    public class IntersectHit
    {
        internal IntersectHit(int objectId, float distance)
        {
            ObjectID = objectId;
            Distance = distance;
        }

        public int ObjectID { get; private set; }
        public float Distance { get; private set; }
    }

    /// <summary>
    /// The engine's axes are left-handed: with the camera looking along +Z, +X is its right and
    /// +Y its up. Positive Left and RotateLeftHorizontal go to the camera's right.
    /// </summary>
    public class Camera
    {
        private static readonly Vector3 WorldUp = new Vector3(0, 1, 0);
        private Vector3 direction = new Vector3(0, 0, 1);

        internal Camera()
        {
            AngleOfView = (float)Math.PI / 4;
            Near = 1f;
        }

        public Vector3 Position { get; set; }

        public Vector3 Direction
        {
            get { return direction; }
            set { direction = Vector3.Normalize(value); }
        }

        /// <summary>Vertical angle of view, in radians.</summary>
        public float AngleOfView { get; set; }

        public float Near { get; set; }

        /// <summary>Looking straight down or up, the screen's right is +X.</summary>
        internal Vector3 Right
        {
            get
            {
                Vector3 right = Vector3.Cross(WorldUp, direction);
                return right.Length() < 1e-6f ? new Vector3(1, 0, 0) : Vector3.Normalize(right);
            }
        }

        /// <summary>Looking straight down, the screen's up is +Z.</summary>
        internal Vector3 Up { get { return Vector3.Cross(direction, Right); } }

        public void Forward(float distance)
        {
            Position += direction * distance;
        }

        /// <summary>
        /// Moves along the view direction laid flat. Looking straight down there is none, and the
        /// move goes against the screen's up.
        /// </summary>
        public void ForwardHorizontal(float distance)
        {
            Vector3 flat = new Vector3(direction.X, 0, direction.Z);
            Position += (flat.Length() < 1e-6f ? -Up : Vector3.Normalize(flat)) * distance;
        }

        public void Left(float distance)
        {
            Position += Right * distance;
        }

        public void UpVertical(float distance)
        {
            Position += WorldUp * distance;
        }

        public void RotateLeftHorizontal(float angle)
        {
            Direction = Vector3.Rotate(direction, WorldUp, angle);
        }

        /// <summary>Tilts the view up by angle, no further than straight up or down.</summary>
        public void RotateUp(float angle)
        {
            Vector3 flat = new Vector3(direction.X, 0, direction.Z);
            Vector3 heading = flat.Length() < 1e-6f ? Up : Vector3.Normalize(flat);
            double pitch = Math.Asin(Math.Max(-1f, Math.Min(1f, direction.Y))) + angle;
            pitch = Math.Max(-Math.PI / 2, Math.Min(Math.PI / 2, pitch));
            Direction = heading * (float)Math.Cos(pitch) + WorldUp * (float)Math.Sin(pitch);
        }

        /// <summary>Turns the camera and its view around the vertical line through point.</summary>
        public void RotateAroundPointHorizontal(Vector3 point, float angle)
        {
            Position = point + Vector3.Rotate(Position - point, WorldUp, angle);
            Direction = Vector3.Rotate(direction, WorldUp, angle);
        }

        /// <summary>
        /// Turns the camera and its view around the horizontal line through point, across the
        /// view; positive angles raise the camera. A turn that would take the camera's elevation
        /// above point beyond limit degrees, and further from the horizon, is not made.
        /// </summary>
        public void RotateAroundPointSagittal(Vector3 point, float angle, float limit)
        {
            Vector3 axis = Right;
            Vector3 offset = Position - point;
            Vector3 turned = Vector3.Rotate(offset, axis, angle);
            double before = Math.Abs(Math.Asin(offset.Y / offset.Length()));
            double after = Math.Abs(Math.Asin(turned.Y / turned.Length()));
            if (after > limit * Math.PI / 180 && after > before)
                return;

            Position = point + turned;
            Direction = Vector3.Rotate(direction, axis, angle);
        }
    }

    public class SceneGraph
    {
        internal readonly List<DrawingObject> DrawingObjects = new List<DrawingObject>();
        internal readonly List<Vector3> Lights = new List<Vector3>();
        internal readonly List<IDrawingEffect> Effects = new List<IDrawingEffect>();

        /// <summary>The control or form the scene is shown in, whose pixels SelectObjects takes.</summary>
        private readonly Control control;

        internal SceneGraph(Control control)
        {
            this.control = control;
            Camera = new Camera();
        }

        public Camera Camera { get; private set; }
        public RenderingMode RenderingMode { get; set; }
        public ReflectionType ReflectionType { get; set; }
        public bool EnableShadows { get; set; }
        public float ShadowsDensity { get; set; }
        public Color4 GlobalAbmientColor { get; set; }

        public IEnumerable<IDrawingEffect> AllEffects { get { return Effects; } }

        public void RemoveAllDrawingObjects()
        {
            DrawingObjects.Clear();
        }

        public void RemoveAllLights()
        {
            Lights.Clear();
        }

        public DrawingObject GetDrawingObjectByID(int id)
        {
            return DrawingObjects.FirstOrDefault(o => o.ID == id);
        }

        /// <summary>
        /// Casts the ray from the camera through pixel (x, y) of the control and gives a hit for
        /// each object box it meets, with the distance along the ray to where it enters the box
        /// (negative when the camera is inside it).
        /// </summary>
        public IntersectHit[] SelectObjects(int x, int y)
        {
            Size size = control.ClientSize;
            float tan = (float)Math.Tan(Camera.AngleOfView / 2);
            float right = (2f * (x + 0.5f) / size.Width - 1f) * tan * size.Width / size.Height;
            float up = (1f - 2f * (y + 0.5f) / size.Height) * tan;
            Vector3 ray = Vector3.Normalize(Camera.Direction + Camera.Right * right + Camera.Up * up);

            var hits = new List<IntersectHit>();
            foreach (DrawingObject drawingObject in DrawingObjects)
            {
                float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
                for (int axis = 0; axis < 3 && enter <= leave; axis++)
                {
                    float origin = Camera.Position[axis], step = ray[axis];
                    float min = drawingObject.AABB.Minimum[axis], max = drawingObject.AABB.Maximum[axis];
                    if (Math.Abs(step) < 1e-9f)
                    {
                        if (origin < min || origin > max)
                            leave = float.NegativeInfinity;
                        continue;
                    }
                    float near = (min - origin) / step, far = (max - origin) / step;
                    enter = Math.Max(enter, Math.Min(near, far));
                    leave = Math.Min(leave, Math.Max(near, far));
                }
                if (enter <= leave && leave >= 0)
                    hits.Add(new IntersectHit(drawingObject.ID, enter));
            }
            return hits.ToArray();
        }
    }
}
