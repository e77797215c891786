// Stand-in for the network part of the maker's base library Flekosoft.Common (not available from
// any registry), written from its callers in this repository: the event arguments of its servers and clients.
using System;
using System.Net;

namespace Flekosoft.Common.Network
{
    /// <summary>
    /// A connection was made or closed between a local and a remote end point
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(EndPoint localEndPoint, EndPoint remoteEndPoint)
        {
            LocalEndPoint = localEndPoint;
            RemoteEndPoint = remoteEndPoint;
        }

        public EndPoint LocalEndPoint { get; }
        public EndPoint RemoteEndPoint { get; }
    }

    /// <summary>
    /// Bytes received on a connection
    /// </summary>
    public class NetworkDataEventArgs : EventArgs
    {
        public NetworkDataEventArgs(byte[] data, IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            Data = data;
            LocalEndPoint = localEndPoint;
            RemoteEndPoint = remoteEndPoint;
        }

        public byte[] Data { get; }
        public IPEndPoint LocalEndPoint { get; }
        public IPEndPoint RemoteEndPoint { get; }
    }

    /// <summary>
    /// An end point, e.g. one a server started listening at
    /// </summary>
    public class EndPointArgs : EventArgs
    {
        public EndPointArgs(EndPoint endPoint)
        {
            EndPoint = endPoint;
        }

        public EndPoint EndPoint { get; }
    }
}
