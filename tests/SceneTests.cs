/*
 * Checks the scene's lifecycle through Viewer.Instance. Opening fills the graph with objects 1 to
 * 3 and the viewpoints "Top", "Front" and "Side", and closing empties both. Each settings change
 * reaches the graph or the engine properties at once. An animation across the viewpoints fires one
 * start and one stop, and it leaves every object shown whether it runs to the end or is ended
 * early. Settings are toggled against their present values, so each assignment is a real change
 * whatever an earlier test left.
 */
using System.Linq;
using SlimDX;
using VeltaZa.Core.Rendering;
using VeltaZa.KnowledgeDomain;
using VeltaZa.Mediate;
using VeltaZa.Rendering;
using VeltaZa.Rendering.DrawingEffects;
using VeltaZa.SceneViewer.Management;
using Xunit;
using static VeltaZa.SceneViewer.Tests.ViewerFixture;

namespace VeltaZa.SceneViewer.Tests
{
    public class SceneTests : IClassFixture<ViewerFixture>
    {
        /// <summary>
        /// IDs of the scene's three objects; in InputTests ID 2 is the wall and ID 3 the table.
        /// </summary>
        private static readonly int[] SceneObjects = { 1, 2, 3 };

        private static bool HoldsTheScene()
        {
            // True only when every ID is found in the graph.
            return SceneObjects.All(id => Graph.GetDrawingObjectByID(id) != null);
        }

        private static WorldBox WorldBoxEffect()
        {
            // Single fails the test unless the graph holds exactly one WorldBox effect.
            return Graph.AllEffects.OfType<WorldBox>().Single();
        }

        [Fact]
        public void OpenLoadsTheObjectsAndViewpointsAndAppliesTheWorldBoxSetting()
        {
            // The setting is false while every WorldBox effect is forced on, so Enabled reads
            // false afterwards only if Open applied the setting.
            Viewer.Instance.Settings.WorldBox = false;
            foreach (WorldBox worldBox in Graph.AllEffects.OfType<WorldBox>())
                worldBox.Enabled = true;

            Viewer.Instance.SceneManager.Open(ScenePath);
            Viewer.Instance.ViewpointManager.ActivateViewpoint("Top");

            Assert.True(HoldsTheScene());
            Assert.Equal(new[] { "Top", "Front", "Side" }, Viewer.Instance.ViewpointManager.Viewpoints.Select(vp => vp.Name));
            // "Top" looks straight down from 5000 above the origin.
            Assert.Equal(new Vector3(0, 5000, 0), MainCamera.Position);
            Assert.Equal(new Vector3(0, -1, 0), MainCamera.Direction);
            Assert.False(WorldBoxEffect().Enabled);
        }

        [Fact]
        public void CloseEmptiesTheGraphAndTheViewpoints()
        {
            Viewer.Instance.SceneManager.Open(ScenePath);

            // After this the three objects, the loaded flag and the viewpoints must all be gone.
            Viewer.Instance.SceneManager.Clear(true);

            Assert.DoesNotContain(SceneObjects, id => Graph.GetDrawingObjectByID(id) != null);
            Assert.False(Viewer.Instance.SceneManager.IsLoaded);
            Assert.Empty(Viewer.Instance.ViewpointManager.Viewpoints);
        }

        [Fact]
        public void SettingsChangesReachTheGraphAndTheEngine()
        {
            Settings settings = Viewer.Instance.Settings;
            Viewer.Instance.SceneManager.Open(ScenePath);
            // Set true first so the following assignment of false is a change.
            settings.Reflection = true;

            settings.Reflection = false;
            // With reflection off the graph gets ReflectionType 0; with it back on, it gets the
            // type from the settings.
            Assert.Equal((ReflectionType)0, Graph.ReflectionType);
            settings.Reflection = true;
            Assert.Equal((ReflectionType)settings.ReflectionType, Graph.ReflectionType);
            // Cycles through 0, 1 and 2 (2 becomes 0), so the mode changes whenever it lies in
            // that range; the objects must survive the switch.
            settings.RenderingMode = (settings.RenderingMode + 1) % 3;
            Assert.Equal((RenderingMode)settings.RenderingMode, Graph.RenderingMode);
            Assert.True(HoldsTheScene());

            settings.EnableShadows = !settings.EnableShadows;
            Assert.Equal(settings.EnableShadows, Graph.EnableShadows);
            // Picks whichever of 0.25 and 0.75 differs from the present value, so the assignment
            // is always a change.
            settings.ShadowDensity = settings.ShadowDensity == 0.25f ? 0.75f : 0.25f;
            Assert.Equal(settings.ShadowDensity, Graph.ShadowsDensity);
            settings.GlobalHighlight = settings.GlobalHighlight == 0.3f ? 0.6f : 0.3f;
            // The highlight level reaches the graph as a grey ambient colour with equal red, green
            // and blue.
            Assert.Equal(new Color4(settings.GlobalHighlight, settings.GlobalHighlight, settings.GlobalHighlight), Graph.GlobalAbmientColor);
            settings.ImageQuality = (settings.ImageQuality + 1) % 3;
            Assert.Equal((ImageQuality)settings.ImageQuality, PritezaEngine.Instance.Properties.ImageQuality);
            settings.WorldBox = !settings.WorldBox;
            Assert.Equal(settings.WorldBox, WorldBoxEffect().Enabled);
        }

        [Fact]
        public void AnimationRunsThroughTheViewpointsAndShowsEveryObjectAtItsEnd()
        {
            AnimationManager animation = Viewer.Instance.AnimationManager;
            Viewer.Instance.SceneManager.Open(ScenePath);
            Viewer.Instance.Settings.AnimationSpeed = 1;
            Viewer.Instance.Settings.LoopAnimation = false;
            int started = 0, stopped = 0;
            animation.AnimationStarted += delegate { started++; };
            animation.AnimationStoped += delegate { stopped++; };
            Viewpoint[] viewpoints = Viewer.Instance.ViewpointManager.Viewpoints;

            // A single viewpoint gives no run: AnimationStarted is not raised and nothing is
            // animating.
            animation.StartAnimation(viewpoints.Take(1).ToArray());
            Assert.Equal(0, started);
            Assert.False(animation.IsAnimating);

            // The asserts after StartAnimation expect the run to be over when it returns, so the
            // timer's ticks fall during the run; only the first tick records whether object 3 was
            // hidden, and a null left by no tick fails Assert.True.
            bool? hiddenAtStart = null;
            using (var sample = new System.Windows.Forms.Timer { Interval = 5 })
            {
                sample.Tick += delegate
                {
                    if (hiddenAtStart == null)
                        hiddenAtStart = !Graph.GetDrawingObjectByID(3).Visible;
                };
                sample.Start();
                animation.StartAnimation(viewpoints);
            }

            Assert.Equal(1, started);
            Assert.Equal(1, stopped);
            Assert.False(animation.IsAnimating);
            Assert.True(hiddenAtStart);
            Assert.True(SceneObjects.All(id => Graph.GetDrawingObjectByID(id).Visible));
            // With LoopAnimation off, the run ends at the last of the three viewpoints.
            Assert.Equal(viewpoints[2].Position, MainCamera.Position);
        }

        [Fact]
        public void EndingARunBringsTheCameraBackAndShowsEveryObject()
        {
            AnimationManager animation = Viewer.Instance.AnimationManager;
            Viewer.Instance.SceneManager.Open(ScenePath);
            Viewer.Instance.Settings.AnimationSpeed = 1;
            Viewpoint top = Viewer.Instance.ViewpointManager.Viewpoints[0];
            // The camera starts at "Top", so the stop timer can tell when it leaves that
            // viewpoint's height.
            Viewer.Instance.ViewpointManager.ActivateViewpoint(top);

            // Ends the run once the camera leaves the first viewpoint, on the way to the second.
            using (var stop = new System.Windows.Forms.Timer { Interval = 5 })
            {
                stop.Tick += delegate
                {
                    if (animation.IsAnimating && MainCamera.Position.Y < top.Position.Y)
                        animation.EndAnimation(false);
                };
                stop.Start();
                animation.StartAnimation(Viewer.Instance.ViewpointManager.Viewpoints);
            }

            // Ending the run early must stop it, put the camera back at Top's position and show
            // every object again.
            Assert.False(animation.IsAnimating);
            Assert.Equal(top.Position, MainCamera.Position);
            Assert.True(SceneObjects.All(id => Graph.GetDrawingObjectByID(id).Visible));
        }
    }
}
