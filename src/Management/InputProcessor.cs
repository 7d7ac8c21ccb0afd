/*
 * Turns keyboard and mouse events of an attached WinForms control into movements of the attached
 * camera. Key presses only set direction flags and start a timer; each tick with pending input
 * applies the set flags through UpdateInputState, clears the mouse deltas and redraws the scene.
 * Mouse drags and wheel turns are applied at once from their own handlers through the same
 * UpdateInputState. The move methods use the camera given to Attach, and the timer is disabled
 * when the main window loses activation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;
using VeltaZa.Scene;

namespace VeltaZa.SceneViewer.Management
{
    /// <summary>
    /// Klasa przetwarza wejście ze standardowych urządzeń wejściowych 
    /// i odpowiednio reaguje do widoku.
    /// </summary>

    public class InputProcessor
    {
        #region – Private fields –
        /// <summary>
        /// Both steps are applied once per tick while a key is held: at the default 30 ms interval,
        /// about 33 ticks a second move the camera roughly 1650 units or rotate it by about 0.66.
        /// </summary>
        private const Single MOVE_SPEED_FACTOR = 50f;
        private const Single ROTATE_SPEED_FACTOR = 0.02f;

        /// <summary>
        /// Object to handle user inputs.
        /// </summary>
        private readonly Timer inputUpdateTimer;

        /// <summary>
        /// Attached camera.
        /// </summary>
        private Camera attachedCamera;

        #region – Flags for mouse and keyboard inputs –
        //Flags for move and rotate
        bool rotateLeft = false;
        bool rotateRight= false;
        bool rotateForward = false;
        bool rotateBackward = false;

        bool moveForward = false;
        bool moveBackward = false;
        bool moveLeft = false;
        bool moveRight = false;
        bool moveUp = false;
        bool moveDown = false;

        //Leftbutton mouse = camera rotation
        bool leftMouse = false;
        //Rightbutton mouse = rotation around selected object
        bool rightMouse = false;

        //wheel movement
        int wheel = 0;
        //Delta from last mouse position
        int dX, dY;
        //Last mouse position
        Point lastPoint;

        private bool followMouse;
        /// <summary>
        /// Set on each key press and recomputed on key release; while it is true, a tick with input
        /// keeps the timer running.
        /// </summary>
        private bool stopCamera;
        /// <summary>
        /// Pivot for orbiting with the right mouse button, the centre of the bounding box of the
        /// object picked on the right-button press.
        /// </summary>
        private Vector3 lookingAt;

        /// <summary>
        /// Okno z którego będzie pobierane wejście.
        /// </summary>
        private Control control;

        /// <summary>
        /// Interwał odświerzania kontrolek wejściowych.
        /// </summary>
        private int updateInterval = 30; 
        #endregion
        #endregion

        #region – Constructors –

        public InputProcessor()
        {
            // The property returns 30 here, because field initializers run before the constructor
            // body.
            inputUpdateTimer = new Timer { Interval = UpdateInterval };
            inputUpdateTimer.Tick += new EventHandler(OnInputUpdateTickHandler);

            // Hooking the main window's Deactivated event waits for the viewer's
            // FrameworkInitialized event.
            Viewer.Instance.FrameworkInitialized += new EventHandler(Instance_FrameworkInitialized);
        }

        void Instance_FrameworkInitialized(object sender, EventArgs e)
        {
            //Handle event when stoping print and press to other window
            Viewer.Instance.UIManager.MainWindow.Deactivated += delegate 
            {
                // Stops held-key movement while another window is active; the next key press in
                // the control starts the timer again.
                inputUpdateTimer.Enabled = false; 
            };
        }

        #endregion

        #region – Properties –

        /// <summary>
        /// Gets or sets the interrupt time for buttons
        /// </summary>
        public Int32 UpdateInterval
        {
            get
            {
                return updateInterval;
            }
            set
            {
                // Keeps the field and the running timer in step, so a new interval takes effect
                // from the next tick.
                inputUpdateTimer.Interval = updateInterval = value;
            }
        }

        #endregion

        #region – Private properties –
        /// <summary>
        /// True while any key flag is set or a mouse delta is pending; the mouse button flags alone
        /// do not count, so a held button without movement triggers nothing.
        /// </summary>
        private bool MadeInputs
        {
            get
            {
                return
                    rotateLeft || rotateRight || rotateForward  || rotateBackward ||
                    moveDown || moveUp || moveRight || moveLeft ||
                    moveForward || moveBackward ||
                    wheel != 0 || dX != 0 || dY !=0;
            }
        }
        #endregion

        #region – Methods –

        #region – Namespace friend –

        #region – Moving methods  –
        /// <summary>
        /// Keyboard rotations pass a fixed step: turning right is a positive step to
        /// RotateLeftHorizontal and turning left a negative one, and RotateUp gets a positive step
        /// for forward and a negative one for backward.
        /// </summary>
        internal void RotateRight()
        {
            attachedCamera.RotateLeftHorizontal(ROTATE_SPEED_FACTOR);
        }
        internal void RotateBackward()
        {
            attachedCamera.RotateUp(-ROTATE_SPEED_FACTOR);
        }
        public void RotateLeft()
        {
            attachedCamera.RotateLeftHorizontal(-ROTATE_SPEED_FACTOR);
        }
        internal void RotateForward()
        {
            attachedCamera.RotateUp(ROTATE_SPEED_FACTOR);
        }

        /// <summary>
        /// Rotates in place by the vertical delta scaled by the field of view: dY 9 with
        /// AngleOfView 0.8 gives 9 / 180 * 0.8 = 0.04, so the same drag turns further with a wider
        /// view.
        /// </summary>
        internal void AroundMoveHorizontal()
        {
            attachedCamera.RotateUp((float)(dY / 180.0 * attachedCamera.AngleOfView));
        }

        internal void AroundMoveLeftHorizontal()
        {
            attachedCamera.RotateLeftHorizontal((float)(dX / 180.0 * attachedCamera.AngleOfView));
        }


        /// <summary>
        /// This method and the next one orbit around lookingAt instead of turning the camera in
        /// place.
        /// </summary>
        private void AroundMoveSagittal()
        {
            attachedCamera.RotateAroundPointSagittal(lookingAt, dY / 180.0f * attachedCamera.AngleOfView, 60.0f);
        }

        private void AroundPointMoveHorizontal()
        {
            attachedCamera.RotateAroundPointHorizontal(lookingAt, dX / 180.0f * attachedCamera.AngleOfView);
        }

        private void ZoomMove()
        {
            // Zoom moves the attached camera, scaled by 1500; dY 18 with angle 0.8 gives
            // 0.08 * 1500 = 120 units.
            attachedCamera.Forward(dY / 180.0f * attachedCamera.AngleOfView * 1500f);
        }

        public void MoveDown()
        {
                attachedCamera.UpVertical(-MOVE_SPEED_FACTOR);
        }
        public void MoveUp()
        {
            attachedCamera.UpVertical(MOVE_SPEED_FACTOR);
        }
        public void MoveRight()
        {
            attachedCamera.Left(MOVE_SPEED_FACTOR);
        }
        public void MoveLeft()
        {
            attachedCamera.Left(-MOVE_SPEED_FACTOR);
        }
        public void MoveForward()
        {
            // When the camera looks straight down (Direction X and Z at most 0.001, Y exactly -1),
            // the sign of the step is inverted; any other direction moves by the positive step.
            if (attachedCamera.Direction.X <= 0.001 && attachedCamera.Direction.Y == -1.0 && attachedCamera.Direction.Z <= 0.001)
            {
                attachedCamera.ForwardHorizontal(-MOVE_SPEED_FACTOR);
            }
            else { attachedCamera.ForwardHorizontal(MOVE_SPEED_FACTOR); }
        }
        public void MoveBackward()
        {
            if (attachedCamera.Direction.X <= 0.001 && attachedCamera.Direction.Y == -1 && attachedCamera.Direction.Z <= 0.001)
            {
                attachedCamera.ForwardHorizontal(MOVE_SPEED_FACTOR);
            }
            else { attachedCamera.ForwardHorizontal(-MOVE_SPEED_FACTOR); }

        }
        #endregion
        #endregion

        /// <summary>
        /// Assumes a control is already attached, since Detach unsubscribes from it before Attach
        /// hooks the new one.
        /// </summary>
        public void Recreate(Control control, Camera camera)
        {
            Detach();
            Attach(control, camera);
        }
        #endregion

        #region – Event handlers –
        /// <summary>
        /// Releasing a button only clears its flag; lookingAt keeps the last pivot until the next
        /// successful right-button pick.
        /// </summary>
        private void OnMouseUpHandler(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    leftMouse = false;
                    break;
                case MouseButtons.Right:
                    rightMouse = false;
                    break;
            }
        }

        private void OnMouseDownHandler(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    leftMouse = true;
                    break;
                case MouseButtons.Right:
                    // Takes, among the hits under the cursor, the nearest one that is not closer
                    // than the camera's near plane and whose object is visible: hits at 0.5, at 10
                    // (hidden) and at 20, with Near 1, select the one at 20.
                    IntersectHit[] items = Viewer.Instance.SceneGraph.SelectObjects(e.X, e.Y);
                    if (items != null && items.Length > 0)
                    {
                        IntersectHit selectedHit = null;
                        DrawingObject selectedObject = null;

                        foreach (IntersectHit hit in items)
                        {
                            if (hit.Distance < Viewer.Instance.SceneGraph.Camera.Near) continue;
                            if (selectedHit == null || selectedHit.Distance > hit.Distance)
                            {
                                // Only a visible object can become the pivot.
                                DrawingObject hitObject = Viewer.Instance.SceneGraph.GetDrawingObjectByID(hit.ObjectID);
                                if (hitObject.Visible) { selectedHit = hit; selectedObject = hitObject; }
                            }
                        }
                        // Orbiting starts only when a pivot was found; a right click on empty
                        // space or on hidden objects leaves rightMouse false.
                        if (selectedObject != null)
                        {
                            lookingAt = selectedObject.AABB.Center;
                            rightMouse = true;
                        }
                    }

                    break;
            }
            // Recording the press point makes the first drag delta start where the button went
            // down.
            lastPoint = e.Location;
        }

        private void OnMouseMoveHandler(object sender, MouseEventArgs e)
        {
            // Drags are applied and drawn at once instead of waiting for the timer; clearing the
            // deltas afterwards keeps a later tick from applying them again.
            if (leftMouse || rightMouse)
            {
                MoveMouse(e.Location);
                UpdateInputState();
                ResetMouse();
                Viewer.Instance.DrawScene();
            }
            // Updated on every move, pressed or not, so a later press does not produce a jump from
            // an old position.
            lastPoint = e.Location;
        }

        private void OnMouseWheelHandler(object sender, MouseEventArgs e)
        {
            ApplyMouseWheel(e.Delta);
            UpdateInputState();
            Viewer.Instance.DrawScene();
        }

        private void OnLostFocusHandler(object sender, EventArgs e)
        {
            // Key-up events for keys released after focus has gone never arrive, so all flags are
            // cleared here to keep the camera from moving on.
            Reset();
        }

        private void OnKeyUpHandler(object sender, KeyEventArgs e)
        {
            ApplyInputKey(e.KeyCode, Keys.None, false);
            UpdateInputState();
            ResetMouse();
            // Releasing the last held key lets the timer stop at its next tick with input; while
            // another key is still held, the timer keeps moving the camera.
            stopCamera = MadeInputs;
            Viewer.Instance.DrawScene();
        }

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            // Set before the flag changes, so the running timer does not stop on its next tick
            // while this key is held.
            stopCamera = true;
            ApplyInputKey(e.KeyCode, e.Modifiers, true);
            // Key repeat raises KeyDown many times; only a stopped timer is started, so movement
            // speed follows the tick rate and not the repeat rate.
            if (!inputUpdateTimer.Enabled) inputUpdateTimer.Start();
        }

        private void OnInputUpdateTickHandler(object sender, EventArgs e)
        {

            if (MadeInputs)
            {
                // aktualizuj grafę
                UpdateInputState();
                ResetMouse();

                // renderuj kontrolkę
                Viewer.Instance.DrawScene();

                if(!followMouse && !stopCamera)
                {
                    inputUpdateTimer.Stop();
                }
            }

        }
        #endregion

        #region – Methods –
        /// <summary>
        /// Attach inouts to the WinForm <paramref name="control"/>
        /// </summary>
        public void Attach(Control control,Camera camera)
        {
            Reset();

            //Attach events
            this.control = control;
            this.control.KeyDown += new KeyEventHandler(OnKeyDownHandler);
            this.control.KeyUp += new KeyEventHandler(OnKeyUpHandler);
            this.control.LostFocus += new EventHandler(OnLostFocusHandler);
            this.control.MouseWheel += new MouseEventHandler(OnMouseWheelHandler);
            this.control.MouseMove += new MouseEventHandler(OnMouseMoveHandler);
            this.control.MouseDown += new MouseEventHandler(OnMouseDownHandler);
            this.control.MouseUp += new MouseEventHandler(OnMouseUpHandler);

            //Attach camera/
            this.attachedCamera = camera;

        }

        public void Detach()
        {
            // Removing new delegate instances works because delegates compare equal when they have
            // the same target and method.
            this.control.KeyDown -= new KeyEventHandler(OnKeyDownHandler);
            this.control.KeyUp -= new KeyEventHandler(OnKeyUpHandler);
            this.control.LostFocus -= new EventHandler(OnLostFocusHandler);
            this.control.MouseWheel -= new MouseEventHandler(OnMouseWheelHandler);
            this.control.MouseMove -= new MouseEventHandler(OnMouseMoveHandler);
            this.control.MouseDown -= new MouseEventHandler(OnMouseDownHandler);
            this.control.MouseUp -= new MouseEventHandler(OnMouseUpHandler);
            control = null;
            attachedCamera = null;
        }

        //Zeruje wszystkie flagi oraz ustawia pozycje okna
        private void Reset()
        {
            moveUp = false;
            moveDown = false;
            moveRight = false;
            moveLeft = false;
            rotateForward = false;
            rotateBackward = false;
            rotateRight = false;
            rotateLeft = false;
            moveForward = false;
            moveBackward = false;
            wheel = 0;
            leftMouse = false;
            rightMouse = false;
            dY = 0;
            dX = 0;
            lastPoint = Cursor.Position;
            followMouse = false;
            stopCamera = false;
        }
        //Zeruje stan wajściowe mouse
        void ResetMouse()
        {
            wheel = 0;
            dX = 0;
            dY = 0;
        }

        /// <summary>
        /// Keys not listed leave all flags unchanged; arrow keys share flags with W and S or with
        /// NumPad4 and NumPad6.
        /// </summary>
        private void ApplyInputKey(Keys keys, Keys mod, bool state)
        {
            switch (keys)
            {
                case Keys.NumPad4:
                case Keys.Left: rotateLeft = state;
                    break;
                case Keys.NumPad6:
                case Keys.Right: rotateRight = state;
                    break;
                case Keys.NumPad8: rotateForward = state;
                    break;
                case Keys.NumPad2: rotateBackward = state;
                    break;
                case Keys.Up:
                case Keys.W: moveForward = state;
                    break;
                case Keys.Down:
                case Keys.S: moveBackward = state;
                    break;
                case Keys.A: moveLeft = state;
                    break;
                case Keys.D: moveRight = state;
                    break;
                case Keys.E: moveUp = state;
                    break;

                case Keys.Q: moveDown = state;
                    break;

            }
        }

        private void MoveMouse(Point p)
        {
            //Oblicz zmiany w kierunku x, y 
            dX += (p.X - lastPoint.X);
            // Deltas add up until ResetMouse, and the vertical one is inverted so that moving the
            // mouse up is positive: from (100, 200) to (110, 190) gives dX 10 and dY 10.
            dY += (lastPoint.Y - p.Y);
        }

        void ApplyMouseWheel(Int32 delta)
        {
            //Zmien stan globalny i uruchom silnik
            wheel += delta;
            // Only the sign of the wheel delta matters: any forward turn moves up by one
            // MOVE_SPEED_FACTOR step and any backward turn moves down by one, and the flags and
            // wheel are cleared again before returning.
            moveUp = wheel > 0;
            moveDown = wheel < 0;
            UpdateInputState();
            Viewer.Instance.DrawScene();
            moveUp = moveDown = false;
            wheel = 0;
        }

        private void UpdateInputState()
        {
            //Aktualizuj stan sceny, kamery
            if (rotateLeft) RotateLeft();
            if (rotateRight) RotateRight();
            if (rotateForward) RotateForward();
            if (rotateBackward) RotateBackward();

            if (moveBackward) MoveBackward();
            if (moveForward) MoveForward();
            if (moveLeft) MoveLeft();
            if (moveRight) MoveRight();
            if (moveUp) MoveUp();
            if (moveDown) MoveDown();

            // With both buttons held, a vertical drag zooms and a horizontal drag orbits the
            // pivot; the left button alone rotates in place, and the right button alone orbits the
            // pivot on both axes.
            if (leftMouse && rightMouse)
            {
                if (dY != 0) ZoomMove();
                if (dX != 0) AroundPointMoveHorizontal();
            }
            else if (leftMouse)
            {
                if (dY != 0) AroundMoveHorizontal();
                if (dX != 0) AroundMoveLeftHorizontal();
            }
            else if (rightMouse)
            {
                if (dY != 0) AroundMoveSagittal();
                if (dX != 0) AroundPointMoveHorizontal();
            }
        }
        #endregion
    }
}
