/*
 * Shows a scene fullscreen in a borderless, maximized form with its own engine instance, scene
 * graph and input handling. The constructor imports the given SceneImage into the new graph,
 * activates the given viewpoint and attaches an InputProcessor to the form and its camera.
 * Painting draws through the engine, Escape closes the form and flips the FullScreen setting, and
 * Dispose releases the engine.
 */
using System.Windows.Forms;
using SlimDX.Direct3D9;
using VeltaZa.KnowledgeDomain;
using VeltaZa.Mediate;
using VeltaZa.Scene;
using VeltaZa.SceneViewer.Management;
using VeltaZa.Viewer.Import;
using VeltaZa.Viewer.Images;

namespace VeltaZa.SceneViewer.Windows
{
    /// <summary>
    /// Otwiera formę do prezentacji modelu 3D w trybie
    /// pełnoekranowym
    /// </summary>

    public class FullscreenForm : Form
    {
        #region – Ustawienia prywatne –
        private const char KEY_ESC = (char)27;

        PritezaEngine pritezaEngine;
        SceneGraph sceneGraph;

        private readonly ViewpointManager viewpointManager;
        private readonly InputProcessor inputProcessor;
        #endregion

        #region – Konstruktor – 
        public FullscreenForm(SceneImage image,Viewpoint currViewpoint)
        {
            //eliminuje miganie obrazu
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
                    
            Text = "PriteZa Viewer - Fullscreen";
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
            Width = Screen.PrimaryScreen.Bounds.Width;
            Height = Screen.PrimaryScreen.Bounds.Height;

            // The engine call also returns the scene graph, whose camera the viewpoint manager and
            // the input processor then share, so it must come first.
            pritezaEngine = PritezaEngine.CreateFullscreenInstance(this, false, false, false, out sceneGraph);
            viewpointManager = new ViewpointManager(sceneGraph.Camera);

            inputProcessor = new InputProcessor();

            ViewerFormatImporter.Import(sceneGraph, image);

            viewpointManager.ActivateViewpoint(currViewpoint);

            inputProcessor.Attach(this, sceneGraph.Camera);

            // Clears only the colour target of the device; depth and stencil are left as they are.
            pritezaEngine.Device.Clear(ClearFlags.Target, 0x000ff000, 1f, 0);

        }
        #endregion

        #region – Event handlers –
        /// <summary>
        /// Left empty, together with the Opaque style, so nothing erases the window before the
        /// engine draws on it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Nie potrzebujemy tego
        }


        /// <summary>
        /// Looks up the adapter registered for this form's scene graph on the engine's shared
        /// instance, then draws through this form's own engine.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // wywołaj funkcję klasy bazowej
            base.OnPaint(e);

            // pobierz adapter kontroli
            ControlAdapter adapter = VeltaZa.Mediate.PritezaEngine.Instance.ControlAdapters.TryGet(sceneGraph);

            // przerysuj kontrolkę na nowo
            pritezaEngine.DrawScene(adapter);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Character 27 is Escape; the FullScreen setting is toggled after the form is closed.
            if (e.KeyChar == KEY_ESC)
            {
                Close();
                Viewer.Instance.Settings.FullScreen = !Viewer.Instance.Settings.FullScreen;
            }
        }

        /// <summary>
        /// See base class docs.
        /// <seealso cref="Form.Dispose"/>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // call base
            base.Dispose(disposing);

            // release engine
            if (disposing && pritezaEngine != null)
            {
                // Runs only on explicit disposal; nulling the field makes a repeated Dispose skip
                // the engine.
                pritezaEngine.Dispose();
                pritezaEngine = null;
            }
        }

        #endregion
    }
}
