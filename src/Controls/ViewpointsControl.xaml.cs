/*
 * Lists the loaded scene's viewpoints and forwards the panel's buttons to the animation and
 * viewpoint managers. The constructor only subscribes to FrameworkInitialized. The scene and
 * animation events are subscribed once that event fires. From then on, the handlers refresh the
 * list and the play button whenever a scene or an animation starts or ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VeltaZa.KnowledgeDomain;

namespace VeltaZa.SceneViewer.Controls
{
    /// <summary>
    /// The navigation panel: the viewpoints of the loaded scene, and the buttons that play them.
    /// </summary>
    public partial class ViewpointsControl : UserControl
    {
        public ViewpointsControl()
        {
            InitializeComponent();
            Viewer.Instance.FrameworkInitialized += Viewer_FrameworkInitialized;
        }

        private void Viewer_FrameworkInitialized(object sender, EventArgs e)
        {
            // Loading and clearing share one handler, since both just re-read Viewpoints, which is
            // an empty array when no scene is loaded.
            Viewer.Instance.SceneManager.SceneLoaded += SceneManager_SceneChanged;
            Viewer.Instance.SceneManager.SceneCleared += SceneManager_SceneChanged;
            Viewer.Instance.AnimationManager.AnimationStarted += AnimationManager_AnimationChanged;
            Viewer.Instance.AnimationManager.AnimationStoped += AnimationManager_AnimationChanged;
        }

        // A scene sent by the host is loaded on a worker thread, so the list is updated through
        // the Dispatcher.
        private void SceneManager_SceneChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(delegate { viewpointList.ItemsSource = Viewer.Instance.ViewpointManager.Viewpoints; }));
        }

        private void AnimationManager_AnimationChanged(object sender, EventArgs e)
        {
            // The button follows IsAnimating as it is when the queued delegate runs, not when the
            // event fired.
            Dispatcher.BeginInvoke(new Action(delegate { playButton.IsEnabled = !Viewer.Instance.AnimationManager.IsAnimating; }));
        }

        private void Viewpoint_Click(object sender, RoutedEventArgs e)
        {
            // The sender's DataContext is expected to be the clicked Viewpoint; any other type
            // makes the cast throw.
            var viewpoint = (Viewpoint)((FrameworkElement)sender).DataContext;

            if (Viewer.Instance.Settings.AnimationBetweenViewpoints)
                Viewer.Instance.AnimationManager.AnimateToViewpoint(viewpoint);
            else
                Viewer.Instance.ViewpointManager.ActivateViewpoint(viewpoint);

            // Redrawn in both branches, so a direct jump shows at once without waiting for a
            // paint.
            Viewer.Instance.DrawScene();
        }

        private void Play_Click(object sender, RoutedEventArgs e)
        {
            // Passes a fresh array of the scene's viewpoints, which is empty when no scene is
            // loaded.
            Viewer.Instance.AnimationManager.StartAnimation(Viewer.Instance.ViewpointManager.Viewpoints);
        }

        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            Viewer.Instance.AnimationManager.EndAnimation(true);
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            Viewer.Instance.AnimationManager.GotoPreviousViewpoint();
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            Viewer.Instance.AnimationManager.GotoNextViewpoint();
        }
    }
}
