/*
 * Drives viewpoint-to-viewpoint camera animation on top of a ViewpointsAnimator and acts as its
 * draw controller, so every frame the animator requests comes back through Draw, which renders
 * through the Viewer singleton and pumps Windows Forms messages. The constructor wires the
 * animator's events to handlers that hide the drawing objects tied to the viewpoint being left,
 * show them again on arrival or break, and record reached viewpoints in the ViewpointManager. That
 * manager and the speed and loop settings arrive only when the Viewer raises FrameworkInitialized,
 * so StartAnimation and AnimateToViewpoint need that event to have fired first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VeltaZa.KnowledgeDomain;
using VeltaZa.Scene;
using VeltaZa.Animation;
using System.Windows.Forms;
using System.Windows;

namespace VeltaZa.SceneViewer.Management
{
    public class AnimationManager : DependencyObject, IViewpointsAnimatorDrawController
    {
        #region Properties
        public event EventHandler AnimationStarted;
        public event EventHandler AnimationStoped;

        /// <summary>
        /// StartAnimation sets this. EndAnimation, both animator end handlers, and the
        /// IndexOutOfRangeException catch in StartAnimation clear it.
        /// </summary>
        public bool IsAnimating { get; private set; }

        /// <summary>
        /// SetAnimationSpeed keeps this at 1 or more, and the property setter goes through it so
        /// the animator's durations follow every change.
        /// </summary>
        private int animationSpeed = 1;
        public int AnimationSpeed
        {
            get { return animationSpeed; }
            set { SetAnimationSpeed(value); }
        }

        #endregion

        #region Private fields
        private ViewpointsAnimator animator;

        /// <summary>
        /// Holds the viewpoint whose drawing objects are currently hidden, set when the animator
        /// shows the first viewpoint or is about to leave one; OnAnimationEnd makes them visible
        /// again and resets this to null.
        /// </summary>
        private Viewpoint singleAnimatedViewpoint;

        /// <summary>
        /// While true, Draw does nothing; EndAnimation(false) sets it, and StartAnimation and
        /// AnimateToViewpoint clear it.
        /// </summary>
        private bool interruptLoop;

        /// <summary>
        /// Starts true and is only ever set to false, so only the very first Draw call steps the
        /// animator an extra viewpoint.
        /// </summary>
        private bool loadTemporary = true;

        private readonly List<Viewpoint> animatedViewpoints = new List<Viewpoint>();
        /// <summary>
        /// Camera position captured by StartAnimation and put back as the last viewpoint when the
        /// animation breaks; it is never reset, so it keeps the latest start's position.
        /// </summary>
        private Viewpoint originalVP;
        private ViewpointManager vpManager;
        private bool loop;
        #endregion

        #region Создание анимации
        public AnimationManager(SceneGraph graph)
        {
            // The smooth-move time controller is the default both here and in Recreate.
            animator = new ViewpointsAnimator(graph);
            animator.DrawController = this;            
            animator.TimeController = new ViewpointsAnimatorSmoothMoveTimeController();
            animator.BeforeReachingVP += OnBeforeReachingViewpoint;
            animator.AfterReachingVP += OnAfterReachingViewpoint;
            animator.AnimationBreak += OnAnimationEnd;
            animator.ShowFirstVP += OnFirstViewpointAnimated;
            animator.ViewpointShowEnd += AnimationManager_AnimatedToViewpoint;
            animator.AnimationStarted += OnAnimationStarted;
            animator.AnimationEnded += AnimationManager_Ended;
            // Subscribing here works because Viewer.Initialize constructs this object before
            // raising FrameworkInitialized.
            Viewer.Instance.FrameworkInitialized += Viewer_FrameworkInitialized;
        }

        /// <summary>
        /// Handles the animator's AnimationEnded by clearing the run flag and forwarding the end to
        /// subscribers as AnimationStoped.
        /// </summary>
        void AnimationManager_Ended(object sender, EventArgs e)
        {
            IsAnimating = false;

            if (AnimationStoped != null)
                AnimationStoped(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each viewpoint the animator finishes showing becomes the ViewpointManager's last
        /// viewpoint; vpManager stays null until FrameworkInitialized has fired.
        /// </summary>
        private void AnimationManager_AnimatedToViewpoint(Viewpoint viewpoint)
        {
            vpManager.LastViewpoint = viewpoint;
        }

        private void Viewer_FrameworkInitialized(object sender, EventArgs e)
        {
            vpManager = Viewer.Instance.ViewpointManager;
            // Assigning through the property pushes the stored speed into the animator durations
            // at once.
            AnimationSpeed = Viewer.Instance.Settings.AnimationSpeed;
            Viewer.Instance.SceneManager.SceneCleared += new System.EventHandler(SceneCleared);
            Viewer.Instance.Settings.SettingsChanged += Settings_SettingsChanged;


        }

        /// <summary>
        /// Only speed and looping matter to animation; any other setting change is ignored here.
        /// </summary>
        void Settings_SettingsChanged(object sender, SettingChangedEventArgs e)
        {
            switch (e.SettingName)
            {
                case Settings.SETTING_NAME_ANIMATION_SPEED:
                    AnimationSpeed = Viewer.Instance.Settings.AnimationSpeed;
                    break;
                case Settings.SETTING_NAME_LOOP_ANIMATION:
                    Loop = Viewer.Instance.Settings.LoopAnimation;
                    break;
            }
        }

        public bool Loop 
        {
            get { return loop; }
            // Writes the field and the animator together, so Loop reads back the value the
            // animator uses.
            set { animator.Loop = loop = value; }
        }

        /// <summary>
        /// The animator calls this for each frame. The first call after construction also steps the
        /// animator to its next viewpoint. DoEvents processes queued window messages between
        /// frames, so input such as a stop request is handled during a run.
        /// </summary>
        public void Draw()
        {
            if (!interruptLoop)
            {
                if (loadTemporary)
                {
                    animator.GotoNextViewpoint();

                    loadTemporary = false;
                }

                Viewer.Instance.DrawScene();

                System.Windows.Forms.Application.DoEvents();
            }
        }

        void SceneCleared(object sender, System.EventArgs e)
        {
            // Stops abruptly (smoothly false) so Draw no longer renders a scene whose objects are
            // being removed, then drops the stored sequence.
            if (this.IsAnimating)
                EndAnimation(false);

            animatedViewpoints.Clear();
        }

        #region Вспомогательные функции для прокрутки анимации
        private static void OnAfterReachingViewpoint(Viewpoint lastViewpoint, Viewpoint nextViewpoint)
        {
            // Shows the objects tied to lastViewpoint again once the move is complete; the method
            // is static because it touches no instance state.
            ViewpointManager.ChangeDrawingObjectsVisibility(lastViewpoint, true);
        }

        /// <summary>
        /// Hides the objects tied to the previous viewpoint and records it, so that
        /// OnAnimationEnd can show them again if the run is broken off.
        /// </summary>
        private void OnBeforeReachingViewpoint(Viewpoint prevViewpoint, Viewpoint nextViewpoint)
        {
            ViewpointManager.ChangeDrawingObjectsVisibility(prevViewpoint, false);

            this.singleAnimatedViewpoint = prevViewpoint;
        }

        /// <summary>
        /// For the first viewpoint of a run, hides its drawing objects and records it, just as the
        /// before-reaching handler does for later steps.
        /// </summary>
        private void OnFirstViewpointAnimated(Viewpoint viewpoint)
        {
            ViewpointManager.ChangeDrawingObjectsVisibility(viewpoint, false);

            this.singleAnimatedViewpoint = viewpoint;
        }

        /// <summary>
        /// Handles the animator's AnimationBreak. It restores the hidden objects, clears the
        /// record, puts back the camera position saved by StartAnimation as the last viewpoint if
        /// one was saved, and raises AnimationStoped.
        /// </summary>
        void OnAnimationEnd(object sender, EventArgs e)
        {
            IsAnimating = false;

            if (singleAnimatedViewpoint != null)
                ViewpointManager.ChangeDrawingObjectsVisibility(singleAnimatedViewpoint, true);

            singleAnimatedViewpoint = null;

            if (originalVP != null)
            {
                Viewer.Instance.ViewpointManager.LastViewpoint = originalVP;
            }


            if (AnimationStoped != null)
                AnimationStoped(this, EventArgs.Empty);
        }
        #endregion

        public void GotoNextViewpoint()
        {
            animator.GotoNextViewpoint();
        }

        public void GotoPreviousViewpoint()
        {
            animator.GotoPrevViewpoint();
        }

        /// <summary>
        /// With smoothly false, interruptLoop is set, so further Draw calls neither render nor pump
        /// messages until the next start; with true, Draw keeps working. The flag is set only after
        /// BreakAnimation and the event, so any draws those trigger still run.
        /// </summary>
        public void EndAnimation(bool smoothly)
        {

            IsAnimating = false;
            animator.BreakAnimation();

            if (AnimationStoped != null)
                AnimationStoped(this, EventArgs.Empty);

            interruptLoop = !smoothly;
        }


        public void StartAnimation(Viewpoint[] viewpoints)
        {
            // A sequence needs at least two viewpoints to move between; shorter arrays are ignored
            // and IsAnimating is left unchanged.
            if (viewpoints.Length < 2) return;

            interruptLoop = false;

            IsAnimating = true;

            // Loop and speed are reapplied from settings on each start, which also covers an
            // animator newly built by Recreate.
            animator.Loop = Viewer.Instance.Settings.LoopAnimation;

            SetAnimationSpeed(Viewer.Instance.Settings.AnimationSpeed);

            try
            {
                // The viewpoints are copied into the manager's own list, and the animator gets a
                // fresh array built from it, so later changes to the caller's array do not reach
                // the run.
                animatedViewpoints.Clear();

                animatedViewpoints.AddRange(viewpoints);

                originalVP = vpManager.CurrentPosition;

                animator.LoadViewpoints(animatedViewpoints.ToArray());

                animator.BeginAnimation();
            }
            catch (IndexOutOfRangeException)
            {
                // An IndexOutOfRangeException from loading or starting only resets the flag; this
                // path raises no AnimationStoped.
                IsAnimating = false;
            }
        }

        public void AnimateToViewpoint(Viewpoint viewpoint)
        {
            if (viewpoint == null)
                throw new ArgumentNullException("viewpoint");
            // A single move is refused while the animator runs a sequence; otherwise it starts
            // from the camera's current position, and the target then becomes the active
            // viewpoint.
            if (animator.IsAnimationStarted)
                return;

            interruptLoop = false;

            animator.MoveToViewpoint(vpManager.CurrentPosition, viewpoint);
            vpManager.ActivateViewpoint(viewpoint);
        }

        /// <summary>
        /// Replaces the animator for a new scene graph: handlers are detached from the old one,
        /// then a new one is given the same handlers and time controller as in the constructor.
        /// Durations and Loop are not carried over, and StartAnimation sets both again.
        /// </summary>
        public void Recreate(SceneGraph graph)
        {
            if (animator != null)
            {
                animator.BeforeReachingVP -= OnBeforeReachingViewpoint;
                animator.AfterReachingVP -= OnAfterReachingViewpoint;
                animator.AnimationBreak -= OnAnimationEnd;
                animator.ShowFirstVP -= OnFirstViewpointAnimated;
                animator.AnimationBreak -= OnAnimationEnd;
                animator.ViewpointShowEnd -= AnimationManager_AnimatedToViewpoint;
                animator.TimeController = new ViewpointsAnimatorSmoothMoveTimeController();
                animator.AnimationStarted -= OnAnimationStarted;
                animator.AnimationEnded -= AnimationManager_Ended;
            }

            animator = new ViewpointsAnimator(graph);
            animator.DrawController = this;
            animator.BeforeReachingVP += OnBeforeReachingViewpoint;
            animator.AfterReachingVP += OnAfterReachingViewpoint;
            animator.AnimationBreak += OnAnimationEnd;
            animator.ShowFirstVP += OnFirstViewpointAnimated;
            animator.ViewpointShowEnd += AnimationManager_AnimatedToViewpoint;
            animator.TimeController = new ViewpointsAnimatorSmoothMoveTimeController();
            animator.AnimationStarted += OnAnimationStarted;
            animator.AnimationEnded += AnimationManager_Ended;
        }

        private void OnAnimationStarted(object sender, EventArgs e)
        {
            if (AnimationStarted != null)
                AnimationStarted(this, EventArgs.Empty);

        }

        /// <summary>
        /// Clamps the value to 1 or more and scales both durations linearly. For example, speed 1
        /// gives a sequence duration of 2*1*1000/20 = 100 and a stop duration of 2*1*500/20 = 50,
        /// speed 3 gives 300 and 150, and 0 or -5 behave like 1.
        /// </summary>
        private void SetAnimationSpeed(int value)
        {
            animationSpeed = value < 1 ? 1 : value;

            animator.ViewpointsSequenceDuration = 2 * animationSpeed * 1000 / 20;
            animator.ViewpointStopDuration = 2 * animationSpeed * 500 / 20;



        }

        /// <summary>
        /// Neither fullscreen hook does anything here.
        /// </summary>
        public void BeforeFullscreenSwitching()
        {

        }

        public void AfterFullscreenSwitching()
        {

        }
        #endregion

    }
}
