using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using VeltaZa.Mediate;
using VeltaZa.Scene;
using VeltaZa.SceneViewer.Controls;
using VeltaZa.SceneViewer.Management;
using VeltaZa.WinForms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VeltaZa.SceneViewer.Tests
{
    /// <summary>
    /// Viewer.Initialize needs WPF, which Mono lacks. This joins the viewer's parts the way its
    /// non-WPF steps do: settings, the engine attached to a Control3D, the managers, and the
    /// same event subscriptions; Viewer's private members are set through reflection.
    /// </summary>
    public class ViewerFixture
    {
        public static readonly string ScenePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "scene.scn");

        private static readonly Lazy<Control3D> control3D = new Lazy<Control3D>(Join);

        public static Control3D Control3D { get { return control3D.Value; } }
        public static SceneGraph Graph { get { return Viewer.Instance.SceneGraph; } }
        public static Camera MainCamera { get { return Viewer.Instance.SceneGraph.Camera; } }

        public ViewerFixture()
        {
            Assert.NotNull(Control3D);
        }

        private static Control3D Join()
        {
            Viewer viewer = Viewer.Instance;
            var settings = new Settings();
            settings.Load();
            SetMember(viewer, "<Settings>k__BackingField", settings);
            settings.SettingsChanged += Handler<EventHandler<SettingChangedEventArgs>>(viewer, "Settings_SettingsChanged");

            var control = new Control3D { Size = new Size(400, 300) };
            ControlAdapter adapter;
            PritezaEngine.Instance.Attach(new WindowsFormsControl(control), false, false, false, out adapter);
            SetMember(viewer, "controlAdapter", adapter);
            SetMember(viewer, "sceneGraph", adapter.SceneGraph);

            SetMember(viewer, "<AnimationManager>k__BackingField", new AnimationManager(adapter.SceneGraph));
            SetMember(viewer, "<ViewpointManager>k__BackingField", new ViewpointManager(adapter.SceneGraph.Camera));
            var sceneManager = new SceneManager();
            SetMember(viewer, "<SceneManager>k__BackingField", sceneManager);
            sceneManager.SceneCleared += Handler<EventHandler>(viewer, "SceneManager_SceneCleared");
            sceneManager.SceneLoaded += Handler<EventHandler>(viewer, "SceneManager_SceneLoaded");

            // InputProcessor's own handler needs the WPF main window, so it is attached after
            // FrameworkInitialized is raised.
            var frameworkInitialized = (EventHandler)typeof(Viewer).GetField("FrameworkInitialized", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewer);
            frameworkInitialized(null, EventArgs.Empty);

            var inputProcessor = new InputProcessor();
            inputProcessor.Attach(control, adapter.SceneGraph.Camera);
            SetMember(viewer, "<InputProcessor>k__BackingField", inputProcessor);
            return control;
        }

        private static void SetMember(Viewer viewer, string field, object value)
        {
            typeof(Viewer).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewer, value);
        }

        private static T Handler<T>(Viewer viewer, string method) where T : class
        {
            return Delegate.CreateDelegate(typeof(T), viewer, method) as T;
        }

        /// <summary>Calls one of a control's protected On* input methods, as the window system would.</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        /// <summary>Presses the button at (x, y), drags by (dx, dy) and releases it.</summary>
        public static void Drag(Control control, MouseButtons button, int x, int y, int dx, int dy)
        {
            Raise(control, "OnMouseDown", new MouseEventArgs(button, 1, x, y, 0));
            Raise(control, "OnMouseMove", new MouseEventArgs(button, 0, x + dx, y + dy, 0));
            Raise(control, "OnMouseUp", new MouseEventArgs(button, 1, x + dx, y + dy, 0));
        }

        /// <summary>Lets the window system run timers and queued messages for a while.</summary>
        public static void Pump(int milliseconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }
    }
}
