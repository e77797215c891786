// Stand-in for the network part of the maker's base library Flekosoft.Common (not available from
// any registry), written from its callers in this repository.
using System.Net;

namespace Flekosoft.Common.Network.WebSocket
{
    /// <summary>
    /// A whole WebSocket message (text or binary) received from a client
    /// </summary>
    public class DataReceivedEventArgs : NetworkDataEventArgs
    {
        public DataReceivedEventArgs(WebSocketOpcode opcode, byte[] data, IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
            : base(data, localEndPoint, remoteEndPoint)
        {
        }
    }
}
