/*
 * Starts the viewer as a WPF application and declares the routed commands its windows bind to.
 * Main builds a plain Application, merges the skin and localization dictionaries into its
 * resources, ties Viewer.Instance.Deinitialize to application exit, initializes the viewer and
 * runs the message loop on the viewer's main window. DoEvents lets queued dispatcher work run
 * before it returns.
 */
using System.Windows;
using System.Windows.Input;
using System;
using System.Windows.Threading;
using System.Threading;

namespace VeltaZa.SceneViewer
{
    /// <summary>
    /// Klasa reprezentuje aplikację przeglądarki scen 3D
    /// </summary>

    public class App : Application
    {
        #region – Routed commands –

        /// <summary>
        /// Commands built with an InputGestureCollection carry their own shortcut (Ctrl+O, Alt+F4,
        /// Ctrl+S, Ctrl+K, F1, F5); the others, including the movement commands below, have no key
        /// of their own here.
        /// </summary>
        public static RoutedCommand Open = new RoutedCommand("OpenScene", typeof(App), new InputGestureCollection() { new KeyGesture(Key.O, ModifierKeys.Control) });
        public static RoutedCommand Close = new RoutedCommand("CloseScene", typeof(App));
        public static RoutedCommand Exit = new RoutedCommand("Exit", typeof(App), new InputGestureCollection() { new KeyGesture(Key.F4, ModifierKeys.Alt) });
        public static RoutedCommand Save = new RoutedCommand("SaveScene", typeof(App), new InputGestureCollection() { new KeyGesture(Key.S, ModifierKeys.Control) });
        public static RoutedCommand Properties = new RoutedCommand("Properties", typeof(App), new InputGestureCollection() { new KeyGesture(Key.K, ModifierKeys.Control) });
        public static RoutedCommand Help = new RoutedCommand("Help", typeof(App), new InputGestureCollection() { new KeyGesture(Key.F1) });
        public static RoutedCommand CloseWindow = new RoutedCommand("CloseWindow", typeof(App));
        public static RoutedCommand MaximizeWindow = new RoutedCommand("MaximizeWindow", typeof(App));
        public static RoutedCommand MinimizeWindow = new RoutedCommand("MinimizeWindow", typeof(App));
        public static RoutedCommand DragMoveWindow = new RoutedCommand("DragMoveWindow", typeof(App));
        public static RoutedCommand SwitchReflection = new RoutedCommand("SwitchReflection", typeof(App));
        public static RoutedCommand SwitchShadows = new RoutedCommand("SwitchShadows", typeof(App));
        public static RoutedCommand FullScreenMode = new RoutedCommand("FullScreenMode", typeof(App));
        public static RoutedCommand ControlPannel = new RoutedCommand("ControlPannel", typeof(App), new InputGestureCollection() { new KeyGesture(Key.F5) });

        #region Moving on scene

        public static RoutedCommand MoveForward = new RoutedCommand("MoveForward", typeof(App));
        public static RoutedCommand MoveBackward = new RoutedCommand("MoveBackward", typeof(App));
        public static RoutedCommand MoveLeft = new RoutedCommand("MoveLeft", typeof(App));
        public static RoutedCommand MoveRight = new RoutedCommand("MoveRight", typeof(App));
        public static RoutedCommand MoveUp = new RoutedCommand("MoveUp", typeof(App));
        public static RoutedCommand MoveDown = new RoutedCommand("MoveDown", typeof(App));

        #endregion

        #endregion


        /// <summary>
        /// WPF needs its UI thread to be a single-threaded apartment, so Main must keep this
        /// attribute.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {

            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.DoEvents();

            Application application = new Application();

            //Załaduj skórkę
            ResourceDictionary skin = new ResourceDictionary();
            // Both dictionaries are merged before Viewer.Instance.Initialize runs, so their
            // resources are already in place for it.
            skin.Source = new Uri("../Resources/DefaultSkin.xaml", UriKind.Relative);
            application.Resources.MergedDictionaries.Add(skin);

            ResourceDictionary lngDictionary = new ResourceDictionary();
            lngDictionary.Source = new Uri("../Resources/LocalizationDictionary.xaml", UriKind.Relative);
            application.Resources.MergedDictionaries.Add(lngDictionary);

            application.Exit += delegate { Viewer.Instance.Deinitialize(); };
            // The process ends once the window passed to Run closes, even if other windows are
            // still open, and the Exit handler above then deinitializes the viewer.
            application.ShutdownMode = ShutdownMode.OnMainWindowClose;
            Viewer.Instance.Initialize();

            // Initialize has to come first, because the window handed to Run is taken from the
            // viewer's UI manager.
            application.Run(Viewer.Instance.UIManager.MainWindow);
        }


        public void DoEvents()
        {
            // Queues ExitFrame at Background priority and then pushes a nested frame; the frame
            // runs until that callback clears Continue, so all pending work of higher priority is
            // processed first.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new SendOrPostCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private static void ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;
        }
    }
}
