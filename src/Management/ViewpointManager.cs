using System.Linq;
using VeltaZa.KnowledgeDomain;
using VeltaZa.Scene;

namespace VeltaZa.SceneViewer.Management
{
    /// <summary>
    /// Places a camera at the viewpoints of the loaded scene.
    /// </summary>
    public class ViewpointManager
    {
        private readonly Camera camera;
        private Viewpoint lastViewpoint;

        public ViewpointManager(Camera camera)
        {
            this.camera = camera;
        }

        /// <summary>
        /// The viewpoints of the loaded scene; none without a scene.
        /// </summary>
        public Viewpoint[] Viewpoints
        {
            get
            {
                SceneManager sceneManager = Viewer.Instance.SceneManager;
                return sceneManager != null && sceneManager.IsLoaded
                    ? sceneManager.SceneImage.Viewpoints.ToArray()
                    : new Viewpoint[0];
            }
        }

        /// <summary>
        /// The viewpoint activated last; setting it places the camera there.
        /// </summary>
        public Viewpoint LastViewpoint
        {
            get { return lastViewpoint; }
            set
            {
                lastViewpoint = value;
                camera.Position = value.Position;
                camera.Direction = value.Direction;
            }
        }

        /// <summary>
        /// A new viewpoint at the camera's present position and direction.
        /// </summary>
        public Viewpoint CurrentPosition
        {
            get { return new Viewpoint { Position = camera.Position, Direction = camera.Direction }; }
        }

        public void ActivateViewpoint(Viewpoint viewpoint)
        {
            LastViewpoint = viewpoint;
        }

        /// <summary>
        /// Activates the loaded scene's viewpoint of that name; nothing changes when there is none.
        /// </summary>
        public void ActivateViewpoint(string name)
        {
            Viewpoint viewpoint = Viewpoints.FirstOrDefault(vp => vp.Name == name);
            if (viewpoint != null)
                ActivateViewpoint(viewpoint);
        }

        /// <summary>
        /// Shows or hides, in the viewer's scene graph, the objects the viewpoint hides.
        /// </summary>
        public static void ChangeDrawingObjectsVisibility(Viewpoint viewpoint, bool visible)
        {
            foreach (int id in viewpoint.HiddenObjects)
            {
                DrawingObject drawingObject = Viewer.Instance.SceneGraph.GetDrawingObjectByID(id);
                if (drawingObject != null)
                    drawingObject.Visible = visible;
            }
        }
    }
}
