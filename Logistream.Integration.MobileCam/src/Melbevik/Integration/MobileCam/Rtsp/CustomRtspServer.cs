/*
 * A TCP server that keeps one state object per remote endpoint in a dictionary. It adds an entry
 * on connect and removes it on disconnect, locking the dictionary each time. Incoming data first
 * ensures an entry exists, then ParseData looks that entry up.
 */
using System.Collections.Generic;
using System.Net;
using Flekosoft.Common.Network;
using Flekosoft.Common.Network.Tcp;

namespace Melbevik.Integration.MobileCam.Rtsp
{
    class CustomRtspServer : TcpServerBase
    {
        /// <summary>
        /// The dictionary is also the lock object for the connect, disconnect and data handlers.
        /// </summary>
        private readonly Dictionary<EndPoint, CustomRtspServerEndpointData> _endpointData = new Dictionary<EndPoint, CustomRtspServerEndpointData>();

        public CustomRtspServer()
        {
            ConnectedEvent += CustomRtspServer_ConnectedEvent;
            DisconnectedEvent += CustomRtspServer_DisconnectedEvent;
        }

        private void CustomRtspServer_DisconnectedEvent(object sender, ConnectionEventArgs e)
        {
            lock (_endpointData)
            {
                if (_endpointData.ContainsKey(e.RemoteEndPoint))
                {
                    _endpointData.Remove(e.RemoteEndPoint);
                }
            }
        }

        private void CustomRtspServer_ConnectedEvent(object sender, ConnectionEventArgs e)
        {
            lock (_endpointData)
            {
                if (!_endpointData.ContainsKey(e.RemoteEndPoint))
                {
                    _endpointData.Add(e.RemoteEndPoint, new CustomRtspServerEndpointData());
                }
            }
        }

        /// <summary>
        /// Adds the entry here too, so ParseData's indexer finds a key even when data is processed
        /// without a prior connect event for that endpoint.
        /// </summary>
        protected override void ProcessDataInternal(NetworkDataEventArgs e)
        {
            lock (_endpointData)
            {
                if (!_endpointData.ContainsKey(e.RemoteEndPoint))
                {
                    _endpointData.Add(e.RemoteEndPoint, new CustomRtspServerEndpointData());
                }
            }

            ParseData(e);
        }

        private void ParseData(NetworkDataEventArgs e)
        {
            lock (_endpointData)
            {
                var endpointData = _endpointData[e.RemoteEndPoint];
            }
        }
    }

    /// <summary>
    /// Per-connection state holder; it has no members yet.
    /// </summary>
    class CustomRtspServerEndpointData
    {
        public CustomRtspServerEndpointData()
        {
        }
    }
}
