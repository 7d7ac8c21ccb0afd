// Stand-in for the engine front end of the 3D engine library the viewer is built on; it is not
// that library. It attaches scene graphs to controls and keeps their adapters; the renderer is
// not rebuilt, so drawing does nothing.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using SlimDX.Direct3D9;
using VeltaZa.Scene;
using VeltaZa.WinForms;

namespace VeltaZa.WinForms
{
    public class WindowsFormsControl
    {
        public WindowsFormsControl(Control control)
        {
            Control = control;
        }

        internal Control Control { get; private set; }
    }
}

namespace VeltaZa.Mediate
{
    public enum ImageQuality
    {
        Speed = 0,
        Balanced = 1,
        Quality = 2
    }

    public class EngineProperties
    {
        public ImageQuality ImageQuality { get; set; }
    }

    public class ControlAdapter
    {
        internal ControlAdapter(WindowsFormsControl control)
        {
            Control = control;
            SceneGraph = new SceneGraph(control.Control);
        }

        public SceneGraph SceneGraph { get; private set; }
        public WindowsFormsControl Control { get; private set; }
    }

    public class ControlAdapterCollection : Collection<ControlAdapter>
    {
        /// <summary>The adapter of that scene graph, or null.</summary>
        public ControlAdapter TryGet(SceneGraph graph)
        {
            return this.FirstOrDefault(a => a.SceneGraph == graph);
        }
    }

    public class PritezaEngine
    {
        private static PritezaEngine instance;

        /// <summary>The adapter of a full-screen engine, kept in the main engine's ControlAdapters.</summary>
        private ControlAdapter fullscreenAdapter;

        private PritezaEngine()
        {
            ControlAdapters = new ControlAdapterCollection();
            Properties = new EngineProperties();
            Device = new Device();
        }

        public static PritezaEngine Instance
        {
            get { return instance ?? (instance = new PritezaEngine()); }
        }

        public ControlAdapterCollection ControlAdapters { get; private set; }
        public EngineProperties Properties { get; private set; }
        public Device Device { get; private set; }

        /// <summary>
        /// Makes a scene graph for the control and registers its adapter. The flags (a frame of
        /// four views, several screens, full screen) change nothing here, as nothing is drawn.
        /// </summary>
        public bool Attach(WindowsFormsControl control, bool fourViews, bool multiScreen, bool fullScreen, out ControlAdapter adapter)
        {
            adapter = new ControlAdapter(control);
            ControlAdapters.Add(adapter);
            return true;
        }

        public void Detach(WindowsFormsControl control)
        {
            foreach (ControlAdapter adapter in ControlAdapters.Where(a => a.Control == control).ToArray())
                ControlAdapters.Remove(adapter);
        }

        /// <summary>The renderer is not rebuilt: nothing is drawn.</summary>
        public void DrawScene(ControlAdapter adapter)
        {
        }

        public void Exit()
        {
            ControlAdapters.Clear();
        }

        /// <summary>A second engine drawing into the form; its adapter is found through Instance.ControlAdapters.</summary>
        public static PritezaEngine CreateFullscreenInstance(Form form, bool fourViews, bool multiScreen, bool fullScreen, out SceneGraph graph)
        {
            var engine = new PritezaEngine();
            engine.fullscreenAdapter = new ControlAdapter(new WindowsFormsControl(form));
            Instance.ControlAdapters.Add(engine.fullscreenAdapter);
            graph = engine.fullscreenAdapter.SceneGraph;
            return engine;
        }

        public void Dispose()
        {
            Instance.ControlAdapters.Remove(fullscreenAdapter);
        }
    }
}
