/*
 * Code-behind for the viewer's main window. It wires menu commands to the shared
 * Viewer.Instance.Settings and keeps the menu check marks in sync with those settings. The
 * constructor builds a scene-file open dialog and subscribes to
 * Viewer.Instance.FrameworkInitialized. Attaching the 3D control, hooking SettingsChanged and
 * applying the initial full-screen state all wait until that event fires. After that, most menu
 * handlers only flip a setting, and Settings_SettingsChanged refreshes the menu and, for full
 * screen, restyles the window.
 */
namespace VeltaZa.SceneViewer.Windows {
    using System;
    using System.Windows;
    using System.Windows.Input;
    

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IDisposable {
        /// <summary>
        /// The extension has no dot so it fits both DefaultExt and the filter pattern: with a
        /// resource text of "Scenes", the filter becomes "Scenes|*.scn".
        /// </summary>
        private const string SCENE_EXTENSION = "scn";
        private readonly System.Windows.Forms.OpenFileDialog openFileDialog;
        private WindowState oldWindowState;
        private Controls.Control3D control3D;
        
        public MainWindow() {
            InitializeComponent();
            Application.Current.MainWindow = this;
            string fileFilter =
                String.Format(
                "{0}|*.{1}",
                Application.Current.TryFindResource("fileFilter_ViewerFile"),
                SCENE_EXTENSION);
            // TryFindResource returns null when the key is missing, so the ?? supplies a fixed
            // title in that case.
            var dialogTitle =
                (string)Application.Current.TryFindResource("openFileDialog_Title") ?? "PriteZa Viewer";
            openFileDialog = new System.Windows.Forms.OpenFileDialog {
                DefaultExt = SCENE_EXTENSION,
                Filter = fileFilter,
                Title = dialogTitle,
                InitialDirectory = System.IO.Path.Combine(Viewer.Instance.ApplicationPath, Viewer.Instance.Settings.PathToProjects)
            };
            // Settings and the 3D control are not touched here, because
            // Viewer_FrameworkInitialized does that work once the framework reports it is ready.
            Viewer.Instance.FrameworkInitialized += new EventHandler(Viewer_FrameworkInitialized);
        }

        /// <summary>
        /// Replaces whatever the WinForms host was showing with the given control and keeps a
        /// reference to it.
        /// </summary>
        public void Attach(Controls.Control3D control3D) {
            this.control3D = control3D;
            formsHost.Child = this.control3D;
        }

        /// <summary>
        /// UpdateMenu copies every setting into the menu before ToggleFullScreen applies the stored
        /// full-screen value to the window.
        /// </summary>
        private void Viewer_FrameworkInitialized(Object sender, EventArgs e) {
            Viewer.Instance.Settings.SettingsChanged += new EventHandler<SettingChangedEventArgs>(Settings_SettingsChanged);
            Attach(Viewer.Instance.UIManager.Control3D);
            UpdateMenu();
            ControlsPannelMenu.IsChecked = Viewer.Instance.Settings.ControlPannelVisibility;
            NavigationPannelMenu.IsChecked = Viewer.Instance.Settings.NavigationPannelVisibility;
            ToggleFullScreen();
        }

        /// <summary>
        /// Every listed setting only needs its check mark refreshed, except full screen, which also
        /// changes the window. Other setting names are ignored.
        /// </summary>
        private void Settings_SettingsChanged(Object sender, SettingChangedEventArgs e) {
            switch (e.SettingName) {
                case Settings.SETTING_NAME_REFLECTION:
                case Settings.SETTING_NAME_ENABLE_SHADOWS:
                case Settings.SETTING_NAME_CONTROL_PANNEL_VISIBILITY:
                case Settings.SETTING_NAME_NAVIGATION_PANNEL_VISIBILITY:
                case Settings.SETTING_NAME_WORLDBOX:
                    UpdateMenu();
                    break;
                case Settings.SETTING_NAME_FULLSCREEN:
                    UpdateMenu();
                    ToggleFullScreen();
                    break;
                default:
                    break;
            }
        }
        
        private void UpdateMenu() {
            EnableShadows.IsChecked = Viewer.Instance.Settings.EnableShadows;
            ShowFrame.IsChecked = Viewer.Instance.Settings.Reflection;
            FullScreen.IsChecked = Viewer.Instance.Settings.FullScreen;
            ControlsPannelMenu.IsChecked = Viewer.Instance.Settings.ControlPannelVisibility;
            NavigationPannelMenu.IsChecked = Viewer.Instance.Settings.NavigationPannelVisibility;
            WorldBox.IsChecked = Viewer.Instance.Settings.WorldBox;
        }

        /// <summary>
        /// Settings changes may arrive off the UI thread, so the call re-queues itself on the
        /// window's dispatcher and returns. The window state is saved only when entering full
        /// screen; if full screen was never entered, restoring uses the enum default, Normal.
        /// </summary>
        public void ToggleFullScreen() {
            if (!Dispatcher.CheckAccess()) {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                       new Action(ToggleFullScreen));
                return;
            }
            if (Viewer.Instance.Settings.FullScreen) {
                oldWindowState = WindowState;
                WindowStyle = System.Windows.WindowStyle.None;
                WindowState = System.Windows.WindowState.Maximized;
            } else {
                WindowState = oldWindowState;
                WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
            }
        }

        /// <summary>
        /// Only an OK result opens a file; cancelling leaves the current scene untouched.
        /// </summary>
        private void Executed_OpenViewerFile(object sender, ExecutedRoutedEventArgs e) {
            if (openFileDialog.ShowDialog(Util.GetMainWin32Window()) == System.Windows.Forms.DialogResult.OK) {
                //file selected, try to load it
                Viewer.Instance.SceneManager.Open(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// The scene is cleared and then redrawn so the view no longer shows the old content.
        /// </summary>
        private void Executed_CloseViewerFile(object sender, ExecutedRoutedEventArgs e) {
            Viewer.Instance.SceneManager.Clear(true);
            Viewer.Instance.DrawScene();
        }

        private void Executed_ExitViewer(object sender, ExecutedRoutedEventArgs e) {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Setting Owner before ShowDialog ties the modal properties window to this window.
        /// </summary>
        private void Executed_Properties(object sender, ExecutedRoutedEventArgs e) {
            Viewer.Instance.UIManager.PropertiesWindow.Owner = this;
            Viewer.Instance.UIManager.PropertiesWindow.ShowDialog();
        }

        private void Executed_Help(object sender, ExecutedRoutedEventArgs e) {
            Viewer.Instance.UIManager.ShowHelp();
        }

        /// <summary>
        /// Close is disabled while the scene manager reports that nothing is loaded.
        /// </summary>
        private void CanExecute_CloseViewerFile(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = Viewer.Instance.SceneManager.IsLoaded;
        }

        /// <summary>
        /// Only the setting is flipped here; the matching check mark is updated in
        /// Settings_SettingsChanged.
        /// </summary>
        private void Executed_Reflection(object sender, ExecutedRoutedEventArgs e) {
            Viewer.Instance.Settings.Reflection = !Viewer.Instance.Settings.Reflection;
        }

        private void Executed_EnableShadows(object sender, ExecutedRoutedEventArgs e) {
            Viewer.Instance.Settings.EnableShadows = !Viewer.Instance.Settings.EnableShadows;
        }

        private void Executed_ToggleFullScreen(object sender, ExecutedRoutedEventArgs e) {
            Viewer.Instance.Settings.FullScreen = !Viewer.Instance.Settings.FullScreen;
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose(bool) has no body here, so disposing does nothing beyond suppressing
        /// finalization.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
        }

        #endregion

        /// <summary>
        /// The new value comes from the menu's current check mark rather than the setting, and the
        /// check mark is then set directly.
        /// </summary>
        private void Executed_ControlPanel(object sender, ExecutedRoutedEventArgs e) {
            var isVisible = !ControlsPannelMenu.IsChecked;
            Viewer.Instance.Settings.ControlPannelVisibility = isVisible;
            ControlsPannelMenu.IsChecked = isVisible;
        }

        /// <summary>
        /// The check mark is set right away from the toggled setting instead of waiting for the
        /// change notification.
        /// </summary>
        private void Click_NavigationPannel(object sender, RoutedEventArgs e) {
            Viewer.Instance.Settings.NavigationPannelVisibility = !Viewer.Instance.Settings.NavigationPannelVisibility;
            NavigationPannelMenu.IsChecked = Viewer.Instance.Settings.NavigationPannelVisibility;
        }

        private void Click_WorldBox(object sender, RoutedEventArgs e) {
            Viewer.Instance.Settings.WorldBox = !Viewer.Instance.Settings.WorldBox;
        }
    }
}
