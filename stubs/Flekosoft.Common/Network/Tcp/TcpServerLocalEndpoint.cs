// Stand-in for the network part of the maker's base library Flekosoft.Common (not available from
// any registry), written from its callers in this repository.
using System.Net;

namespace Flekosoft.Common.Network.Tcp
{
    /// <summary>
    /// A local end point a TCP server listens at, with the number of clients it accepts there
    /// </summary>
    public class TcpServerLocalEndpoint
    {
        public TcpServerLocalEndpoint(IPEndPoint endPoint, int maxClients)
        {
            EndPoint = endPoint;
            MaxClients = maxClients;
        }

        public IPEndPoint EndPoint { get; }
        public int MaxClients { get; }
    }
}
