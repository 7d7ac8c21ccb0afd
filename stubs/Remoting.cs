// Stand-in for the IPC client of the 3D engine library the viewer is built on; it is not that
// library. It is the viewer's end of the link to the host program that sends it scenes: a .NET
// Remoting object published on an IPC channel named in a configuration file such as
//   <ipc portName="SceneViewer" objectUri="RemotingClient" />
// The host program is not here; the public methods below the region "host side" are the calls
// it makes on the published object.
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Xml.Linq;
using VeltaZa.Viewer.Images;

namespace VeltaZa.Viewer.Remoting
{
    public delegate int PingRemotingEventHandler(int count);

    public class SceneEventArgs : EventArgs
    {
        internal SceneEventArgs(SceneImage sceneImage)
        {
            SceneImage = sceneImage;
        }

        public SceneImage SceneImage { get; private set; }
    }

    public class ConnectingFailEventArgs : EventArgs
    {
        internal ConnectingFailEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class RemotingClient : MarshalByRefObject
    {
        private IpcChannel channel;
        private bool documentReceived;

        public event EventHandler<SceneEventArgs> SendDocument;
        public event EventHandler CloseViewerReqested;
        public event EventHandler HostClosingRequsted;
        public event EventHandler<ConnectingFailEventArgs> ConnectionFail;
        public event PingRemotingEventHandler Ping;

        /// <summary>
        /// Publishes this object under the objectUri of the file, on an IPC channel on its
        /// portName. False, after ConnectionFail with the reason, when that cannot be done.
        /// </summary>
        public bool Register(string configurationFilePath)
        {
            try
            {
                XElement ipc = XDocument.Load(configurationFilePath).Root;
                var newChannel = new IpcChannel((string)ipc.Attribute("portName"));
                ChannelServices.RegisterChannel(newChannel, false);
                channel = newChannel;
                RemotingServices.Marshal(this, (string)ipc.Attribute("objectUri"));
                return true;
            }
            catch (Exception e)
            {
                Unregister();
                if (ConnectionFail != null)
                    ConnectionFail(this, new ConnectingFailEventArgs(e.Message));
                return false;
            }
        }

        public bool CheckChannelRegistered()
        {
            return channel != null && ChannelServices.GetChannel(channel.ChannelName) != null;
        }

        public void Unregister()
        {
            RemotingServices.Disconnect(this);
            if (CheckChannelRegistered())
                ChannelServices.UnregisterChannel(channel);
            channel = null;
        }

        /// <summary>Records that the last scene sent has been taken in, for the host to read.</summary>
        public void NotifyDocumentRecived()
        {
            documentReceived = true;
        }

        /// <summary>The published object lives as long as the channel.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region host side

        public void SendScene(SceneImage sceneImage)
        {
            documentReceived = false;
            if (SendDocument != null)
                SendDocument(this, new SceneEventArgs(sceneImage));
        }

        public bool IsDocumentReceived()
        {
            return documentReceived;
        }

        public int PingViewer(int count)
        {
            return Ping != null ? Ping(count) : -1;
        }

        public void CloseViewer()
        {
            if (CloseViewerReqested != null)
                CloseViewerReqested(this, EventArgs.Empty);
        }

        public void HostClosing()
        {
            if (HostClosingRequsted != null)
                HostClosingRequsted(this, EventArgs.Empty);
        }

        #endregion
    }
}
