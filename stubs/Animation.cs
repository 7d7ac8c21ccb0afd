// Stand-in for the viewpoint animation of the 3D engine library the viewer is built on; it is
// not that library. A run goes on the calling thread, frame by frame, moving the scene graph's
// camera and asking the draw controller to draw each frame.
using System;
using System.Diagnostics;
using System.Threading;
using SlimDX;
using VeltaZa.KnowledgeDomain;
using VeltaZa.Scene;

namespace VeltaZa.Animation
{
    public delegate void ViewpointEventHandler(Viewpoint viewpoint);

    public delegate void ViewpointsEventHandler(Viewpoint from, Viewpoint to);

    public interface IViewpointsAnimatorDrawController
    {
        void Draw();
    }

    /// <summary>Eases a move in and out.</summary>
    public class ViewpointsAnimatorSmoothMoveTimeController
    {
        /// <summary>The share of the way covered after the given share of the time.</summary>
        internal float Progress(float time)
        {
            return time * time * (3 - 2 * time);
        }
    }

    public class ViewpointsAnimator
    {
        private const int FRAME_MS = 10;

        private readonly Camera camera;
        private Viewpoint[] viewpoints = new Viewpoint[0];

        /// <summary>Raised by every start and break; a move or run goes on only while it is still its own.</summary>
        private int generation;

        /// <summary>+1 or -1 once the next or previous viewpoint is asked for during a run, else 0.</summary>
        private int jump;

        private bool moving;

        public ViewpointsAnimator(SceneGraph graph)
        {
            camera = graph.Camera;
            TimeController = new ViewpointsAnimatorSmoothMoveTimeController();
        }

        public event EventHandler AnimationStarted;
        public event EventHandler AnimationEnded;
        public event EventHandler AnimationBreak;
        public event ViewpointEventHandler ShowFirstVP;
        public event ViewpointsEventHandler BeforeReachingVP;
        public event ViewpointsEventHandler AfterReachingVP;
        public event ViewpointEventHandler ViewpointShowEnd;

        public IViewpointsAnimatorDrawController DrawController { get; set; }
        public ViewpointsAnimatorSmoothMoveTimeController TimeController { get; set; }
        public bool Loop { get; set; }

        /// <summary>Duration of a move between two viewpoints, in ms.</summary>
        public int ViewpointsSequenceDuration { get; set; }

        /// <summary>Duration of the stop at a viewpoint, in ms.</summary>
        public int ViewpointStopDuration { get; set; }

        public bool IsAnimationStarted { get; private set; }

        public void LoadViewpoints(Viewpoint[] viewpoints)
        {
            this.viewpoints = viewpoints;
        }

        /// <summary>
        /// Moves from where the camera stands to the first viewpoint, then from each viewpoint to
        /// the next, stopping at each; again from the start while Loop is set.
        /// </summary>
        public void BeginAnimation()
        {
            if (IsAnimationStarted || viewpoints.Length == 0)
                return;

            int run = ++generation;
            jump = 0;
            IsAnimationStarted = true;
            if (AnimationStarted != null)
                AnimationStarted(this, EventArgs.Empty);
            if (ShowFirstVP != null)
                ShowFirstVP(viewpoints[0]);
            if (!Move(viewpoints[0], ViewpointsSequenceDuration, run) || !Move(null, ViewpointStopDuration, run))
                return;

            int current = 0;
            while (true)
            {
                int next = current + (jump < 0 ? -1 : 1);
                jump = 0;
                if (next >= viewpoints.Length)
                {
                    if (!Loop)
                        break;
                    next = 0;
                }
                if (next < 0)
                    next = Loop ? viewpoints.Length - 1 : 0;

                Viewpoint from = viewpoints[current], to = viewpoints[next];
                if (BeforeReachingVP != null)
                    BeforeReachingVP(from, to);
                if (!Move(to, ViewpointsSequenceDuration, run))
                    return;
                if (AfterReachingVP != null)
                    AfterReachingVP(from, to);
                if (!Move(null, ViewpointStopDuration, run))
                    return;
                if (ViewpointShowEnd != null)
                    ViewpointShowEnd(to);
                current = next;
            }

            IsAnimationStarted = false;
            if (AnimationEnded != null)
                AnimationEnded(this, EventArgs.Empty);
        }

        /// <summary>Stops a run or move where it is; a run raises AnimationBreak.</summary>
        public void BreakAnimation()
        {
            if (!IsAnimationStarted && !moving)
                return;

            generation++;
            moving = false;
            if (IsAnimationStarted)
            {
                IsAnimationStarted = false;
                if (AnimationBreak != null)
                    AnimationBreak(this, EventArgs.Empty);
            }
        }

        /// <summary>Ends the present move or stop at once and goes on to the next viewpoint.</summary>
        public void GotoNextViewpoint()
        {
            if (IsAnimationStarted || moving)
                jump = 1;
        }

        /// <summary>Ends the present move or stop at once and goes on to the previous viewpoint.</summary>
        public void GotoPrevViewpoint()
        {
            if (IsAnimationStarted || moving)
                jump = -1;
        }

        /// <summary>One smooth move from one viewpoint to another.</summary>
        public void MoveToViewpoint(Viewpoint from, Viewpoint to)
        {
            int run = ++generation;
            jump = 0;
            moving = true;
            camera.Position = from.Position;
            camera.Direction = from.Direction;
            Move(to, ViewpointsSequenceDuration, run);
            if (run == generation)
                moving = false;
        }

        /// <summary>
        /// Moves the camera from where it stands to the viewpoint (or keeps it still when there is
        /// none) for the duration, drawing each frame. False when the run was broken meanwhile.
        /// </summary>
        private bool Move(Viewpoint to, int duration, int run)
        {
            Vector3 position = camera.Position, direction = camera.Direction;
            Stopwatch clock = Stopwatch.StartNew();
            while (true)
            {
                if (run != generation)
                    return false;
                if (jump != 0)
                    return true;

                float time = duration <= 0 ? 1f : Math.Min(1f, clock.ElapsedMilliseconds / (float)duration);
                if (to != null && time >= 1f)
                {
                    camera.Position = to.Position;
                    camera.Direction = to.Direction;
                }
                else if (to != null)
                {
                    float way = TimeController.Progress(time);
                    camera.Position = Vector3.Lerp(position, to.Position, way);
                    Vector3 turned = Vector3.Lerp(direction, to.Direction, way);
                    if (turned.Length() > 1e-6f)
                        camera.Direction = turned;
                }

                if (DrawController != null)
                    DrawController.Draw();
                if (time >= 1f)
                    return run == generation;
                Thread.Sleep(FRAME_MS);
            }
        }
    }
}
