// Stand-in for the scene document, viewpoint and importer types of the 3D engine library the
// viewer is built on; it is not that library. A scene is read from a .scn file (the format is
// in the README) and put into a scene graph.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SlimDX;
using VeltaZa.Core;
using VeltaZa.KnowledgeDomain;
using VeltaZa.Rendering.DrawingEffects;
using VeltaZa.Scene;
using VeltaZa.Viewer.Images;

namespace VeltaZa.KnowledgeDomain
{
    [Serializable]
    public class Viewpoint
    {
        private int[] hiddenObjects;

        [XmlAttribute] public string Name { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Direction { get; set; }

        /// <summary>IDs of the objects hidden while this viewpoint is shown.</summary>
        [XmlAttribute]
        public int[] HiddenObjects
        {
            get { return hiddenObjects ?? new int[0]; }
            set { hiddenObjects = value; }
        }
    }
}

namespace VeltaZa.Viewer.Images
{
    [Serializable]
    public class SceneImageObject
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public string Name;
        public Vector3 Minimum;
        public Vector3 Maximum;
    }

    /// <summary>The scene document: it is read from a .scn file and also travels over IPC.</summary>
    [Serializable]
    public class SceneImage
    {
        [XmlElement("Object")] public List<SceneImageObject> Objects = new List<SceneImageObject>();
        [XmlElement("Light")] public List<Vector3> Lights = new List<Vector3>();
        [XmlElement("Viewpoint")] public List<Viewpoint> Viewpoints = new List<Viewpoint>();

        public static SceneImage FromFile(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return (SceneImage)new XmlSerializer(typeof(SceneImage)).Deserialize(stream);
        }
    }
}

namespace VeltaZa.Viewer.Import
{
    public static class ViewerFormatImporter
    {
        /// <summary>Puts the image's objects and lights into the graph, and a world box when it has none.</summary>
        public static void Import(SceneGraph graph, SceneImage image)
        {
            foreach (SceneImageObject sceneObject in image.Objects)
                graph.DrawingObjects.Add(new DrawingObject(sceneObject.Id, new AxisAlignedBoundingBox(sceneObject.Minimum, sceneObject.Maximum)));

            graph.Lights.AddRange(image.Lights);

            if (!graph.Effects.OfType<WorldBox>().Any())
                graph.Effects.Add(new WorldBox());
        }
    }
}
