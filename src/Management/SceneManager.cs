using System;
using VeltaZa.Viewer.Images;
using VeltaZa.Viewer.Import;

namespace VeltaZa.SceneViewer.Management
{
    /// <summary>
    /// Keeps the scene shown in the viewer: opens it from a file or takes it from the host,
    /// imports it into the viewer's scene graph and tells the other parts when it is loaded or
    /// cleared.
    /// </summary>
    public class SceneManager
    {
        public event EventHandler SceneLoaded;
        public event EventHandler SceneCleared;

        /// <summary>
        /// The loaded scene, or null.
        /// </summary>
        public SceneImage SceneImage { get; private set; }

        public bool IsLoaded { get { return SceneImage != null; } }

        /// <summary>
        /// Clears the scene shown before and loads the .scn file.
        /// </summary>
        public void Open(string path)
        {
            Clear(true);
            Load(SceneImage.FromFile(path));
        }

        public void Load(SceneImage image)
        {
            SceneImage = image;
            ViewerFormatImporter.Import(Viewer.Instance.SceneGraph, image);

            if (SceneLoaded != null)
                SceneLoaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forgets the scene; the handlers of SceneCleared empty the graph, and they are only
        /// told when notify is set.
        /// </summary>
        public void Clear(bool notify)
        {
            SceneImage = null;

            if (notify && SceneCleared != null)
                SceneCleared(this, EventArgs.Empty);
        }

        /// <summary>
        /// Imports the loaded scene again, so that the graph's present rendering mode and
        /// reflections apply to it.
        /// </summary>
        public void ProcessScene()
        {
            if (!IsLoaded)
                return;

            Viewer.Instance.SceneGraph.RemoveAllDrawingObjects();
            Viewer.Instance.SceneGraph.RemoveAllLights();
            ViewerFormatImporter.Import(Viewer.Instance.SceneGraph, SceneImage);
        }
    }
}
