using System;
using System.ComponentModel;
using System.Windows;

namespace VeltaZa.SceneViewer.Windows
{
    /// <summary>
    /// Edits the settings that take effect at once. Like ProgressWindow it is kept for reuse, so
    /// it hides instead of closing.
    /// </summary>
    public partial class PropertiesWindow : Window
    {
        public PropertiesWindow()
        {
            InitializeComponent();
            Viewer.Instance.FrameworkInitialized += Viewer_FrameworkInitialized;
        }

        /// <summary>
        /// The skins and languages are loaded by now; they are listed before the settings are
        /// bound, so that the selections find their items.
        /// </summary>
        private void Viewer_FrameworkInitialized(object sender, EventArgs e)
        {
            skins.ItemsSource = Viewer.Instance.UIManager.SkinNames;
            cultures.ItemsSource = Viewer.Instance.UIManager.Cultures;
            DataContext = Viewer.Instance.Settings;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            Hide();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }
    }
}
