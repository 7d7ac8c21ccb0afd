using System.Windows.Forms;

namespace VeltaZa.SceneViewer.Controls
{
    /// <summary>
    /// The Windows Forms control the engine draws the scene into; InputProcessor takes the keys
    /// and the mouse from it.
    /// </summary>
    public class Control3D : Control
    {
        public Control3D()
        {
            // The engine paints every pixel, so the background is never erased.
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Viewer.Instance.DrawScene();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// The arrow keys turn and move the camera instead of moving the focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
    }
}
