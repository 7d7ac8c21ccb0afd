/*
 * Drives the Control3D with key and mouse events and checks the main camera after each. Held keys
 * move or turn the camera until they are released. A left drag turns it in place, a right drag
 * orbits the nearest visible object under the cursor at a fixed distance, and the wheel moves it
 * vertically. The constructor reopens the scene and activates "Front" before every test, so each
 * one starts from the pose in the class summary.
 */
using System;
using System.Windows.Forms;
using SlimDX;
using VeltaZa.KnowledgeDomain;
using VeltaZa.Scene;
using VeltaZa.SceneViewer.Management;
using Xunit;
using static VeltaZa.SceneViewer.Tests.ViewerFixture;

namespace VeltaZa.SceneViewer.Tests
{
    /// <summary>
    /// Keys and mouse on the Control3D that Viewer's InputProcessor is attached to, with the
    /// camera at the viewpoint "Front": at (0, 50, -1000), looking along +Z at the table (ID 3,
    /// centre (0, 40, 0)) and the wall behind it (ID 2, centre (0, 150, 505)).
    /// </summary>
    public class InputTests : IClassFixture<ViewerFixture>
    {
        /// <summary>
        /// Orbit tests check that the camera's distance to these centres stays the same while its
        /// position changes.
        /// </summary>
        private static readonly Vector3 TableCentre = new Vector3(0, 40, 0);
        private static readonly Vector3 WallCentre = new Vector3(0, 150, 505);

        public InputTests()
        {
            Viewer.Instance.SceneManager.Open(ScenePath);
            Viewer.Instance.ViewpointManager.ActivateViewpoint("Front");
        }

        /// <summary>
        /// Straight-line distance between a and b.
        /// </summary>
        private static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.X * d.X + d.Y * d.Y + d.Z * d.Z);
        }

        [Fact]
        public void KeysMoveAndTurnTheCameraUntilReleased()
        {
            // Each entry holds a key, the camera value it should change and the expected sign of
            // that change. From "Front", looking along +Z in left-handed axes, A moves the camera
            // to its left, which is -X, and Left swings the direction toward -X.
            var keys = new[]
            {
                Tuple.Create(Keys.W, (Func<Camera, float>)(c => c.Position.Z), 1),
                Tuple.Create(Keys.Up, (Func<Camera, float>)(c => c.Position.Z), 1),
                Tuple.Create(Keys.S, (Func<Camera, float>)(c => c.Position.Z), -1),
                Tuple.Create(Keys.Down, (Func<Camera, float>)(c => c.Position.Z), -1),
                Tuple.Create(Keys.A, (Func<Camera, float>)(c => c.Position.X), -1),
                Tuple.Create(Keys.D, (Func<Camera, float>)(c => c.Position.X), 1),
                Tuple.Create(Keys.Q, (Func<Camera, float>)(c => c.Position.Y), -1),
                Tuple.Create(Keys.E, (Func<Camera, float>)(c => c.Position.Y), 1),
                Tuple.Create(Keys.Left, (Func<Camera, float>)(c => c.Direction.X), -1),
                Tuple.Create(Keys.Right, (Func<Camera, float>)(c => c.Direction.X), 1),
                Tuple.Create(Keys.NumPad8, (Func<Camera, float>)(c => c.Direction.Y), 1),
                Tuple.Create(Keys.NumPad2, (Func<Camera, float>)(c => c.Direction.Y), -1),
            };

            foreach (var key in keys)
            {
                // Every key starts again from "Front", so the earlier keys cannot shift the value
                // being compared.
                Viewer.Instance.ViewpointManager.ActivateViewpoint("Front");
                float before = key.Item2(MainCamera);

                Raise(Control3D, "OnKeyDown", new KeyEventArgs(key.Item1));
                Pump(100);
                Raise(Control3D, "OnKeyUp", new KeyEventArgs(key.Item1));
                // The pose is taken right after release; the second pump checks it no longer
                // changes, which shows motion stops on key up.
                Vector3 position = MainCamera.Position, direction = MainCamera.Direction;
                Pump(100);

                // Only the sign is compared, so the result depends neither on speed nor on how
                // long the pump lasts; the key's name is the failure message.
                Assert.True(Math.Sign(key.Item2(MainCamera) - before) == key.Item3, key.Item1.ToString());
                Assert.Equal(position, MainCamera.Position);
                Assert.Equal(direction, MainCamera.Direction);
            }
        }

        [Fact]
        public void AKeyStillHeldKeepsMovingWhenAnotherIsReleased()
        {
            // W stays down for the whole test and is released in finally, so a failed assertion
            // does not leave it held.
            Raise(Control3D, "OnKeyDown", new KeyEventArgs(Keys.W));
            try
            {
                Raise(Control3D, "OnKeyDown", new KeyEventArgs(Keys.A));
                Pump(100);
                Raise(Control3D, "OnKeyUp", new KeyEventArgs(Keys.A));
                Pump(100);
                // Z is sampled after A is released; if Z keeps growing afterwards, W's movement
                // outlived A's release.
                float z = MainCamera.Position.Z;
                Pump(100);

                Assert.True(MainCamera.Position.Z > z);
            }
            finally
            {
                Raise(Control3D, "OnKeyUp", new KeyEventArgs(Keys.W));
                Pump(100);
            }
        }

        [Fact]
        public void ALeftDragTurnsTheCameraWhereItStands()
        {
            // A 20-pixel drag to the right must turn the view toward +X without moving the camera.
            Drag(Control3D, MouseButtons.Left, 200, 150, 20, 0);

            Assert.Equal(new Vector3(0, 50, -1000), MainCamera.Position);
            Assert.True(MainCamera.Direction.X > 0);
        }

        [Fact]
        public void ARightDragOrbitsTheObjectUnderTheCursorAndNothingOnEmptySpace()
        {
            // The drag starts at corner pixel (0, 0), where the test expects empty space, so the
            // camera must not move.
            Drag(Control3D, MouseButtons.Right, 0, 0, 20, 0);
            Assert.Equal(new Vector3(0, 50, -1000), MainCamera.Position);

            // The camera has to move but keep this distance to one decimal place, showing that it
            // turned around the table centre.
            float distance = Distance(MainCamera.Position, TableCentre);
            Drag(Control3D, MouseButtons.Right, 200, 150, 20, 0);

            Assert.NotEqual(new Vector3(0, 50, -1000), MainCamera.Position);
            Assert.Equal(distance, Distance(MainCamera.Position, TableCentre), 1);
        }

        [Fact]
        public void ARightDragOrbitsTheNearestVisibleObjectNotAHiddenOne()
        {
            // Hiding the first viewpoint's objects is expected to leave the wall as the nearest
            // visible object under pixel (200, 150), as the wall-distance assertion shows.
            Viewpoint top = Viewer.Instance.ViewpointManager.Viewpoints[0];
            ViewpointManager.ChangeDrawingObjectsVisibility(top, false);
            try
            {
                float distance = Distance(MainCamera.Position, WallCentre);
                Drag(Control3D, MouseButtons.Right, 200, 150, 20, 0);

                Assert.NotEqual(new Vector3(0, 50, -1000), MainCamera.Position);
                Assert.Equal(distance, Distance(MainCamera.Position, WallCentre), 1);
            }
            finally
            {
                // Restored in finally, so a failing assertion does not leave those objects hidden.
                ViewpointManager.ChangeDrawingObjectsVisibility(top, true);
            }
        }

        [Fact]
        public void TheWheelMovesUpAndDown()
        {
            // One notch (delta 120) raises the camera's Y by 50, from 50 to 100; the opposite
            // notch brings it back to 50.
            Raise(Control3D, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 200, 150, 120));
            Assert.Equal(new Vector3(0, 100, -1000), MainCamera.Position);

            Raise(Control3D, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 200, 150, -120));
            Assert.Equal(new Vector3(0, 50, -1000), MainCamera.Position);
        }
    }
}
