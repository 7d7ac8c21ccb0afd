/*
 * Keeps the IPC link to the engine and loads the scene documents it sends. The SendDocument event
 * only stores the image; a 100 ms WinForms timer on the UI thread picks it up, loads it on a
 * worker thread while a modal progress window is shown, and then reports receipt to the engine.
 * Connect registers the channel and starts the timer; Disconnect, a host closing request and a
 * connection failure stop it, and application exit unregisters the channel.
 */
#region – NameSpaces –
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Security.Permissions;
using VeltaZa.Viewer.Remoting;

#endregion

namespace VeltaZa.SceneViewer.Management
{
    /// <summary>
    /// Obsługuje połączenie IPC z silnikiem
    /// </summary>

    public class RemotingManager
    {
        #region – Private settings –
        private const Int32 PING_INTERVAL = 100;//ms
        private readonly RemotingClient ipcClient;
        private string ipcConfigurationFilePath;
        private readonly Timer ipcPingTimer;

        private VeltaZa.Viewer.Images.SceneImage document;
        private bool isProcessing;
        #endregion

        #region – Metody prywatne –

        private delegate void ProcessDocumentDelegate();

        /// <summary>
        /// Answers each ping with the count it received plus one, so 41 comes back as 42.
        /// </summary>
        private int DoPing(int count)
        {
            return count + 1;
        }
        private void OnIpcPingTickHandler(object sender, EventArgs e)
        {
            // Only one document is processed at a time; a document set while another is loading
            // waits for a later tick.
            if (document != null && !isProcessing)
            {
                // ShowDialog below runs a nested message loop in which this timer can tick again,
                // and the flag keeps such a tick from starting a second load.
                isProcessing = true;
                VeltaZa.Viewer.Images.SceneImage received = document;
                try
                {
                    // As an owned window, the progress window stays above the main window while
                    // the load runs.
                    Viewer.Instance.UIManager.ProgressWindow.Owner = Viewer.Instance.UIManager.MainWindow;
                    Viewer.Instance.UIManager.ProgressWindow.IsIndeterminate = true;

                    ProcessDocumentDelegate doProcess = new ProcessDocumentDelegate(LoadDocument);
                    // The delegate's BeginInvoke runs LoadDocument on a thread-pool thread, which
                    // leaves this thread free to show the dialog.
                    IAsyncResult loading = doProcess.BeginInvoke(null, null);

                    // Blocks this handler until LoadDocument hides the window; only then is the
                    // engine told the document arrived, unless EndInvoke rethrows a loading error.
                    Viewer.Instance.UIManager.ProgressWindow.ShowDialog();
                    doProcess.EndInvoke(loading);
                    ipcClient.NotifyDocumentRecived();
                }
                finally
                {
                    // Cleared even when loading or notification throws, so a failed document is
                    // not retried on every tick; a document the engine sent meanwhile is kept.
                    System.Threading.Interlocked.CompareExchange(ref document, null, received);
                    isProcessing = false;
                }
            }
        }

        /// <summary>
        /// Runs off the UI thread and reads the document field, which stays set until the tick
        /// handler's finally block; changes to WPF windows are queued to their dispatchers because
        /// those windows belong to the UI thread.
        /// </summary>
        private void LoadDocument()
        {
            try
            {
                Viewer.Instance.SceneManager.Clear(true);
                Viewer.Instance.SceneManager.Load(document);

                Viewer.Instance.ViewpointManager.ActivateViewpoint("Top");
            }
            finally
            {
                // Hidden even when loading throws, so the modal progress window always ends.
                Viewer.Instance.UIManager.ProgressWindow.Dispatcher.BeginInvoke(
                    new System.Windows.Forms.MethodInvoker(delegate { Viewer.Instance.UIManager.ProgressWindow.Hide(); })
                    );
            }

            // Reached only when loading succeeded, because an exception leaves the method through
            // the finally block.
            Viewer.Instance.UIManager.MainWindow.Dispatcher.BeginInvoke(
                 new System.Windows.Forms.MethodInvoker(delegate { Viewer.Instance.UIManager.MainWindow.Activate(); })
                 );
        }

        private void OnSettingChangedHandler(object sender, SettingChangedEventArgs e)
        {
            if (e.SettingName == Settings.SETTING_NAME_IPC_CONFIGURATION_FILE_PATH)
            {
                IpcConfigurationFilePathReinitialize();
            }
        }

        private void OnApplicationExitHandler(object sender, ExitEventArgs e)
        {
            // Only a registered channel is unregistered, so exiting without a connection does
            // nothing here.
            if (ipcClient.CheckChannelRegistered())
            {
                ipcClient.Unregister();
            }
        }
        #endregion

        #region - Konstruktor -
        public RemotingManager()
        {
            ipcClient = new RemotingClient();
            ipcClient.CloseViewerReqested += new EventHandler(OnCloseViewerRequestedHandler);
            ipcClient.ConnectionFail += new EventHandler<ConnectingFailEventArgs>(OnConnectionFailHandler);
            ipcClient.SendDocument += new EventHandler<SceneEventArgs>(OnSendDocumentHandler);
            ipcClient.HostClosingRequsted += new EventHandler(OnHostClosingRequstedHandler);
            ipcClient.Ping += new PingRemotingEventHandler(DoPing);

            ipcPingTimer = new Timer();
            ipcPingTimer.Interval = PING_INTERVAL;
            ipcPingTimer.Tick += new EventHandler(OnIpcPingTickHandler);

            IpcConfigurationFilePathReinitialize();

            //Subscribe events
            Viewer.Instance.Settings.SettingsChanged += new EventHandler<SettingChangedEventArgs>(OnSettingChangedHandler);
            System.Windows.Application.Current.Exit += new ExitEventHandler(OnApplicationExitHandler);
        }

        #endregion

        #region – Publiczne właściwości –

        public bool IsConnected
        {
            [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
            get { return ipcClient != null && ipcClient.CheckChannelRegistered(); }
        }

        #endregion

        #region – Evnet handlers –

        private void OnSendDocumentHandler(object sender, SceneEventArgs e)
        {
            // Loading waits for the next ping tick, and a newer document replaces one that has not
            // yet been picked up.
            document = e.SceneImage;
        }

        private static void OnCloseViewerRequestedHandler(object sender, EventArgs e)
        {
            // Queued to the application's dispatcher, because Shutdown must run on the thread that
            // owns the application.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new MethodInvoker(delegate { System.Windows.Application.Current.Shutdown(); }));
        }

        private void OnHostClosingRequstedHandler(object sender, EventArgs e)
        {
            ipcClient.Unregister();
            ipcPingTimer.Enabled = false;
        }

        #endregion

        #region – Methods –

        #region – Private methods –

        private void IpcConfigurationFilePathReinitialize()
        {
            // Path.Combine returns the setting unchanged when it is absolute; a relative path is
            // resolved against the application path, and Connect uses the result.
            ipcConfigurationFilePath = System.IO.Path.Combine(Viewer.Instance.ApplicationPath, Viewer.Instance.Settings.IpcConfigurationFilePath);
        }

        #endregion


        /// <summary>
        /// Łączy się z silnikiem doconfiguracji.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Connect()
        {
            // Does nothing when a channel is already registered, and the ping timer starts only if
            // Register reports success.
            if ((ipcClient != null) && (!ipcClient.CheckChannelRegistered()))
            {
                if (ipcClient.Register(ipcConfigurationFilePath))
                {
                    //wystartuj pingowanie  
                    ipcPingTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Wyłącza połączenie IPC miedzy oknem a silnikiem.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Disconnect()
        {
            if ((ipcClient != null) && (ipcClient.CheckChannelRegistered()))
            {
                ipcClient.Unregister();
                ipcPingTimer.Enabled = false;
            }
        }

        #endregion
        #region – Events –

        private void OnConnectionFailHandler(object sender, ConnectingFailEventArgs e)
        {

            // Falls back to a fixed caption when the localized resource is not found.
            string captionText = (string)System.Windows.Application.Current.TryFindResource("msgBox_ConnectionFail_Title") ?? "Connection with PriteZa fail";

            System.Windows.MessageBox.Show(e.Message, captionText, MessageBoxButton.OK, MessageBoxImage.Error);


            //wyłącz odnawianie
            ipcPingTimer.Enabled = false;
        }
        #endregion
    }
}
