/*
 * Checks the full-screen form against the main viewer. The form's camera starts where the main
 * camera stands after "Front" is activated, and keys and a two-button drag move only the form's
 * camera. Escape disposes the form, turns the FullScreen setting off and leaves one control
 * adapter in the engine. xUnit builds a new instance for each test, so the constructor reopens the
 * scene and shows a fresh form every time.
 */
using System.Linq;
using System.Windows.Forms;
using SlimDX;
using VeltaZa.Mediate;
using VeltaZa.Scene;
using VeltaZa.SceneViewer.Windows;
using Xunit;
using static VeltaZa.SceneViewer.Tests.ViewerFixture;

namespace VeltaZa.SceneViewer.Tests
{
    /// <summary>
    /// The full-screen form as UIManager opens it: with the loaded scene, at the main camera's
    /// present position (the viewpoint "Front").
    /// </summary>
    public class FullscreenTests : IClassFixture<ViewerFixture>
    {
        /// <summary>
        /// Read before the form exists, so the tests can show the main camera never moved while the
        /// form's camera did.
        /// </summary>
        private readonly Vector3 mainPosition;
        private readonly FullscreenForm form;

        /// <summary>The form's own engine adds its adapter beside the main one.</summary>
        private Camera FormCamera
        {
            // Single throws unless exactly one adapter other than the main one is registered, so
            // reading this property also checks that the form added exactly one.
            get { return PritezaEngine.Instance.ControlAdapters.Single(a => a != Viewer.Instance.ControlAdapter).SceneGraph.Camera; }
        }

        public FullscreenTests()
        {
            Viewer.Instance.SceneManager.Open(ScenePath);
            Viewer.Instance.ViewpointManager.ActivateViewpoint("Front");
            mainPosition = MainCamera.Position;
            // Set true before the form is built so the later assertion that Escape turns it off
            // means something.
            Viewer.Instance.Settings.FullScreen = true;
            form = new FullscreenForm(Viewer.Instance.SceneManager.SceneImage, Viewer.Instance.ViewpointManager.CurrentPosition);
            form.Show();
        }

        [Fact]
        public void KeysMoveTheFormsCameraFromTheMainPositionAndEscapeLeavesFullScreen()
        {
            Assert.Equal(mainPosition, FormCamera.Position);
            Assert.Equal(MainCamera.Direction, FormCamera.Direction);

            Raise(form, "OnKeyDown", new KeyEventArgs(Keys.W));
            Pump(100);
            Raise(form, "OnKeyUp", new KeyEventArgs(Keys.W));

            // W is expected to raise the form camera's Z while the main camera keeps its position.
            Assert.True(FormCamera.Position.Z > mainPosition.Z);
            Assert.Equal(mainPosition, MainCamera.Position);

            // Character 27 is the Escape key's code.
            Raise(form, "OnKeyPress", new KeyPressEventArgs((char)27));

            Assert.True(form.IsDisposed);
            Assert.False(Viewer.Instance.Settings.FullScreen);
            // Only the main adapter remains once the form is closed.
            Assert.Single(PritezaEngine.Instance.ControlAdapters);
        }

        [Fact]
        public void DraggingWithBothButtonsZoomsTheFormsCameraOnly()
        {
            try
            {
                // The left button goes down first, so the right-button drag runs with both buttons
                // pressed; the drag ends 20 pixels up, at (200, 130).
                Raise(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 200, 150, 0));
                Drag(form, MouseButtons.Right, 200, 150, 0, -20);

                Assert.True(FormCamera.Position.Z > mainPosition.Z);
                Assert.Equal(mainPosition, MainCamera.Position);
            }
            finally
            {
                // Released at the drag's end point in finally, so a failing assertion leaves no
                // button held and the form is still closed.
                Raise(form, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 200, 130, 0));
                form.Close();
            }
        }
    }
}
